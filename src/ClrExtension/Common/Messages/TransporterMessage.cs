/*
 * Base types of every transporter message. Each message gets a fresh Guid Id when it is
 * constructed. Responses also carry an optional Exception, and TransporterEnvelope wraps a single
 * message of either kind.
 */
using System;

namespace Cynorix.ClrExtension.Common.Messages
{
    [Serializable]
    internal abstract class TransporterMessage
    {
        protected TransporterMessage()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
    }

    [Serializable]
    internal abstract class TransporterRequest : TransporterMessage
    {
    }

    [Serializable]
    internal abstract class TransporterResponse : TransporterMessage
    {
        /// <summary>
        /// Set when the request failed; ExceptionResponse adds nothing beyond this property.
        /// </summary>
        public Exception Exception { get; set; }
    }

    [Serializable]
    internal class ExceptionResponse : TransporterResponse
    {
    }

    [Serializable]
    internal class TransporterEnvelope
    {
        public TransporterEnvelope(TransporterMessage message)
        {
            Message = message;
        }

        public TransporterMessage Message { get; private set; }
    }
}
