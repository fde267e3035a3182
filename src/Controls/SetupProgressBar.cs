using System.Windows.Controls;

namespace OpenSoulSetup.Controls
{
    /// <summary>
    /// Progress bar from 0 to 100 used by the downloading view.
    /// </summary>
    public class SetupProgressBar : ProgressBar
    {
        public SetupProgressBar()
        {
            Minimum = 0;
            Maximum = 100;
            Height = 8;
        }

        public void SetProgress(double percent)
        {
            Value = percent;
        }
    }
}
