/*
 * Stands for a remote IDtmUiMessaging and adds nothing to RemoteProxyBase; the table creates it
 * when a reference names that interface.
 */
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class DtmUiMessagingRemoteProxy : RemoteProxyBase, IDtmUiMessaging
    {
        public DtmUiMessagingRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }
    }
}
