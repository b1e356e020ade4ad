/*
 * Implements a dialog form for one hosted control that turns a user-initiated close into a
 * CloseRequested event instead of closing. The first close attempt is cancelled and the event is
 * posted to the GUI thread. Later attempts are cancelled while that request is pending, and only
 * ForceClose lets the form actually close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public partial class ModalHost : Form
    {
        /// <summary>
        /// The state never returns to None, so after one request the user cannot close the form
        /// again until ForceClose runs.
        /// </summary>
        private enum ClosingState
        {
            None = 0,
            CloseRequested = 1,
            CloseForced = 2
        }

        private ClosingState _closingState;

        public ModalHost()
        {
            InitializeComponent();
        }

        #region Events

        public event EventHandler CloseRequested;

        #endregion

        public void ForceClose()
        {
            _closingState = ClosingState.CloseForced;
            Close();
        }

        public void InvokeCloseRequested()
        {
            EventHandler handler = CloseRequested;
            if( handler != null )
            {
                handler( this, EventArgs.Empty );
            }
        }

        public void ReleaseDtmUi()
        {
            // Only a single hosted child is removed and disposed; any other count leaves the
            // controls as they are.
            if( Controls.Count == 1 )
            {
                Control dtmUiControl = Controls[ 0 ];
                Controls.Clear();

                dtmUiControl.Dispose();
            }
        }

        public void SetDtmUi( Control dtmUi )
        {
            if( dtmUi == null )
            {
                throw new ArgumentNullException( "dtmUi" );
            }

            ClientSize = dtmUi.Size;
            dtmUi.Dock = DockStyle.Fill;
            Controls.Add( dtmUi );
        }

        protected override void OnClosing( CancelEventArgs e )
        {
            if( e == null )
            {
                throw new ArgumentNullException( "e" );
            }

            switch( _closingState )
            {
                case ClosingState.None:
                    {
                        e.Cancel = true;
                        _closingState = ClosingState.CloseRequested;
                        // Posted rather than raised inline, so handlers run after this closing
                        // event has finished instead of inside it.
                        App.SynchronizationContext.Post( InvokeCloseRequested );
                    }
                break;

                case ClosingState.CloseForced:
                    e.Cancel = false;
                break;

                case ClosingState.CloseRequested:
                    e.Cancel = true;
                break;
            }
        }
    }
}
