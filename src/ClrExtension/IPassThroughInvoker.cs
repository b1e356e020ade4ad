/*
 * Declares forwarding of a method call or a dispose for an ObjectReference; the call also takes an
 * IGenericInvocation for callbacks and returns a PassThroughInvocation.PassThroughResult.
 */
using System.Collections.Generic;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;

namespace Cynorix.ClrExtension
{
    internal interface IPassThroughInvoker
    {
        PassThroughInvocation.PassThroughResult PassThroughInvoke(
            ObjectReference objectReference, 
            MethodReference method, 
            IEnumerable<ParameterCarrier> parameterCarriers, 
            IGenericInvocation callbackInvocation);

        void PassThroughDispose(ObjectReference objectReference);
    }
}
