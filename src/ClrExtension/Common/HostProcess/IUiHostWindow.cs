/*
 * Contract of a host window: it reports control loading and close requests, exposes its native
 * handle, hosts a WinForms or WPF control and can be closed by force.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal delegate void UiControlLoadedEventHandler();

    internal delegate void UiCloseRequestEventHandler();

    internal interface IUiHostWindow
    {
        event UiControlLoadedEventHandler UiControlLoaded;

        event UiCloseRequestEventHandler UiCloseRequest;

        IntPtr Win32Handle { get; }

        void HostWinFormsControl(Control userControl);

        void HostWpfControl(UIElement userControl);

        void ForceClose();
    }
}
