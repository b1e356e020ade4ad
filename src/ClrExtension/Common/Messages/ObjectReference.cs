/*
 * Serializable reference to an object, holding a Guid identity and the assembly-qualified name of
 * the interface the object implements.
 */
using System;

namespace Cynorix.ClrExtension.Common.Messages
{
    [Serializable]
    internal class ObjectReference
    {
        /// <summary>
        /// Each call makes a new Guid, so two references created from the same interface type never
        /// share an Id.
        /// </summary>
        public ObjectReference(Type interfaceType)
            : this(Guid.NewGuid(), interfaceType.AssemblyQualifiedName)
        {
        }

        public ObjectReference(Guid id, string implementedInterface)
        {
            Id = id;
            ImplementedInterface = implementedInterface;
        }

        public Guid Id { get; private set; }

        public string ImplementedInterface { get; private set; }
    }
}
