/*
 * P/Invoke declarations for user32 window functions and for the process DPI settings of user32 and
 * shcore. The bool results are marshalled from the 4-byte Win32 BOOL, where false means the call
 * failed.
 */
using System;
using System.Runtime.InteropServices;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Values for SetProcessDpiAwareness, matching the Win32 PROCESS_DPI_AWARENESS enumeration.
        /// </summary>
        internal enum ProcessDpiAwareness
        {
            DpiUnaware = 0,
            SystemDpiAware = 1,
            PerMonitorDpiAware = 2
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, int index, uint newLong);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Returns the previous parent window, or zero on failure.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetProcessDPIAware();

        /// <summary>
        /// Returns an HRESULT instead of throwing on failure; shcore.dll exists only on Windows 8.1
        /// and later, so the call throws DllNotFoundException on earlier systems.
        /// </summary>
        [DllImport("shcore.dll")]
        internal static extern int SetProcessDpiAwareness(ProcessDpiAwareness value);
    }
}
