/*
 * Proxy for a remote close request handler; Invoke forwards the Guid as a synchronous remote call,
 * and ManagedObjectTable can bind a delegate to this method.
 */
using System;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class CloseMeRequestHandlerRemoteProxy : RemoteProxyBase
    {
        public CloseMeRequestHandlerRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        public void Invoke(Guid invokeId)
        {
            InvokeSynchroneousMethodVoid("Invoke", invokeId);
        }
    }
}
