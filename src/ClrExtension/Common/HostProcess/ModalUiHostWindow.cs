/*
 * Shows a hosted control in a modal dialog owned by the parent host form. HostControlImpl posts
 * the creation and the blocking ShowDialog to the GUI thread, so callers return before the dialog
 * exists. GetWin32Handle bridges that gap by waiting on an event that is set when the dialog's
 * handle is created. ForceClose detaches the handlers, releases the control and force-closes the
 * dialog, which ends ShowDialog inside the posted callback.
 */
using System;
using System.Threading;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal class ModalUiHostWindow : UiHostWindow, IDisposable
    {
        /// <summary>
        /// Set once by HandleCreated and never reset; Dispose closes it.
        /// </summary>
        private readonly ManualResetEvent _handleCreatedEvent;
        private ModalHost _modalHost;

        public ModalUiHostWindow( HostForm parent, HostWindowConfiguration hostWindowConfiguration, Int32 id, Action<Int32> closed )
            : base( parent, hostWindowConfiguration, id, closed )
        {
            _handleCreatedEvent = new ManualResetEvent( false );
        }

        public void Dispose()
        {
            if( _handleCreatedEvent != null )
            {
                _handleCreatedEvent.Close();
            }
        }

        protected override void ForceClose()
        {
            if( _modalHost != null )
            {
                ConnectEventHandlers( false );

                Parent.RemoveOwnedWindow();

                _modalHost.ReleaseDtmUi();
                _modalHost.ForceClose();
                _modalHost = null;
            }

            OnClosed();
        }

        protected override IntPtr GetWin32Handle()
        {
            // Waits up to one second for the dialog's handle; if the posted callback has not
            // created the dialog by then, zero is returned.
            if( !_handleCreatedEvent.WaitOne( 1000, false ) )
            {
                return IntPtr.Zero;
            }

            return _modalHost.Handle;
        }

        protected override void HostControlImpl( Object control )
        {
            App.SynchronizationContext.Post( () =>
                                                 {
                                                     _modalHost = new ModalHost();
                                                     ConnectEventHandlers( true );

                                                     _modalHost.Text = GetTitle();
                                                     _modalHost.SetDtmUi( GetWinFormsControl( control ) );

                                                     InvokeUiControlLoaded();

                                                     Parent.AddOwnedWindow();
                                                     // Kept in a local because ForceClose sets the field
                                                     // to null before ShowDialog returns, yet the dialog
                                                     // must still be disposed here.
                                                     ModalHost modalHost = _modalHost;
                                                     modalHost.ShowDialog( Parent );
                                                     modalHost.Dispose();
                                                 } );
        }

        private void ConnectEventHandlers( Boolean connect )
        {
            if( _modalHost == null )
            {
                return;
            }

            if( connect )
            {
                _modalHost.CloseRequested += HandleCloseRequested;
                _modalHost.HandleCreated += HandleCreated;
            }
            else
            {
                _modalHost.CloseRequested -= HandleCloseRequested;
                _modalHost.HandleCreated -= HandleCreated;
            }
        }

        private void HandleCloseRequested( Object sender, EventArgs e )
        {
            InvokeUiCloseRequest();
        }

        private void HandleCreated( Object sender, EventArgs e )
        {
            _handleCreatedEvent.Set();
        }
    }
}
