/*
 * Keeps at most one tracked diagnostics window in _current. A visible instance is activated again
 * rather than created anew. Each instance binds its list to the install trace and calls the
 * returned unbind action when closed.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using OpenSoulSetup.Services;

namespace OpenSoulSetup {
    /// <summary>
    /// 安装/卸载窗口内的诊断追踪窗口，实时显示安装追踪日志。
    /// </summary>
    public partial class SetupDebugToolsWindow : Window {
        /// <summary>
        /// Cleared on close only if it still points at the closing instance.
        /// </summary>
        private static SetupDebugToolsWindow? _current;
        private readonly ObservableCollection<string> _items = new ObservableCollection<string>();
        private Action? _unbind;

        public SetupDebugToolsWindow() {
            InitializeComponent();
            LogList.ItemsSource = _items;
            // Bind returns the action that detaches this list from the trace; Closed invokes it.
            _unbind = SetupInstallTraceUi.Bind(_items, Dispatcher);
            _items.CollectionChanged += (_, __) => {
                // Scrolls to the newest entry after each change so the latest line stays in view.
                if (_items.Count > 0) {
                    LogList.ScrollIntoView(_items[_items.Count - 1]);
                }
            };
            Closed += (_, __) => {
                _unbind?.Invoke();
                if (ReferenceEquals(_current, this)) {
                    _current = null;
                }
            };
        }

        public static void Toggle(Window owner) {
            if (_current is { IsVisible: true }) {
                _current.Activate();
                return;
            }
            ShowBeside(owner);
        }

        /// <param name="owner">所属窗口，可为 null。</param>
        public static void ShowBeside(Window? owner) {
            if (_current is { IsVisible: true }) {
                _current.Activate();
                return;
            }
            _current = new SetupDebugToolsWindow();
            if (owner != null) {
                _current.Owner = owner;
            }
            _current.Show();
        }
    }
}
