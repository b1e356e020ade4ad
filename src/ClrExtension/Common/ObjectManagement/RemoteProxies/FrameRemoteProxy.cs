/*
 * Stands for a remote IFrame and adds nothing to RemoteProxyBase; the table creates it when a
 * reference names that interface.
 */
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Frame;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class FrameRemoteProxy : RemoteProxyBase, IFrame
    {
        public FrameRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }
    }
}
