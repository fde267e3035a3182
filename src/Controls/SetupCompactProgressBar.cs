namespace OpenSoulSetup.Controls
{
    /// <summary>
    /// Thinner progress bar used by the compact progress view.
    /// </summary>
    public class SetupCompactProgressBar : SetupProgressBar
    {
        public SetupCompactProgressBar()
        {
            Height = 4;
        }
    }
}
