// SKELETON: signatures only, to be written for real.
using System;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters
{
    internal abstract class TransporterServer<TService> : IDisposable
    {
        protected TransporterServer(TService localService)
        {
            LocalService = localService;
        }

        public event Action ClientDisconnected;

        protected TService LocalService { get; private set; }

        public void StartServer(string serverId)
        {
            throw new NotImplementedException();
        }

        public void StopServer()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        protected abstract TransporterResponse HandleRequest(TransporterRequest request);

        protected TResponse ExecuteSynchroneousRequest<TRequest, TResponse>(TRequest request)
            where TRequest : TransporterRequest
            where TResponse : TransporterResponse
        {
            throw new NotImplementedException();
        }
    }
}
