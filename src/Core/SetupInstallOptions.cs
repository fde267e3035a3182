namespace OpenSoulSetup.Core
{
    /// <summary>
    /// The choices made on the confirm page besides the install folder.
    /// </summary>
    public sealed class SetupInstallOptions
    {
        /// <summary>
        /// Extracts the bundled CUDA runtime into the install folder as well.
        /// </summary>
        public bool InstallCudaRedist { get; set; }
    }
}
