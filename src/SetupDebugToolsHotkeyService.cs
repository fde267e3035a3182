/*
 * Registers Alt+Win+O as a system hotkey on the window's handle and routes WM_HOTKEY through an
 * HwndSource hook. If the handle does not exist yet, Attach defers hooking until
 * SourceInitialized. Dispose removes the hook and unregisters the hotkey.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace OpenSoulSetup {
    /// <summary>
    /// 安装/卸载窗口：在前台时按 Alt+Win+O 打开诊断追踪窗口。
    /// </summary>
    internal sealed class SetupDebugToolsHotkeyService : IDisposable {
        private const int WmHotkey = 0x0312;
        private const int ModAlt = 0x0001;
        private const int ModWin = 0x0008;
        private const int VkO = 0x4F;
        /// <summary>
        /// Identifies this registration; WndProc compares wParam against it to ignore other
        /// hotkeys.
        /// </summary>
        private const int HotkeyId = 0x5354;

        private readonly Window _window;
        private HwndSource? _source;
        /// <summary>
        /// Holds the RegisterHotKey result, so Dispose only unregisters what succeeded. If
        /// registration fails, for example because another process owns the combination, the hook
        /// stays installed but no WM_HOTKEY arrives.
        /// </summary>
        private bool _registered;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        public SetupDebugToolsHotkeyService(Window window) {
            _window = window;
        }

        public void Attach() {
            // Repeated calls after a successful hook do nothing.
            if (_source != null) return;
            Hook();
            if (_source != null) return;
            // No handle yet, so hooking waits for SourceInitialized.
            _window.SourceInitialized += OnSourceInitialized;
        }

        private void OnSourceInitialized(object? sender, EventArgs e) {
            // Unsubscribes first, so the deferred hook runs at most once.
            _window.SourceInitialized -= OnSourceInitialized;
            Hook();
        }

        private void Hook() {
            if (_source != null) return;
            IntPtr handle = new WindowInteropHelper(_window).Handle;
            if (handle == IntPtr.Zero) return;
            _source = HwndSource.FromHwnd(handle);
            if (_source == null) return;
            _source.AddHook(WndProc);
            if (!_registered) {
                _registered = RegisterHotKey(handle, HotkeyId, ModAlt | ModWin, VkO);
            }
        }

        public void Dispose() {
            // Also detaches a deferred subscription when the window never got a handle.
            _window.SourceInitialized -= OnSourceInitialized;
            if (_source == null) return;
            _source.RemoveHook(WndProc);
            if (_registered) UnregisterHotKey(_source.Handle, HotkeyId);
            _source = null;
            _registered = false;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (msg != WmHotkey) return IntPtr.Zero;
            if (wParam.ToInt32() != HotkeyId) return IntPtr.Zero;
            IntPtr handle = new WindowInteropHelper(_window).Handle;
            // A hotkey press while another window is in front is left unhandled.
            if (handle == IntPtr.Zero || handle != GetForegroundWindow()) return IntPtr.Zero;
            handled = true;
            // Toggles directly on the UI thread, otherwise queues the toggle through the window's
            // dispatcher.
            if (_window.Dispatcher.CheckAccess()) {
                SetupDebugToolsWindow.Toggle(_window);
            } else {
                _ = _window.Dispatcher.InvokeAsync(() => SetupDebugToolsWindow.Toggle(_window));
            }
            return IntPtr.Zero;
        }
    }
}
