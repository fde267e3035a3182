using System;
using System.IO;

namespace OpenSoulSetup.Core
{
    /// <summary>
    /// Product names, folders and the package address used by the setup.
    /// </summary>
    internal static class SetupConstants
    {
        public const string ProductName = "OpenSoul";
        public const string MainExeName = "OpenSoul.exe";

        /// <summary>
        /// Environment variable that holds the product package's address.
        /// </summary>
        public const string PackageUrlVariable = "OPENSOUL_PACKAGE_URL";

        public static string DefaultInstallDirectory =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", ProductName);

        /// <summary>
        /// The product package's address from OPENSOUL_PACKAGE_URL; blank when it is unset.
        /// </summary>
        public static string PackageUrl => (Environment.GetEnvironmentVariable(PackageUrlVariable) ?? "").Trim();

        /// <summary>
        /// Keeps a folder whose last segment already is the product name (any case), else appends
        /// the product name. Creates the folder when create is true.
        /// </summary>
        public static string EnsureProductInstallDirectory(string directory, bool create)
        {
            var trimmed = Path.TrimEndingDirectorySeparator(directory);
            var productDirectory = string.Equals(Path.GetFileName(trimmed), ProductName, StringComparison.OrdinalIgnoreCase)
                ? trimmed
                : Path.Combine(trimmed, ProductName);
            if (create)
            {
                Directory.CreateDirectory(productDirectory);
            }

            return productDirectory;
        }

        /// <summary>
        /// False for a blank folder; otherwise the main exe inside it, run from the folder itself.
        /// </summary>
        public static bool TryResolveMainExe(string installDirectory, out string exe, out string workingDirectory)
        {
            exe = "";
            workingDirectory = "";
            if (string.IsNullOrWhiteSpace(installDirectory))
            {
                return false;
            }

            workingDirectory = installDirectory;
            exe = Path.Combine(installDirectory, MainExeName);
            return true;
        }
    }
}
