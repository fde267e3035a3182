using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// Feeds the install trace into a list shown by a window.
    /// </summary>
    internal static class SetupInstallTraceUi
    {
        /// <summary>
        /// Adds the lines so far, then each new line on the dispatcher's thread. The returned
        /// action stops the feed.
        /// </summary>
        public static Action Bind(ObservableCollection<string> items, Dispatcher dispatcher)
        {
            foreach (var line in SetupInstallTrace.Lines)
            {
                items.Add(line);
            }

            Action<string> onLine = line => dispatcher.BeginInvoke(new Action(() => items.Add(line)));
            SetupInstallTrace.LineWritten += onLine;
            return () => SetupInstallTrace.LineWritten -= onLine;
        }
    }
}
