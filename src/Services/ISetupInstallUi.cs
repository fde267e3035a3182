namespace OpenSoulSetup.Services
{
    /// <summary>
    /// The view that shows the install pipeline's progress and status.
    /// </summary>
    public interface ISetupInstallUi
    {
        void SetProgress(double percent);

        void SetStatus(string text);
    }
}
