/*
 * Shows a status line, a percentage text and a progress bar. The shown percentage only rises.
 */
using System;
using System.Windows.Controls;
using OpenSoulSetup.Controls;
using OpenSoulSetup.Core;
using OpenSoulSetup.Services;

namespace OpenSoulSetup.Views {
    public partial class CompactProgressView : UserControl {
        /// <summary>
        /// Highest percent shown so far; it never decreases during this view's lifetime.
        /// </summary>
        private double _lastPercent;

        public CompactProgressView() {
            InitializeComponent();
        }

        public void SetPhase(AutoInstallUiPhase phase) {
            StatusText.Text = phase == AutoInstallUiPhase.Downloading
                ? SetupStrings.Downloading
                : SetupStrings.Installing;
        }

        public void SetStatus(string? text) {
            // Blank or null text keeps the previous status.
            if (!string.IsNullOrWhiteSpace(text)) {
                StatusText.Text = text;
            }
        }

        public void SetProgress(double percent) {
            // Input is clamped to 0–100, then kept at or above the previous value: 40 then 30
            // still shows 40, and 150 shows 100.
            _lastPercent = Math.Max(_lastPercent, Math.Max(0, Math.Min(100, percent)));
            PercentText.Text = $"{_lastPercent:0}%";
            ProgressBar.SetProgress(_lastPercent);
        }
    }
}
