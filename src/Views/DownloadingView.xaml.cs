/*
 * Download progress page implementing ISetupInstallUi; the image carousel runs only while the page
 * is loaded, and the percentage shown never goes backwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OpenSoulSetup.Core;
using OpenSoulSetup.Services;

namespace OpenSoulSetup.Views
{
    /// <summary>
    /// 下载进度页。
    /// </summary>
    public partial class DownloadingView : UserControl, ISetupInstallUi
    {
        /// <summary>
        /// Highest clamped percentage shown so far.
        /// </summary>
        private double _lastPercent;

        public event RoutedEventHandler CloseRequested;

        public DownloadingView()
        {
            InitializeComponent();
            TitleBar.CloseRequested += (_, e) => CloseRequested?.Invoke(this, e);
            Loaded += (sender, args) => Carousel.Start();
            Unloaded += (sender, args) => Carousel.Stop();
            StatusText.Text = SetupStrings.Downloading;
        }

        /// <summary>
        /// 进度限制在 0 到 100 之间，且只增不减。
        /// </summary>
        public void SetProgress(double percent)
        {
            // Clamps to 0–100, then keeps the larger of that and the previous value: after 40, an
            // input of 30 still shows 40, and 150 shows 100.
            _lastPercent = Math.Max(_lastPercent, Math.Max(0, Math.Min(100, percent)));
            PercentText.Text = $"{_lastPercent:0}%";
            ProgressBar.SetProgress(_lastPercent);
        }

        public void SetStatus(string text)
        {
            StatusText.Text = text ?? "";
        }
    }
}
