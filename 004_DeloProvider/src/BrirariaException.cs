/*
 * Pairs a numeric error code with its text and builds the exception message from both, so code 5
 * with text "x" reads "[5] x".
 */
using System;

namespace DeloProvider
{
    public sealed class BrirariaException
        : Exception
    {
        internal BrirariaException(int errCode, string errText) : base($"[{errCode}] {errText}")
        {
            ErrCode = errCode;
            ErrText = errText;
        }

        #region Properties

        public int ErrCode { get; }

        public string ErrText { get; }

        #endregion
    }
} // namespace
