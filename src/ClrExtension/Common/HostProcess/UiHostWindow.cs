/*
 * Common base for a hosted UI window tied to a HostForm and an integer id. It routes WinForms and
 * WPF controls from the interface to one abstract hosting method, and can wrap a WPF element in an
 * ElementHost sized to the element. It also raises the loaded and close-request events. Subclasses
 * call OnClosed to report back to the owner through the callback.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Fdt.Dtm;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal abstract class UiHostWindow : IUiHostWindow
    {
        /// <summary>
        /// Owner's callback that receives Id; it is cleared after the first OnClosed.
        /// </summary>
        private Action<int> _closed;

        public event UiControlLoadedEventHandler UiControlLoaded;
        public event UiCloseRequestEventHandler UiCloseRequest;

        public int Id { get; private set; }
        public HostWindowConfiguration WindowConfiguration { get; private set; }
        public HostForm Parent { get; private set; }

        IntPtr IUiHostWindow.Win32Handle
        {
            get { return GetWin32Handle(); }
        }

        protected abstract IntPtr GetWin32Handle();
        protected abstract void HostControlImpl(object control);
        protected abstract void ForceClose();

        /// <summary>
        /// The parent and the callback are required; the configuration is stored as given.
        /// </summary>
        protected UiHostWindow(HostForm parent, HostWindowConfiguration hostWindowConfiguration, int id, Action<int> closed)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (closed == null)
            {
                throw new ArgumentNullException("closed");
            }

            WindowConfiguration = hostWindowConfiguration;
            Parent = parent;
            _closed = closed;
            Id = id;
        }

        public void RequestFocus()
        {
        }

        void IUiHostWindow.HostWinFormsControl(Control userControl)
        {
            HostControlImpl(userControl);
        }

        void IUiHostWindow.HostWpfControl(UIElement userControl)
        {
            HostControlImpl(userControl);
        }

        /// <summary>
        /// Posted to the app's synchronization context, so the subclass's ForceClose runs through
        /// that context rather than on the calling thread.
        /// </summary>
        void IUiHostWindow.ForceClose()
        {
            App.SynchronizationContext.Post(ForceClose);
        }

        /// <summary>
        /// Raises UiCloseRequest with no arguments and does nothing when there are no subscribers.
        /// </summary>
        internal void InvokeUiCloseRequest()
        {
            UiCloseRequestEventHandler handler = UiCloseRequest;
            if (handler != null)
            {
                handler();
            }
        }
        
        /// <summary>
        /// Returns WinForms controls unchanged, wraps a WPF element in a new ElementHost, and
        /// returns null for anything else. The element is measured with unbounded space so
        /// DesiredSize is its natural size, which is truncated to whole pixels; 120.7 by 80.2
        /// becomes 120 by 80.
        /// </summary>
        protected static Control GetWinFormsControl(object control)
        {
            var winFormsControl = control as Control;
            if (winFormsControl != null)
            {
                return winFormsControl;
            }

            var wpfControl = control as UIElement;
            if (wpfControl == null)
            {
                return null;
            }
            
            wpfControl.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            Size desiredSize = wpfControl.DesiredSize;
            
            var elementHost = new ElementHost();
            try
            {
                elementHost.Child = wpfControl;
                elementHost.ClientSize = new System.Drawing.Size((int) desiredSize.Width, (int) desiredSize.Height);
                
                ElementHost result = elementHost;
                elementHost = null;
                return result;
            }
            finally
            {
                if (elementHost != null)
                {
                    elementHost.Dispose();
                }
            }
        }

        /// <summary>
        /// Must be called only once per window, because the callback is cleared afterwards.
        /// </summary>
        protected void OnClosed()
        {
            _closed(Id);
            _closed = null;
        }

        /// <summary>
        /// The title is the label of the configured UI function.
        /// </summary>
        protected string GetTitle()
        {
            return WindowConfiguration.UiFunction.Label;
        }

        protected void InvokeUiControlLoaded()
        {
            UiControlLoadedEventHandler handler = UiControlLoaded;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
