/*
 * Turns envelopes into byte packages and back. Send serializes a TransporterEnvelope with
 * BinaryFormatter, numbers it and passes each package to the write callback given at construction.
 * ReceivePackage is called in a loop by the reading side; it collects package bodies per envelope
 * ID and hands each finished envelope to the receive callback on the calling thread. Sending and
 * receiving use separate fields, so one instance serves both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters.EnvelopeFormatters
{
    /// <summary>
    /// Frames serialized envelopes on a byte stream as packages of at most <see cref="PackageSize"/> bytes,
    /// each preceded by the envelope's ID and the package length. The first package shorter than
    /// <see cref="PackageSize"/> ends an envelope; packages of different envelopes may interleave.
    /// </summary>
    internal class EnvelopeFormatter
    {
        /// <summary>
        /// Both ends must use the same size, because a package of exactly this length is read as
        /// "more follows".
        /// </summary>
        public const int PackageSize = 64 * 1024;

        /// <summary>
        /// Both header values are written with BitConverter, so they are in the machine's byte
        /// order.
        /// </summary>
        private const int HeaderSize = 8;

        private readonly SendMessageHandler _sendMessage;
        private readonly SendPackageHandler _sendPackage;
        private readonly ReceivedEnvelopeHandler _envelopeReceived;
        private readonly Dictionary<int, MemoryStream> _incompleteEnvelopes = new Dictionary<int, MemoryStream>();
        private readonly byte[] _receiveBuffer = new byte[PackageSize];
        private int _lastEnvelopeId;

        public EnvelopeFormatter(SendMessageHandler sendMessage, ReceivedEnvelopeHandler envelopeReceived)
        {
            _sendMessage = sendMessage;
            _envelopeReceived = envelopeReceived;
            _sendPackage = SendPackage;
        }

        public void Send(TransporterEnvelope envelope)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, envelope);
            // GetBuffer avoids a copy but may be longer than the data, so the loop is bounded by
            // stream.Length.
            byte[] buffer = stream.GetBuffer();
            // Interlocked keeps IDs distinct when several threads send at once; after int.MaxValue
            // the counter wraps to negative values.
            int id = Interlocked.Increment(ref _lastEnvelopeId);
            int offset = 0;
            int count;
            // A do-while, so every envelope sends at least one package: 150000 bytes give packages
            // of 65536, 65536 and 18928 bytes, and exactly 131072 bytes give two full packages and
            // then an empty one, which the receiver needs to see the end.
            do
            {
                count = Math.Min(PackageSize, (int)stream.Length - offset);
                _sendPackage(id, buffer, offset, count);
                offset += count;
            }
            while (count == PackageSize);
        }

        /// <summary>
        /// Reads one package from the <paramref name="stream"/>.
        /// </summary>
        /// <returns>false if the stream has ended or the package length is out of range.</returns>
        public bool ReceivePackage(Stream stream)
        {
            if (!Read(stream, HeaderSize))
            {
                return false;
            }

            // ID and length are taken out now, because the body read below overwrites the same
            // buffer from offset 0.
            int id = BitConverter.ToInt32(_receiveBuffer, 0);
            int count = BitConverter.ToInt32(_receiveBuffer, 4);
            if (count < 0 || count > PackageSize || !Read(stream, count))
            {
                return false;
            }

            MemoryStream envelope;
            if (!_incompleteEnvelopes.TryGetValue(id, out envelope))
            {
                envelope = new MemoryStream();
                _incompleteEnvelopes.Add(id, envelope);
            }

            envelope.Write(_receiveBuffer, 0, count);
            // Only a short package, an empty one included, completes the envelope; the entry is
            // removed so the dictionary holds only unfinished envelopes, and the stream is rewound
            // for deserializing.
            if (count < PackageSize)
            {
                _incompleteEnvelopes.Remove(id);
                envelope.Position = 0;
                _envelopeReceived((TransporterEnvelope)new BinaryFormatter().Deserialize(envelope));
            }

            return true;
        }

        private void SendPackage(int id, byte[] buffer, int offset, int count)
        {
            var package = new byte[HeaderSize + count];
            BitConverter.GetBytes(id).CopyTo(package, 0);
            BitConverter.GetBytes(count).CopyTo(package, 4);
            Buffer.BlockCopy(buffer, offset, package, HeaderSize, count);
            _sendMessage(package, 0, package.Length);
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked; a return of 0 means the
        /// stream ended, also in the middle of a header or body.
        /// </summary>
        private bool Read(Stream stream, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(_receiveBuffer, offset, count - offset);
                if (read == 0)
                {
                    return false;
                }

                offset += read;
            }

            return true;
        }
    }
}
