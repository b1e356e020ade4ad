using System;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters.EnvelopeFormatters
{
    /// <summary>
    /// Event notification delegate for envelope reception.
    /// </summary>
    /// <param name="envelope">Received envelope.</param>
    delegate void ReceivedEnvelopeHandler(TransporterEnvelope envelope);

    /// <summary>
    /// Event notification delegate for message send requests.
    /// </summary>
    /// <param name="buffer">Buffer that consists the message which shall be sent.</param>
    /// <param name="offset">Offset inside the buffer that has to be used to start reading.</param>
    /// <param name="count">Amount of bytes that the envelope consists.</param>
    delegate void SendMessageHandler(byte[] buffer, int offset, int count);

    /// <summary>
    /// Event notification delegate for package send requests.
    /// </summary>
    /// <param name="id">Corresponding ID for the envelope buffer.</param>
    /// <param name="buffer">Buffer that consists the envelope which shall be sent.</param>
    /// <param name="offset">Offset inside the buffer that has to be used to start reading.</param>
    /// <param name="count">Amount of bytes that the envelope consists.</param>
    delegate void SendPackageHandler(int id, byte[] buffer, int offset, int count);
}
