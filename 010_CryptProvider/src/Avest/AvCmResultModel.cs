/*
 * Wraps the outcome of a native call or a caught exception in one object. Callers read the code,
 * the message text and whether it counts as an error.
 */
using System;
using System.Runtime.InteropServices;

namespace CryptProvider.Avest
{
    public sealed class AvCmResultModel
    {
        private string _stringRepresentation;
        /// <summary>
        /// Stays null when the model was built from an exception, so Code has no value on that
        /// path.
        /// </summary>
        private readonly AvCmResult? code;

        public AvCmResultModel(AvCmResult code, IntPtr textPtr)
        {
            this.code = code;
            // A zero text pointer gives an empty string; otherwise the text is read as ANSI.
            Text = textPtr == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(textPtr);
            ThrowException = null;
            GenerateStringRepresentation();
            // Any code other than AVCMR_SUCCESS counts as an error. For example, AVCMR_NOT_FOUND
            // gives IsHaveErrors true, and ToString returns the native text.
            IsHaveErrors = !(Code.HasValue && Code == AvCmResult.AVCMR_SUCCESS);
        }

        /// <summary>
        /// Every exception counts as an error, and its message becomes both Text and the ToString
        /// result.
        /// </summary>
        public AvCmResultModel(Exception ex)
        {
            code = null;
            Text = ex.Message;
            ThrowException = ex;
            GenerateStringRepresentation();
            IsHaveErrors = true;
        }

        public AvCmResult? Code => code;

        public string Text { get; }

        public Exception ThrowException { get; }

        public bool IsHaveErrors { get; }

        private void GenerateStringRepresentation()
        {
            // Text holds either the native text or the exception message.
            _stringRepresentation = Text;
        }

        public override string ToString()
        {
            return _stringRepresentation;
        }
    }
}
