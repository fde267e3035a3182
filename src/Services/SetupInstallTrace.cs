using System;
using System.Collections.Generic;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// In-memory trace of the install, shown live by the diagnostic window.
    /// </summary>
    internal static class SetupInstallTrace
    {
        private static readonly object Gate = new object();
        private static readonly List<string> WrittenLines = new List<string>();

        /// <summary>
        /// Raised on the writing thread with each new time-stamped line.
        /// </summary>
        public static event Action<string> LineWritten;

        /// <summary>
        /// A copy of the lines written so far.
        /// </summary>
        public static IReadOnlyList<string> Lines
        {
            get
            {
                lock (Gate)
                {
                    return WrittenLines.ToArray();
                }
            }
        }

        public static void Write(string message)
        {
            var line = $"{DateTime.Now:HH:mm:ss.fff} {message}";
            lock (Gate)
            {
                WrittenLines.Add(line);
            }

            LineWritten?.Invoke(line);
        }
    }
}
