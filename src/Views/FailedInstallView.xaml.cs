/*
 * Failure page that shows an error message and offers exit or retry; the title bar close and the
 * exit button both raise CloseRequested, so the host handles a single close path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OpenSoulSetup.Core;

namespace OpenSoulSetup.Views
{
    /// <summary>
    /// 安装失败页：提供退出与重试两种操作。
    /// </summary>
    public partial class FailedInstallView : UserControl
    {
        public event RoutedEventHandler CloseRequested;
        public event EventHandler RetryRequested;

        public FailedInstallView()
        {
            InitializeComponent();
            TitleBar.CloseRequested += (_, e) => CloseRequested?.Invoke(this, e);
            TitleText.Text = SetupStrings.FailedTitle;
            HintText.Text = SetupStrings.FailedHint;
            ExitButton.Content = SetupStrings.Exit;
            RetryButton.Content = SetupStrings.Retry;
        }

        public void SetMessage(string message)
        {
            // A null message clears the text instead of failing.
            MessageText.Text = message ?? "";
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            CloseRequested?.Invoke(this, e);
        }

        private void OnRetryClick(object sender, RoutedEventArgs e)
        {
            // Retry carries no data, only the signal.
            RetryRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
