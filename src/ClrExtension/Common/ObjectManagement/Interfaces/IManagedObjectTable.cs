/*
 * Declares a table that links objects and ObjectReference values: local objects are registered to
 * get a reference, remote references resolve to objects, and arguments are wrapped into
 * ParameterCarrier values.
 */
using System.Collections.ObjectModel;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;

namespace Cynorix.ClrExtension.Common.ObjectManagement.Interfaces
{
    internal interface IManagedObjectTable
    {
        ObjectReference AddLocalObject<TInterface>(TInterface localObject);
        /// <summary>
        /// Takes a reference and returns its object typed as TInterface.
        /// </summary>
        TInterface GetObject<TInterface>(ObjectReference objectReference);
        void RemoveObject(ObjectReference reference);
        object GetOrAddRemoteObject(ObjectReference reference);
        ParameterCarrier WrapArgument<TArgumentType>(TArgumentType argument);
        IGenericInvocation LocalInvocation { get; }
        ReadOnlyCollection<ManagedObject> GetAllObjects();
        void KeepAlive(object o);
        void AllowCollection(object o);
        void AddAsyncCall(AsyncResultRemoteProxy asyncResult);
    }
}
