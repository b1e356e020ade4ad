/*
 * Implements IReverseInvokeProxy by forwarding each callback over RemoteInvocation to the object
 * named by ObjectReference. Async completion and progress go as synchronous named method calls.
 * Events go as an EventRaisedMethodCall whose name is the event name.
 */
using System;
using System.Linq;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class ReverseInvokeProxyRemoteProxy : RemoteProxyBase, IReverseInvokeProxy
    {
        public ReverseInvokeProxyRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation) :
            base(objectReference, managedObjectTable, remoteInvocation)
        {
        }


        public void InvokeAsyncCallback(Guid asyncInvokeId, bool isCompleted)
        {
            InvokeSynchroneousMethodVoid("InvokeAsyncCallback", asyncInvokeId, isCompleted);
        }

        public void InvokeProgressCallback(Guid asyncInvokeId, ProgressInfo progressInfo)
        {
            InvokeSynchroneousMethodVoid("InvokeProgressCallback", asyncInvokeId, progressInfo);
        }

        void IReverseInvokeProxy.OnEventRaised(string eventName, object[] parameters)
        {
            MethodReference method = new MethodReference(MethodType.EventRaisedMethodCall, eventName);

            ParameterCarrier[] carriers = null;
            // Each argument is wrapped in a ParameterCarrier for transport. A null parameters
            // array is passed on as null carriers rather than as an empty array.
            if (parameters != null)
            {
                carriers  = parameters.Select(ParameterCarrier.Create).ToArray();
            }

            RemoteInvocation.InvokeMethod(ObjectReference, method, carriers);
        }
    }
}
