/*
 * Top-level window that collects the hosted UIs of one system as tab pages and counts the other
 * windows it owns. Closing happens in two stages: a user close is cancelled and turned into a
 * CloseAllRequested event, and the form only really closes after ForceClose. The form stays hidden
 * while it has no tabs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public partial class HostForm : Form
    {
        /// <summary>
        /// Moves from None to CloseRequested on the first user close, and to CloseForced through
        /// ForceClose.
        /// </summary>
        private enum ClosingState
        {
            None,
            CloseRequested,
            CloseForced
        }

        private ClosingState _closingState;
        /// <summary>
        /// Changed only by AddOwnedWindow and RemoveOwnedWindow, which both return the new count;
        /// two adds and then one remove return 1, 2, 1.
        /// </summary>
        private long _ownedWindows;

        public event EventHandler CloseAllRequested;

        public Guid DtmSystemTag { get; set; }

        public bool HasOwnedWindows
        {
            get { return _ownedWindows > 0; }
        }

        public bool HasTabs
        {
            get { return tabControl.TabPages.Count > 0; }
        }

        public HostForm()
        {
            InitializeComponent();
        }

        public long AddOwnedWindow()
        {
            return ++_ownedWindows;
        }

        public void AddTab(HostTabPage tabPage)
        {
            if (tabPage == null)
            {
                throw new ArgumentNullException("tabPage");
            }

            // Only the first tab triggers the sizing below; later tabs take the size already set.
            bool needsInit = tabControl.TabCount == 0;

            if (needsInit)
            {
                // Initially we need to avoid the strange state where the GUI consists only of the tab headers because 
                // the tab control is auto-sized but contains no tabs. To achieve this we clear all tabs, set the GUI to 
                // the size of the first tab and then (below) add the first tab.

                tabControl.Dock = DockStyle.None;

                var dummy = new TabPage(tabPage.Text);
                tabControl.TabPages.Add(dummy);
                tabControl.TabPages.Clear();

                // Example: a 400 by 300 page with a 20-high header gives the tab control a 400 by
                // 320 client area, and the form's client size then takes the tab control's outer
                // size.
                int tabHeaderHeight = tabControl.ItemSize.Height;
                tabControl.ClientSize = new Size(tabPage.Size.Width, tabPage.Height + tabHeaderHeight);
            }

            tabControl.TabPages.Add(tabPage);
            tabControl.SelectedTab = tabPage;

            if (needsInit)
            {
                ClientSize = tabControl.Size;
                tabControl.Dock = DockStyle.Fill;
            }

            // Goes through SetVisibleCore, which now sees a tab and lets the form show.
            Visible = true;
        }

        public void ForceClose()
        {
            _closingState = ClosingState.CloseForced;
            Close();
        }

        public long RemoveOwnedWindow()
        {
            return --_ownedWindows;
        }

        public void RemoveTab(HostTabPage tabPage)
        {
            tabControl.TabPages.Remove(tabPage);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            switch (_closingState)
            {
                // The close is cancelled and CloseAllRequested is posted instead of raised inside
                // OnClosing, so the owner can close the windows; further close attempts while
                // waiting are cancelled as well.
                case ClosingState.None:
                    e.Cancel = true;
                    _closingState = ClosingState.CloseRequested;
                    App.SynchronizationContext.Post(InvokeCloseAllRequested);
                    break;

                case ClosingState.CloseForced:
                    e.Cancel = false;
                    break;

                case ClosingState.CloseRequested:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Any request to show becomes a hide while there are no tabs, so calling Show on an empty
        /// form leaves it invisible.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(HasTabs && value);
        }

        private void InvokeCloseAllRequested()
        {
            EventHandler handler = CloseAllRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
