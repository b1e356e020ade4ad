/*
 * Carries transporter messages over a local named pipe whose name is built from a server ID, so a
 * server started with an ID and a client connecting with that ID meet on one pipe. Start or
 * Connect must run before StartListening and SendMessage, since both use the pipe. Outgoing
 * messages go through the EnvelopeFormatter to Write; the reader thread feeds the pipe to the same
 * formatter, which calls OnEnvelopeReceived to route requests and responses to the two callbacks.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.Transporters.EnvelopeFormatters;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Channel on a named pipe between one server and one client: a server channel after Start, a client
    /// channel after Connect. A background thread reads with blocking reads; when the connection is lost,
    /// it calls the response callback with null and raises <see cref="ClientDisconnected"/>.
    /// </summary>
    internal class NamedPipeChannel : ITransportServerChannel, ITransportClientChannel
    {
        /// <summary>
        /// Milliseconds Connect waits for the server; NamedPipeClientStream.Connect throws
        /// TimeoutException when they pass.
        /// </summary>
        private const int ConnectTimeout = 5000;

        /// <summary>
        /// Makes each package's header and body reach the pipe in one piece when several threads
        /// send; packages of different envelopes may still alternate.
        /// </summary>
        private readonly object _writeLock = new object();
        private readonly EnvelopeFormatter _formatter;
        private PipeStream _pipe;
        private Action<TransporterRequest> _requestCallback;
        private Action<TransporterResponse> _responseCallback;

        public NamedPipeChannel()
        {
            _formatter = new EnvelopeFormatter(Write, OnEnvelopeReceived);
        }

        public event Action ClientDisconnected;

        public string Start()
        {
            string serverId = Guid.NewGuid().ToString();
            Start(serverId);
            return serverId;
        }

        public void Start(string presetServerId)
        {
            _pipe = new NamedPipeServerStream(GetPipeName(presetServerId), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        public void Connect(string serverId)
        {
            var pipe = new NamedPipeClientStream(".", GetPipeName(serverId), PipeDirection.InOut, PipeOptions.Asynchronous);
            pipe.Connect(ConnectTimeout);
            // Assigned only after a successful connect, so a timeout leaves the channel without a
            // pipe.
            _pipe = pipe;
        }

        public void Shutdown()
        {
            Dispose();
        }

        public void Disconnect()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Null when neither Start nor Connect has run.
            if (_pipe != null)
            {
                _pipe.Dispose();
            }
        }

        public void SendMessage(TransporterMessage message)
        {
            _formatter.Send(new TransporterEnvelope(message));
        }

        public void StartListening(Action<TransporterRequest> requestCallback, Action<TransporterResponse> responseCallback)
        {
            _requestCallback = requestCallback;
            _responseCallback = responseCallback;
            new Thread(Listen) { Name = "Transport Channel Reader", IsBackground = true }.Start();
        }

        private static string GetPipeName(string serverId)
        {
            return "Cynorix.ClrExtension." + serverId;
        }

        private void Listen()
        {
            try
            {
                var server = _pipe as NamedPipeServerStream;
                if (server != null)
                {
                    // A server must wait for its client before reading; this blocks the reader
                    // thread, not the caller of StartListening.
                    server.WaitForConnection();
                }

                // Reads package after package until the stream ends or a length is out of range;
                // IOException and ObjectDisposedException, as when the pipe breaks or is disposed,
                // end the loop the same way.
                while (_formatter.ReceivePackage(_pipe))
                {
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            // Null tells the response side the connection is lost; it runs on every way out of the
            // loop above, and before ClientDisconnected.
            _responseCallback(null);
            // Copied to a local so the null check and the call use the same delegate.
            Action handler = ClientDisconnected;
            if (handler != null)
            {
                handler();
            }
        }

        private void Write(byte[] buffer, int offset, int count)
        {
            lock (_writeLock)
            {
                _pipe.Write(buffer, offset, count);
            }
        }

        private void OnEnvelopeReceived(TransporterEnvelope envelope)
        {
            // Every message that is not a request is cast to TransporterResponse.
            var request = envelope.Message as TransporterRequest;
            if (request != null)
            {
                _requestCallback(request);
            }
            else
            {
                _responseCallback((TransporterResponse)envelope.Message);
            }
        }
    }
}
