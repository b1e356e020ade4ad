/*
 * Provides a tab page that hosts a supplied control above an action strip and a status strip.
 * SetDtmUi grows the client area to fit the control plus both strips, creates the three areas and
 * docks the control into the top panel. Only after that call do InitializeActionArea,
 * InitializeStatusArea and ReleaseDtmUi have controls to work on. ReleaseDtmUi removes and
 * disposes the hosted control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public class HostTabPage : TabPage
    {
        /// <summary>
        /// Heights in pixels of the action and status strips stacked under the hosted control.
        /// </summary>
        private const Int32 ActionAreaHeight = 34;
        private const Int32 StatusAreaHeight = 26;
        private ActionArea actionArea;
        private StatusArea statusArea;
        private Panel hostPanel;
        private IContainer components;

        public HostTabPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers with the container so the page is disposed along with it.
        /// </summary>
        public HostTabPage( IContainer container )
        {
            if( container == null )
            {
                throw new ArgumentNullException( "container" );
            }

            container.Add( this );
            InitializeComponent();
        }

        public void SetDtmUi( Control dtmUi )
        {
            if( dtmUi == null )
            {
                throw new ArgumentNullException( "dtmUi" );
            }

            Size dtmControlSize = dtmUi.Size;
            // Example: a 400x300 control gives a 400x360 client area, with 300 for the control, 34
            // for actions and 26 for status.
            ClientSize = new Size( dtmControlSize.Width, dtmControlSize.Height + ActionAreaHeight + StatusAreaHeight );
            AddButtonlessUiAreas();

            // Fill docking makes the control follow the panel when the panel's anchors resize it.
            dtmUi.Dock = DockStyle.Fill;
            hostPanel.Controls.Add( dtmUi );
        }

        public void ReleaseDtmUi()
        {
            // Acts only when exactly one control is hosted; with none it does nothing.
            if( hostPanel.Controls.Count == 1 )
            {
                Control dtmUiControl = hostPanel.Controls[ 0 ];
                hostPanel.Controls.Clear();

                dtmUiControl.Dispose();
            }
        }

        /// <summary>
        /// actionArea is created in SetDtmUi, so this call must come after it.
        /// </summary>
        public void InitializeActionArea( IStandardActions standardActions, IApplicationSpecificActions customActions )
        {
            actionArea.Initialize( standardActions, customActions );
        }

        public void InitializeStatusArea( IUiStatusFacade uiStatus )
        {
            statusArea.Initialize( uiStatus );
        }

        private void AddButtonlessUiAreas()
        {
            // Created here rather than in the constructor, and sized from the client area SetDtmUi
            // has just set.
            hostPanel = new Panel();
            actionArea = new ActionArea();
            statusArea = new StatusArea();
            SuspendLayout();

            // hostPanel
            hostPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            hostPanel.BackColor = SystemColors.Control;
            hostPanel.Location = new Point( 0, 0 );
            hostPanel.Name = "hostPanel";
            // The panel takes what remains above the two strips; in the 400x360 example it is
            // 400x300 at the origin.
            hostPanel.Size = new Size( ClientSize.Width, ClientSize.Height - ActionAreaHeight - StatusAreaHeight );
            hostPanel.TabIndex = 1;
            // actionArea
            actionArea.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            actionArea.BackColor = SystemColors.Control;
            actionArea.Left = 0;
            // Each strip sits directly below the previous one, actions at 300 and status at 334 in
            // the example, and bottom anchoring keeps both at the foot when the page resizes.
            actionArea.Top = hostPanel.Bottom;
            actionArea.Name = "actionArea";
            actionArea.Size = new Size( ClientSize.Width, ActionAreaHeight );
            actionArea.TabIndex = 2;
            // statusArea
            statusArea.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            statusArea.Left = 0;
            statusArea.Top = actionArea.Bottom;
            statusArea.Name = "statusArea";
            statusArea.Size = new Size( ClientSize.Width, StatusAreaHeight );
            statusArea.TabIndex = 0;

            Controls.Add( hostPanel );
            Controls.Add( actionArea );
            Controls.Add( statusArea );

            ResumeLayout( false );
        }

        protected override void Dispose( Boolean disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
