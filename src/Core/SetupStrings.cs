namespace OpenSoulSetup.Core
{
    /// <summary>
    /// English texts shown by the setup window.
    /// </summary>
    internal static class SetupStrings
    {
        public const string InstallCloseAppTitle = "Close OpenSoul";
        public const string InstallCloseAppMessage = "OpenSoul is running. Click OK to close it and continue, or Cancel to go back.";
        public const string Downloading = "Downloading...";
        public const string Installing = "Installing...";
        public const string PathLabel = "Install folder";
        public const string Confirm = "Install";
        public const string Browse = "Browse";
        public const string CudaOption = "Also install the CUDA runtime";
        public const string CudaHint = "Needed for GPU acceleration on NVIDIA graphics cards.";
        public const string SelectFolder = "Select the install folder";
        public const string FailedTitle = "Installation failed";
        public const string FailedHint = "Check your network connection and the install folder, then click Retry.";
        public const string Exit = "Exit";
        public const string Retry = "Retry";

        public const string PathEmpty = "Enter an install folder.";
        public const string PathInvalid = "Enter a full folder path without invalid characters.";
        public const string PathRootMissing = "The drive of this folder does not exist.";
        public const string PathIsFile = "A file with this name already exists.";
    }
}
