using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Surrogate;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using OEMFDTContainer.Runtime.Fdt2Runtime.InteractionManagers;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.AppDomainExtension
{
    internal class DtmUiLoader : MarshalByRefObject
    {
        private const uint WS_VISIBLE = 0x10000000;

        private IInteractionManager _interactionManager;
        private IDtmUiFunction _uiFunction;

        public IDtmUiFunction Load(DtmObjectLoadingInfo objectLoadingInfo, InteractionManagerConfiguration configuration)
        {
            _interactionManager = new InteractionManager(configuration);
            _interactionManager.Initialize(false);
            _uiFunction = _interactionManager.LoadDtmUiFunction(objectLoadingInfo);
            return _uiFunction;
        }

        public IntPtr CreateClientWindow(IntPtr parent, out Drawing.Size size)
        {
            object createdControl = ((IDtmUiControlFunction)_uiFunction).CreateControl();

            var winFormsControl = createdControl as Forms.Control;
            if (winFormsControl != null)
            {
                size = winFormsControl.Size;
            }
            else
            {
                var wpfControl = (UIElement)createdControl;
                wpfControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                size = new Drawing.Size((int)wpfControl.DesiredSize.Width, (int)wpfControl.DesiredSize.Height);
            }

            var win = new HwndSource(new HwndSourceParameters("DtmUi", size.Width, size.Height)
            {
                WindowStyle = parent == IntPtr.Zero ? 0 : (int)(SurrogateManager.WS_CHILD | SurrogateManager.WS_CLIPCHILDREN | WS_VISIBLE),
                ParentWindow = parent
            });
            IntPtr hWnd = win.Handle;
            if (parent == IntPtr.Zero)
            {
                NativeMethods.SetWindowLong(hWnd, SurrogateManager.GWL_STYLE, SurrogateManager.WS_CHILD | SurrogateManager.WS_CLIPCHILDREN);
                NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, SurrogateManager.SWP_FRAMECHANGED | SurrogateManager.SWP_NOSIZE | SurrogateManager.SWP_NOMOVE | SurrogateManager.SWP_NOZORDER);
            }
            win.SizeToContent = SizeToContent.Manual;

            var dtmWpfControl = new WpfHost(win);
            dtmWpfControl.SetContent(createdControl);

            var inputSite = new InputSite(win);
            ((IKeyboardInputSink)win).KeyboardInputSite = inputSite;
            inputSite.TabbingFinished += dtmWpfControl.MoveFocusToRemoteParentWindow;

            win.RootVisual = dtmWpfControl;
            win.AddHook(dtmWpfControl.WndHook);
            return hWnd;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
