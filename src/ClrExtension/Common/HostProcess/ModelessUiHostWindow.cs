/*
 * Shows a hosted control as a tab in the parent host form, with action and status strips fed from
 * the facades passed in. HostControlImpl builds the tab page on the GUI thread and adds it to the
 * parent. GetWin32Handle returns the tab page's handle once that has happened and zero before.
 * ForceClose removes the tab and disposes the hosted control.
 */
using System;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal class ModelessUiHostWindow : UiHostWindow
    {
        private readonly IUiStatusFacade _uiStatus;
        private readonly IStandardActions _standardActions;
        private readonly IApplicationSpecificActions _customActions;
        private HostTabPage _hostTabPage;

        public ModelessUiHostWindow( HostForm parent, HostWindowConfiguration hostWindowConfiguration, Int32 id, Action<Int32> closed, IUiStatusFacade uiStatus, IStandardActions standardActions,
                                     IApplicationSpecificActions customActions )
            : base( parent, hostWindowConfiguration, id, closed )
        {
            _uiStatus = uiStatus;
            _standardActions = standardActions;
            _customActions = customActions;
        }

        protected override void ForceClose()
        {
            // Relies on HostControlImpl having run, since the tab page is created only there.
            Parent.RemoveTab( _hostTabPage );
            _hostTabPage.ReleaseDtmUi();

            OnClosed();
        }

        protected override IntPtr GetWin32Handle()
        {
            if( _hostTabPage != null )
            {
                return _hostTabPage.Handle;
            }

            return IntPtr.Zero;
        }

        protected override void HostControlImpl( Object control )
        {
            App.SynchronizationContext.Send( () =>
                                                 {
                                                    _hostTabPage = new HostTabPage();
                                                    _hostTabPage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                                                     _hostTabPage.Text = GetTitle();
                                                     // SetDtmUi has to come first, because it creates the
                                                     // action and status areas that the two Initialize
                                                     // calls fill.
                                                     _hostTabPage.SetDtmUi( GetWinFormsControl( control ) );
                                                     _hostTabPage.InitializeActionArea( _standardActions, _customActions );
                                                     _hostTabPage.InitializeStatusArea( _uiStatus );
                                                     Parent.AddTab( _hostTabPage );

                                                     InvokeUiControlLoaded();
                                                 } );
        }
    }
}
