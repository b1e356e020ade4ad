/*
 * Serializable handle that names a host window by the Guid under which the manager registered it.
 */
using System;

namespace Cynorix.ClrExtension.Common
{
    [Serializable]
    internal class HostWindowReference
    {
        public HostWindowReference(Guid reference)
        {
            Reference = reference;
        }

        public Guid Reference { get; private set; }
    }
}
