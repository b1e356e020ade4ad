// Stand-in for the frame's client side of the surrogate channel (the frame is the host program that starts the
// surrogate): sends the frame's requests and serves the surrogate's calls back through the frame's own object table.
using System;
using System.Collections.Generic;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;
using Cynorix.ClrExtension.Common.Transporters;

namespace Frame
{
    internal class FrameClient : IGenericInvocation, IDisposable
    {
        private readonly ITransportClientChannel _channel;
        private readonly TransporterConnection _connection;

        public FrameClient(string serverId)
        {
            ITransportChannelProvider provider = new NamedPipeChannelProvider();
            provider.Initialize();
            _channel = provider.CreateClientChannel();
            _channel.Connect(serverId);
            ManagedObjectTable = new ManagedObjectTable(this);
            UiStatus = new UiStatusFacade(Guid.NewGuid());
            _connection = new TransporterConnection(_channel, HandleRequest);
            _connection.Start();
        }

        public ManagedObjectTable ManagedObjectTable { get; private set; }

        public UiStatusFacade UiStatus { get; private set; }

        public TResponse Execute<TRequest, TResponse>(TRequest request)
            where TRequest : TransporterRequest
            where TResponse : TransporterResponse
        {
            return _connection.ExecuteSynchroneousRequest<TRequest, TResponse>(request);
        }

        public DtmObject GetDtmObject(ObjectReference reference)
        {
            var dtmObject = new DtmObject(reference, ManagedObjectTable, this);
            ManagedObjectTable.AddRemoteObject(dtmObject);
            return dtmObject;
        }

        public InvokeResult InvokeMethod(ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers)
        {
            return Execute<InvokeMethodRequest, InvokeMethodResponse>(new InvokeMethodRequest(target, method, parameterCarriers)).InvokeResult;
        }

        public void InvokeDispose(ObjectReference target)
        {
            Execute<DisposeRequest, DisposeResponse>(new DisposeRequest { Target = target });
        }

        public void Dispose()
        {
            _channel.Disconnect();
            ManagedObjectTable.Dispose();
        }

        private TransporterResponse HandleRequest(TransporterRequest request)
        {
            var invokeMethodRequest = request as InvokeMethodRequest;
            if (invokeMethodRequest != null)
            {
                return new InvokeMethodResponse
                {
                    InvokeResult = ManagedObjectTable.LocalInvocation.InvokeMethod(invokeMethodRequest.Target, invokeMethodRequest.Method, invokeMethodRequest.ParameterCarriers)
                };
            }

            ManagedObjectTable.LocalInvocation.InvokeDispose(((DisposeRequest)request).Target);
            return new DisposeResponse();
        }
    }

    internal class DtmObject : RemoteProxyBase
    {
        public DtmObject(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        public event Action<string, object[]> EventRaised;

        public override void RaiseEvent(string eventName, object[] parameters)
        {
            var handler = EventRaised;
            if (handler != null)
            {
                handler(eventName, parameters);
            }
        }

        public T Invoke<T>(string methodName, params object[] parameters)
        {
            return InvokeSynchroneousMethod<T>(methodName, parameters);
        }

        public IAsyncResult BeginInvoke(string methodName, Delegate progress, AsyncCallback callback, object asyncState, params object[] parameters)
        {
            return InvokeAsynchroneousMethod(methodName, progress, callback, asyncState, parameters);
        }
    }
}
