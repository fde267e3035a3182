/*
 * Runs the setup window as a sequence of views swapped into ContentHost: a confirm view, a
 * downloading view while the install pipeline runs, and a failed view that offers a retry. When
 * the user confirms, the code first waits for the main app to stop running. It then runs the
 * pipeline under a fresh cancellation token, and on success launches the installed exe and closes.
 * On close, _installCompleted and the current content decide whether an interrupted install is
 * recorded as failed, and the running flow is cancelled. The debug hotkey service is attached on
 * load and disposed on close.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using OpenSoulSetup.Controls;
using OpenSoulSetup.Core;
using OpenSoulSetup.Services;
using OpenSoulSetup.Views;

namespace OpenSoulSetup {
    public partial class MainWindow : Window {
        /// <summary>
        /// One pipeline instance serves every attempt, including those restarted through Retry.
        /// </summary>
        private readonly SetupInstallPipeline _pipeline = new SetupInstallPipeline();
        private SetupDebugToolsHotkeyService _debugHotkey;
        /// <summary>
        /// Token source for the current install attempt; it is replaced on each confirm and
        /// cancelled in OnClosed.
        /// </summary>
        private CancellationTokenSource _flowCts;
        /// <summary>
        /// Set only after RunAsync returns without throwing; OnClosed uses it to tell a finished
        /// install from an interrupted one.
        /// </summary>
        private bool _installCompleted;

        private ConfirmInstallView _confirmView;
        private DownloadingView _progressView;
        private FailedInstallView _failedView;

        public MainWindow() {
            InitializeComponent();
            _debugHotkey = new SetupDebugToolsHotkeyService(this);
            Loaded += OnLoaded;
        }

        private void OnContentClipSizeChanged(object sender, SizeChangedEventArgs e) {
            // Before the first layout pass the sizes are zero, and no clip is built from them.
            if (ContentClip.ActualWidth <= 0.0 || ContentClip.ActualHeight <= 0.0)
                return;
            ContentClip.Clip = new RectangleGeometry(new Rect(0, 0, ContentClip.ActualWidth, ContentClip.ActualHeight), 15.0, 15.0);
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            // Any exception from attaching the hotkey is ignored, so the install flow still
            // starts.
            try { _debugHotkey.Attach(); } catch { }
            BeginFlow();
        }

        /// <summary>
        /// Public entry point, also used by Retry; each call builds a new confirm view, so earlier
        /// input is not carried over.
        /// </summary>
        public void BeginFlow() {
            ShowConfirm();
        }

        private void ShowConfirm() {
            _confirmView = new ConfirmInstallView();
            _confirmView.CloseRequested += OnCloseRequested;
            _confirmView.ConfirmRequested += OnConfirmRequested;
            ContentHost.Content = _confirmView;
        }

        private async void OnConfirmRequested(object sender, SetupInstallOptions requestedOptions) {
            // Null options fall back to defaults, while a blank install path makes the confirm
            // click do nothing and leaves the confirm view shown.
            if (requestedOptions == null)
                requestedOptions = new SetupInstallOptions();
            string installPath = _confirmView?.InstallPath;
            if (string.IsNullOrWhiteSpace(installPath))
                return;

            // If the user cancels the close-app prompt, the confirm view stays in place and
            // nothing is installed.
            if (!await EnsureMainAppClosedAsync(installPath).ConfigureAwait(true))
                return;

            // Any earlier token source is cancelled before it is replaced, so a prior attempt
            // cannot keep its live token.
            _flowCts?.Cancel();
            _flowCts = new CancellationTokenSource();
            CancellationToken token = _flowCts.Token;
            _installCompleted = false;

            try {
                _progressView = new DownloadingView();
                _progressView.CloseRequested += OnCloseRequested;
                ContentHost.Content = _progressView;
                // ConfigureAwait(true) keeps the continuation on the UI thread, which the
                // following ContentHost, Close and ShowFailed calls need.
                await _pipeline.RunAsync(installPath, requestedOptions, _progressView, token, "").ConfigureAwait(true);
                _installCompleted = true;
                TryLaunchMainApp(installPath);
                Close();
            } catch (OperationCanceledException ex) {
                Console.WriteLine(ex);
                Close();
            } catch (Exception ex) {
                ShowFailed(ex.Message);
            }
        }

        /// <summary>
        /// Returns true at once if the app is not running. Otherwise it prompts, asks the app to
        /// exit and waits 800 ms, repeating while it still runs; it returns false only when the
        /// user picks Cancel.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> EnsureMainAppClosedAsync(string installPath) {
            if (!MainAppProcessService.IsRunning()) {
                return true;
            }
            do {
                if (SetupAlertWindow.Show(
                        this,
                        SetupStrings.InstallCloseAppTitle,
                        SetupStrings.InstallCloseAppMessage) == SetupAlertResult.Cancel) {
                    return false;
                }
                MainAppProcessService.RequestGracefulExit(installPath);
                await System.Threading.Tasks.Task.Delay(800).ConfigureAwait(true);
            } while (MainAppProcessService.IsRunning());
            return true;
        }

        private void ShowFailed(string message) {
            _failedView = new FailedInstallView();
            _failedView.SetMessage(message);
            _failedView.CloseRequested += OnCloseRequested;
            _failedView.RetryRequested += (sender, args) => BeginFlow();
            ContentHost.Content = _failedView;
        }

        private static void TryLaunchMainApp(string installDirectory) {
            // Launch is skipped silently if the exe cannot be resolved or does not exist, and a
            // failed start (e.g. a declined elevation prompt) leaves the completed install as it is.
            if (!SetupConstants.TryResolveMainExe(installDirectory, out string exe, out string wd))
                return;
            // TryResolveMainExe can succeed with a path that is not on disk, so the file is
            // checked again here.
            if (!System.IO.File.Exists(exe))
                return;

            try {
                Process.Start(new ProcessStartInfo {
                    FileName = exe,
                    WorkingDirectory = wd,
                    UseShellExecute = true
                });
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }

        private void OnCloseRequested(object sender, RoutedEventArgs e) {
            Close();
        }

        protected override void OnClosed(EventArgs e) {
            // Only a close during the downloading view counts as a failure; closing from the
            // confirm or failed view records nothing.
            if (!_installCompleted && ContentHost.Content is DownloadingView)
                SetupStateStore.MarkFailed("Installation was canceled or the window was closed.", "", null);
            _flowCts?.Cancel();
            _debugHotkey?.Dispose();
            base.OnClosed(e);
        }

    }
}
