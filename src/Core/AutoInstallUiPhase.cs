namespace OpenSoulSetup.Core
{
    /// <summary>
    /// The install step shown by the compact progress view.
    /// </summary>
    public enum AutoInstallUiPhase
    {
        Downloading,
        Installing
    }
}
