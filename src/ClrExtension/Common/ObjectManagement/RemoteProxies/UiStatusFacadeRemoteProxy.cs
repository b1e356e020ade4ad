/*
 * Exposes a remote UI status object through IUiStatusFacade. Each property getter passes its own
 * accessor name, such as get_OnlineState, and its value type to the inherited
 * InvokeSynchroneousMethod, and returns what that call gives back. The constructor only hands the
 * object reference, object table and invocation channel on to RemoteProxyBase.
 */
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class UiStatusFacadeRemoteProxy : RemoteProxyBase, IUiStatusFacade
    {
        public UiStatusFacadeRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        public event CommunicationInProgressChangedHandler CommunicationInProgressChanged;

        public event DataSourceChangedHandler DataSourceChanged;

        public event ModifiedInDtmChangedHandler ModifiedInDtmChanged;

        public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        public event OnlineStateChangedHandler OnlineStateChanged;

        public event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        public bool CommunicationInProgress
        {
            get { return InvokeSynchroneousMethod<bool>("get_CommunicationInProgress"); }
        }

        public OnlineState OnlineState
        {
            get { return InvokeSynchroneousMethod<OnlineState>("get_OnlineState"); }
        }

        public DataSource DataSource
        {
            get { return InvokeSynchroneousMethod<DataSource>("get_DataSource"); }
        }

        public ModificationInDtm ModifiedInDtm
        {
            get { return InvokeSynchroneousMethod<ModificationInDtm>("get_ModifiedInDtm"); }
        }

        public ParametersSummaryState ParameterSummaryState
        {
            // This string follows the property name ParameterSummaryState, not the event's
            // ParametersSummaryState spelling; the name travels as text, so renaming the property
            // does not update it.
            get { return InvokeSynchroneousMethod<ParametersSummaryState>("get_ParameterSummaryState"); }
        }

        public bool ServiceModeIsActive
        {
            get { return InvokeSynchroneousMethod<bool>("get_ServiceModeIsActive"); }
        }
    }
}
