/*
 * Base for proxies standing for objects on the other side. Each call becomes a MethodCall request
 * through the remote invocation, with arguments wrapped by the managed object table, and a
 * returned reference is turned back into a proxy by the same table. Asynchronous calls create an
 * AsyncResultRemoteProxy whose id links later callbacks to it.
 */
using System;
using System.Linq;
using System.Reflection;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies.Internal;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal abstract class RemoteProxyBase : MarshalByRefObject
    {
        private readonly IManagedObjectTable _managedObjectTable;
        private readonly ReverseInvokeProxy _reverseInvokeProxy;

        protected RemoteProxyBase(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
        {
            ObjectReference = objectReference;
            _managedObjectTable = managedObjectTable;
            RemoteInvocation = remoteInvocation;
            _reverseInvokeProxy = new ReverseInvokeProxy(this);
        }

        public ObjectReference ObjectReference { get; private set; }

        internal IReverseInvokeProxy ReverseInvokeProxy
        {
            get { return _reverseInvokeProxy; }
        }

        protected IGenericInvocation RemoteInvocation { get; private set; }

        /// <summary>
        /// A null lease gives the proxy an unlimited remoting lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public virtual void RaiseEvent(string eventName, object[] parameters)
        {
            // The handler is read from a private instance field named like the event, as
            // field-like events produce; it must be declared on the concrete proxy class, and a
            // null field means no subscribers.
            var handler = (Delegate)GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
            if (handler != null)
            {
                handler.DynamicInvoke(parameters);
            }
        }

        protected void InvokeSynchroneousMethodVoid(string methodName, params object[] parameters)
        {
            Invoke(methodName, parameters.Select(Wrap).ToArray());
        }

        protected TResult InvokeSynchroneousMethod<TResult>(string methodName, params object[] parameters)
        {
            ParameterCarrier result = Invoke(methodName, parameters.Select(Wrap).ToArray());
            // A reference result comes back as a proxy from the table, a value result is cast
            // directly.
            return (TResult)(result.Reference == null ? result.Value : _managedObjectTable.GetOrAddRemoteObject(result.Reference));
        }

        protected IAsyncResult InvokeAsynchroneousMethod(string methodName, Delegate progress, AsyncCallback callback, object asyncState, params object[] parameters)
        {
            var asyncResult = new AsyncResultRemoteProxy(_reverseInvokeProxy, progress, callback, asyncState);
            // Registered before the call so a completion or progress report arriving during it
            // finds the entry.
            _reverseInvokeProxy.AddAsyncResultProxy(asyncResult);
            _managedObjectTable.AddAsyncCall(asyncResult);

            // Progress and callback go as references to the async id with their delegate types,
            // and the other side turns them into interceptors; the state slot is always sent as
            // null because asyncState stays on this side.
            ParameterCarrier progressCarrier = progress == null
                ? ParameterCarrier.Create(null)
                : ParameterCarrier.CreateReference(new ObjectReference(asyncResult.Id, progress.GetType().AssemblyQualifiedName));
            ParameterCarrier callbackCarrier = ParameterCarrier.CreateReference(new ObjectReference(asyncResult.Id, typeof(AsyncCallback).AssemblyQualifiedName));
            Invoke(methodName, parameters.Select(Wrap).Concat(new[] { progressCarrier, callbackCarrier, ParameterCarrier.Create(null) }).ToArray());

            // Marked started only after the remote call returns, so the callback cannot run before
            // Begin hands out the result.
            asyncResult.SetStarted();
            return asyncResult;
        }

        private ParameterCarrier Wrap(object parameter)
        {
            // Arguments that are already ParameterCarriers pass through unchanged.
            return parameter as ParameterCarrier ?? _managedObjectTable.WrapArgument(parameter);
        }

        private ParameterCarrier Invoke(string methodName, ParameterCarrier[] parameterCarriers)
        {
            InvokeResult result = RemoteInvocation.InvokeMethod(ObjectReference, new MethodReference(MethodType.MethodCall, methodName), parameterCarriers);
            if (result.Exception != null)
            {
                // An exception from the remote target is rethrown on the calling thread.
                throw result.Exception;
            }

            return result.ReturnValue;
        }
    }
}
