/*
 * Serializable description of the member an InvokeMethodRequest addresses: a MethodType kind plus
 * an optional name.
 */
using System;

namespace Cynorix.ClrExtension.Common.Messages
{
    internal enum MethodType
    {
        MethodCall,
        Event,
        EventRaisedMethodCall,
        AsyncCallback,
        AsyncProgressCallback,
        HostWindowReference
    }

    [Serializable]
    internal class MethodReference
    {
        /// <summary>
        /// Leaves Name null, for kinds that need no member name.
        /// </summary>
        public MethodReference(MethodType methodType)
            : this(methodType, null)
        {
        }

        public MethodReference(MethodType methodType, string name)
        {
            MethodType = methodType;
            Name = name;
        }

        public MethodType MethodType { get; private set; }

        public string Name { get; private set; }
    }
}
