namespace GarlaVio.DesktopSearch
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using GarlaVio.DesktopSearch.ViewModels;

    /// <summary>
    /// The window holding the search box. A low-level keyboard hook brings it forward on Win + S
    /// from any program.
    /// </summary>
    public partial class MainWindow
    {
        #region Private Fields

        private readonly SearchBoxViewModel viewModel;
        // Kept in a field so the delegate handed to Windows is not collected.
        private readonly NativeMethods.LowLevelKeyboardProc hookProc;
        private readonly IntPtr hookId;

        #endregion

        #region CTor

        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            viewModel = new SearchBoxViewModel(searchField);
            DataContext = viewModel;
            hookProc = HookCallback;
            hookId = NativeMethods.SetWindowsHookEx(NativeMethods.WH_KEYBOARD_LL, hookProc,
                NativeMethods.GetModuleHandle(null), 0);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Removes the keyboard hook.
        /// </summary>
        public void ReleaseUnmanagedResources()
        {
            NativeMethods.UnhookWindowsHookEx(hookId);
        }

        /// <summary>
        /// Closing the window ends the program through App.Shutdown, which releases the hook.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ((App)Application.Current).Shutdown();
        }

        #endregion

        #region Handlers

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && wParam == (IntPtr)NativeMethods.WM_KEYDOWN)
            {
                var key = KeyInterop.KeyFromVirtualKey(Marshal.ReadInt32(lParam));
                if (viewModel.OnKeyDown(key))
                {
                    Activate();
                    searchField.Focus();
                }
            }
            return NativeMethods.CallNextHookEx(hookId, nCode, wParam, lParam);
        }

        /// <summary>
        /// Runs once each time keyboard focus enters the box, by a click or by Win + S.
        /// </summary>
        private void searchField_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                viewModel.PopulateSearchBox();
            }
        }

        private void searchField_KeyUp(object sender, KeyEventArgs e)
        {
            viewModel.OnKeyUp(e.Key);
        }

        #endregion
    }
}
