using System.Windows;
using System.Windows.Controls;

namespace OpenSoulSetup.Controls
{
    /// <summary>
    /// Title bar with a close button; the host decides what closing means.
    /// </summary>
    public partial class WindowsTitleBar : UserControl
    {
        public event RoutedEventHandler CloseRequested;

        public WindowsTitleBar()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            CloseRequested?.Invoke(this, e);
        }
    }
}
