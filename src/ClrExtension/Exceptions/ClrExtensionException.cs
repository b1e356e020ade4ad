/*
 * Exception type of the CLR extension, with the usual message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Cynorix.ClrExtension.Exceptions
{
    [Serializable]
    public class ClrExtensionException : Exception
    {
        public ClrExtensionException(string message)
            : base(message)
        {
        }

        public ClrExtensionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, needed because the type is marked Serializable and so must be
        /// rebuildable after crossing a domain or process boundary.
        /// </summary>
        protected ClrExtensionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
