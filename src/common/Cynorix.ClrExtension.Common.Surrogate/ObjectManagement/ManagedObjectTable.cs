// SKELETON: signatures only, to be written for real.
using System;
using System.Collections.ObjectModel;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
    internal class ManagedObjectTable : IManagedObjectTable, IDisposable
    {
        public ManagedObjectTable(IGenericInvocation remoteInvocation)
        {
        }

        public IGenericInvocation LocalInvocation
        {
            get { throw new NotImplementedException(); }
        }

        public ObjectReference AddLocalObject<TInterface>(TInterface localObject)
        {
            throw new NotImplementedException();
        }

        public TInterface GetObject<TInterface>(ObjectReference objectReference)
        {
            throw new NotImplementedException();
        }

        public void RemoveObject(ObjectReference reference)
        {
            throw new NotImplementedException();
        }

        public object GetOrAddRemoteObject(ObjectReference reference)
        {
            throw new NotImplementedException();
        }

        public ParameterCarrier WrapArgument<TArgumentType>(TArgumentType argument)
        {
            throw new NotImplementedException();
        }

        public ReadOnlyCollection<ManagedObject> GetAllObjects()
        {
            throw new NotImplementedException();
        }

        public void KeepAlive(object o)
        {
            throw new NotImplementedException();
        }

        public void AllowCollection(object o)
        {
            throw new NotImplementedException();
        }

        public void AddAsyncCall(AsyncResultRemoteProxy asyncResult)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
