/*
 * Appends lines stamped with local time and the caller's name to a log file resolved against the
 * process's current directory, swallowing any I/O exception.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace DeloProvider
{
    internal static class Logger
    {
        static readonly object lockObj = new object();

        private const string path = "DeloProviderErrors.log";

        private static void WriteInternal(string text)
        {
            try
            {
                // The shared lock stops concurrent callers from colliding on the file.
                lock (lockObj)
                {
                    using (var sw = File.AppendText(path))
                    {
                        sw.WriteLine(text);
                        sw.Close();
                    }
                }
            }
            catch
            {

            }
        }

        public static void WriteMessage(string errText, [CallerMemberName] string callerMemberName = "")
        {
            // Without an explicit argument, callerMemberName receives the calling member's name.
            WriteInternal($"[{DateTime.Now}]:[{callerMemberName}]: {errText}");
        }
    }
}
