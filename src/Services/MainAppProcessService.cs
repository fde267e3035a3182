using System.Diagnostics;
using OpenSoulSetup.Core;

namespace OpenSoulSetup.Services
{
    /// <summary>
    /// Finds a running copy of the main app and asks it to close.
    /// </summary>
    internal static class MainAppProcessService
    {
        public static bool IsRunning()
        {
            var processes = Process.GetProcessesByName(SetupConstants.ProductName);
            foreach (var process in processes)
            {
                process.Dispose();
            }

            return processes.Length > 0;
        }

        /// <summary>
        /// Asks each running copy to close its main window; none is killed.
        /// </summary>
        public static void RequestGracefulExit(string installDirectory)
        {
            foreach (var process in Process.GetProcessesByName(SetupConstants.ProductName))
            {
                using (process)
                {
                    SetupInstallTrace.Write($"Asking {SetupConstants.ProductName} ({process.Id}) to close before installing into {installDirectory}");
                    process.CloseMainWindow();
                }
            }
        }
    }
}
