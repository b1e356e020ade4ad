/*
 * ParameterCarrier moves an argument either by value or as an ObjectReference. Its factories set
 * exactly one of the two and leave the other null. InvokeResult likewise holds either a return
 * value or an exception, depending on which constructor built it.
 */
using System;

namespace Cynorix.ClrExtension.Common.Messages
{
    [Serializable]
    internal class ParameterCarrier
    {
        /// <summary>
        /// Private, so the two factories are the only way to build a carrier.
        /// </summary>
        private ParameterCarrier(object value, ObjectReference reference)
        {
            Value = value;
            Reference = reference;
        }

        public object Value { get; private set; }

        public ObjectReference Reference { get; private set; }

        public static ParameterCarrier Create(object value)
        {
            return new ParameterCarrier(value, null);
        }

        public static ParameterCarrier CreateReference(ObjectReference reference)
        {
            return new ParameterCarrier(null, reference);
        }
    }

    [Serializable]
    internal class InvokeResult
    {
        public InvokeResult(ParameterCarrier returnValue)
        {
            ReturnValue = returnValue;
        }

        /// <summary>
        /// Leaves ReturnValue null, so a failed invocation is one whose Exception is set.
        /// </summary>
        public InvokeResult(Exception exception)
        {
            Exception = exception;
        }

        public ParameterCarrier ReturnValue { get; private set; }

        public Exception Exception { get; private set; }
    }
}
