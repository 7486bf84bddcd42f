namespace GarlaVio.DesktopSearch
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Flags for SetErrorMode, just those the program uses.
    /// </summary>
    [Flags]
    internal enum ErrorModes : uint
    {
        SYSTEM_DEFAULT = 0x0,
        SEM_FAILCRITICALERRORS = 0x0001,
        SEM_NOGPFAULTERRORBOX = 0x0002,
        SEM_NOOPENFILEERRORBOX = 0x8000
    }

    /// <summary>
    /// Windows calls: the error mode, and the low-level keyboard hook that sees Win + S from any
    /// program.
    /// </summary>
    internal static class NativeMethods
    {
        #region Constants

        internal const int WH_KEYBOARD_LL = 13;
        internal const int WM_KEYDOWN = 0x0100;

        #endregion

        #region Kernel32

        [DllImport("kernel32.dll")]
        internal static extern ErrorModes SetErrorMode(ErrorModes uMode);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetModuleHandle(string lpModuleName);

        #endregion

        #region User32

        /// <summary>
        /// Called for each keyboard event; lParam points to a KBDLLHOOKSTRUCT, whose first field
        /// is the virtual key code.
        /// </summary>
        internal delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        #endregion
    }
}
