/*
 * Collects the install directory and the optional CUDA runtime choice before installation starts.
 * Every path check goes through ValidateAndUpdateUi. It validates the typed path, then validates
 * the product directory derived from it. It stores the outcome in _installPath and _lastValidation
 * and shows or hides the error text and the confirm button to match. The CUDA checkbox is set up
 * after load at background dispatcher priority, and it is hidden if the planner does not offer it
 * or if setup throws. Confirming revalidates first and raises ConfirmRequested only for a valid
 * path. The host reads the path from InstallPath.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OpenSoulSetup.Core;
using OpenSoulSetup.Helpers;
using OpenSoulSetup.Services;

namespace OpenSoulSetup.Views
{
    /// <summary>
    /// 安装前确认页：路径选择与 CUDA 选项。
    /// </summary>
    public partial class ConfirmInstallView : UserControl
    {
        /// <summary>
        /// Its options carry only the CUDA choice; the chosen directory is read from InstallPath
        /// instead.
        /// </summary>
        public event EventHandler<SetupInstallOptions> ConfirmRequested;

        /// <summary>
        /// 用户点击标题栏关闭，交由宿主执行退出流程。
        /// </summary>
        public event RoutedEventHandler CloseRequested;

        /// <summary>
        /// Passed to the planner both to decide whether the CUDA option is offered and to pick its
        /// default.
        /// </summary>
        private readonly CudaRedistPayloadProvider _cudaPayload = new CudaRedistPayloadProvider();
        private string _installPath = SetupConstants.DefaultInstallDirectory;
        /// <summary>
        /// Result of the latest validation, which OnConfirmClick checks right after revalidating
        /// the current text.
        /// </summary>
        private SetupPathValidationResult _lastValidation = SetupPathValidationResult.Ok(SetupConstants.DefaultInstallDirectory);

        public ConfirmInstallView()
        {
            InitializeComponent();
            TitleBar.CloseRequested += (_, e) => CloseRequested?.Invoke(this, e);
            PathLabelText.Text = SetupStrings.PathLabel;
            ConfirmButton.Content = SetupStrings.Confirm;
            BrowseButton.ToolTip = SetupStrings.Browse;
            CudaRedistCheckBox.Content = SetupStrings.CudaOption;
            CudaRedistCheckBox.ToolTip = SetupStrings.CudaHint;
            PathText.Text = _installPath;
            Loaded += OnLoaded;
        }

        /// <summary>
        /// 当前确认页解析后的安装目录。
        /// </summary>
        public string InstallPath => _installPath;

        /// <summary>
        /// 当前确认页是否选择补装 CUDA 运行库。
        /// </summary>
        public bool InstallCudaRedist => CudaRedistCheckBox.Visibility == Visibility.Visible
                                         && CudaRedistCheckBox.IsChecked == true;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A missing or unreadable banner resource leaves the image empty instead of
                // failing the load.
                ConfirmBanner.Source =
                    EmbeddedImageHelper.LoadFromEmbeddedResource("OpenSoulSetup.Resources.LoopBanner0.png");
            }
            catch
            {
                ConfirmBanner.Source = null;
            }

            ValidateAndUpdateUi(PathText.Text);

            // Deferred at Background priority so the CUDA check runs after pending higher-priority
            // work such as layout and rendering; any exception hides the option so the page stays
            // usable.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    ConfigureCudaOption();
                }
                catch
                {
                    CudaRedistCheckBox.Visibility = Visibility.Collapsed;
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ConfigureCudaOption()
        {
            if (!SetupCudaRedistInstallPlanner.ShouldOfferComponent(_cudaPayload))
            {
                CudaRedistCheckBox.Visibility = Visibility.Collapsed;
                return;
            }

            CudaRedistCheckBox.Visibility = Visibility.Visible;
            CudaRedistCheckBox.IsChecked = SetupCudaRedistInstallPlanner.ResolveDefaultSelection(_cudaPayload);
        }

        private void OnPathTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateAndUpdateUi(PathText.Text);
        }

        private void ValidateAndUpdateUi(string path)
        {
            var userResult = SetupPathValidator.Validate(path);
            if (!userResult.IsValid)
            {
                // Invalid user input keeps the trimmed raw text as the path, so null becomes an
                // empty string.
                ApplyValidation(userResult, path?.Trim() ?? "");
                return;
            }

            // The typed folder may be valid while the product directory derived from it is not, so
            // the derived path is validated separately.
            var resolvedPath = SetupConstants.EnsureProductInstallDirectory(userResult.NormalizedPath, false);
            var resolvedResult = SetupPathValidator.Validate(resolvedPath);
            if (!resolvedResult.IsValid)
            {
                // Here the error shown is the derived path's, but the recorded path stays the
                // user's normalized one.
                ApplyValidation(resolvedResult, userResult.NormalizedPath);
                return;
            }

            ApplyValidation(resolvedResult, resolvedResult.NormalizedPath);
        }

        private void ApplyValidation(SetupPathValidationResult result, string installPath)
        {
            _lastValidation = result;
            _installPath = installPath;

            if (result.IsValid)
            {
                PathErrorText.Visibility = Visibility.Collapsed;
                PathErrorText.Text = "";
                ConfirmButton.IsEnabled = true;
            }
            else
            {
                PathErrorText.Text = result.DisplayError;
                PathErrorText.Visibility = Visibility.Visible;
                ConfirmButton.IsEnabled = false;
            }
        }

        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            var initialPath = (PathText.Text ?? "").Trim();
            // Opens in the typed folder when it exists, otherwise in the default directory.
            var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = SetupStrings.SelectFolder,
                SelectedPath = System.IO.Directory.Exists(initialPath)
                    ? initialPath
                    : SetupConstants.DefaultInstallDirectory
            };

            // Cancelling or picking a blank path leaves the text unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
            {
                PathText.Text = dialog.SelectedPath;
            }
        }

        private void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            // Revalidates the current text so the check below cannot act on a stale result.
            ValidateAndUpdateUi(PathText.Text);
            if (!_lastValidation.IsValid)
            {
                return;
            }

            ConfirmRequested?.Invoke(this, new SetupInstallOptions
            {
                InstallCudaRedist = InstallCudaRedist
            });
        }
    }
}
