// SKELETON: signatures only, to be written for real.
using System;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal abstract class RemoteProxyBase
    {
        protected RemoteProxyBase(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
        {
            ObjectReference = objectReference;
            RemoteInvocation = remoteInvocation;
        }

        public ObjectReference ObjectReference { get; private set; }

        protected IGenericInvocation RemoteInvocation { get; private set; }

        public virtual void RaiseEvent(string eventName, object[] parameters)
        {
            throw new NotImplementedException();
        }

        protected void InvokeSynchroneousMethodVoid(string methodName, params object[] parameters)
        {
            throw new NotImplementedException();
        }
    }
}
