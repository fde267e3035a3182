namespace OpenSoulSetup.Core
{
    /// <summary>
    /// Layout sizes in device-independent pixels that are shared between code and XAML.
    /// </summary>
    internal static class SetupUiMetrics
    {
        /// <summary>
        /// Height of the confirm page's footer: path row, error line, CUDA option and button.
        /// </summary>
        public const double ConfirmFooterHeight = 160.0;
    }
}
