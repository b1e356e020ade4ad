/*
 * StartServer builds a named pipe server channel for the given ID, passes its ClientDisconnected
 * event on as this class's own, and starts a TransporterConnection that sends incoming requests to
 * the subclass's HandleRequest. Subclasses call the client through ExecuteSynchroneousRequest,
 * which needs StartServer to have run first. StopServer and Dispose only shut the channel.
 */
using System;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Serves the requests of one client to <typeparamref name="TService"/> and calls the client back.
    /// </summary>
    internal abstract class TransporterServer<TService> : IDisposable
    {
        private ITransportServerChannel _channel;
        private TransporterConnection _connection;

        protected TransporterServer(TService localService)
        {
            LocalService = localService;
        }

        public event Action ClientDisconnected;

        protected TService LocalService { get; private set; }

        public void StartServer(string serverId)
        {
            ITransportChannelProvider provider = new NamedPipeChannelProvider();
            provider.Initialize();
            _channel = provider.CreateServerChannel();
            // Subscribed before Start, so the forwarding is in place before the reader thread can
            // end.
            _channel.ClientDisconnected += () =>
            {
                Action handler = ClientDisconnected;
                if (handler != null)
                {
                    handler();
                }
            };
            _channel.Start(serverId);
            _connection = new TransporterConnection(_channel, HandleRequest);
            _connection.Start();
        }

        public void StopServer()
        {
            // Does nothing before StartServer; calling it again disposes the same pipe again.
            if (_channel != null)
            {
                _channel.Shutdown();
            }
        }

        public void Dispose()
        {
            StopServer();
        }

        protected abstract TransporterResponse HandleRequest(TransporterRequest request);

        protected TResponse ExecuteSynchroneousRequest<TRequest, TResponse>(TRequest request)
            where TRequest : TransporterRequest
            where TResponse : TransporterResponse
        {
            return _connection.ExecuteSynchroneousRequest<TRequest, TResponse>(request);
        }
    }
}
