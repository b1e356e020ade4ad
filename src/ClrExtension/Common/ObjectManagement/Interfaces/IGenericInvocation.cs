/*
 * Invokes a method on, or disposes, an object known only by its ObjectReference, with arguments as
 * ParameterCarrier values.
 */
using System.Collections.Generic;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.ObjectManagement.Interfaces
{
    internal interface IGenericInvocation
    {
        InvokeResult InvokeMethod(ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers);
        void InvokeDispose(ObjectReference target);
    }
}
