namespace OpenSoulSetup.Core
{
    /// <summary>
    /// Outcome of checking an install folder: the normalized path when valid, else the error text.
    /// </summary>
    internal sealed class SetupPathValidationResult
    {
        private SetupPathValidationResult(bool isValid, string normalizedPath, string displayError)
        {
            IsValid = isValid;
            NormalizedPath = normalizedPath;
            DisplayError = displayError;
        }

        public bool IsValid { get; }

        public string NormalizedPath { get; }

        public string DisplayError { get; }

        public static SetupPathValidationResult Ok(string normalizedPath)
        {
            return new SetupPathValidationResult(true, normalizedPath, "");
        }

        public static SetupPathValidationResult Fail(string displayError)
        {
            return new SetupPathValidationResult(false, "", displayError);
        }
    }
}
