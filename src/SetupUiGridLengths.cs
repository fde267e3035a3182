/*
 * Supplies the window's fixed row heights as GridLength values, building a new value on each
 * access. The confirm footer height comes from SetupUiMetrics.
 */
using System.Windows;
using OpenSoulSetup.Core;

namespace OpenSoulSetup {
    /// <summary>集中管理安装/卸载窗口纵向布局高度，避免数字散落在各 XAML 里。</summary>
    internal static class SetupUiGridLengths {
        public static GridLength TitleBar => new GridLength(48.0);

        public static GridLength Banner => new GridLength(172.0);

        public static GridLength ProgressFooter => new GridLength(100.0);

        public static GridLength ConfirmFooter => new GridLength(SetupUiMetrics.ConfirmFooterHeight);
    }
}
