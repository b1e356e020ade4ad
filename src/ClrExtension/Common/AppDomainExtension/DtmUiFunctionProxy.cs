/*
 * Stands in for a DTM UI function that lives in another AppDomain. Every member is forwarded to
 * the remote object, and the remote's non-modal events are raised again as this object's own
 * events. The caller's close, progress and completion delegates are replaced with callbacks owned
 * by this proxy or by a per-call forwarder. Create picks a subclass whose only job is to declare
 * the interface that matches the remote object. As a result, type tests on the proxy mostly give
 * the same answer as tests on the remote. InitializeLifetimeService returns null in both classes,
 * so neither the proxy nor any forwarder expires under a remoting lease.
 */
using System;
using System.Runtime.Remoting;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace Cynorix.ClrExtension.Common.AppDomainExtension
{
    internal class DtmUiFunctionProxy : MarshalByRefObject, IDtmUiFunction
    {
        /// <summary>
        /// The UI function returned by DtmUiLoader.Load; every forwarding member reads it.
        /// </summary>
        private readonly IDtmUiFunction _remote;
        /// <summary>
        /// Caller's close handler, saved by BeginInit and called by RequestClose.
        /// </summary>
        private CloseMeRequestHandler _closeMeRequest;

        /// <summary>
        /// The events are subscribed only when the remote is non-modal, so only those proxies raise
        /// DataSourceChanged, ParametersSummaryStateChanged and ServiceModeActiveChanged.
        /// </summary>
        private DtmUiFunctionProxy(IDtmUiFunction remote, DtmUiLoader loader)
        {
            _remote = remote;
            Loader = loader;

            var nonModal = remote as IDtmUiFunctionNonModal;
            if (nonModal != null)
            {
                nonModal.DataSourceChanged += RaiseDataSourceChanged;
                nonModal.ParametersSummaryStateChanged += RaiseParametersSummaryStateChanged;
                nonModal.ServiceModeActiveChanged += RaiseServiceModeActiveChanged;
            }
        }

        public event DataSourceChangedHandler DataSourceChanged;

        public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        public event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        public DtmUiLoader Loader { get; private set; }

        public string DtmSystemGuiLabel
        {
            get { return _remote.DtmSystemGuiLabel; }
            set { _remote.DtmSystemGuiLabel = value; }
        }

        public TraceEventType TraceLevel
        {
            get { return _remote.TraceLevel; }
            set { _remote.TraceLevel = value; }
        }

        /// <summary>
        /// Like every NonModal-based member, this throws InvalidCastException when the remote is
        /// not non-modal.
        /// </summary>
        public UiOperationMode OperationMode
        {
            get { return NonModal.OperationMode; }
        }

        public ParametersSummaryState CurrentParameterSummaryState
        {
            get { return NonModal.CurrentParameterSummaryState; }
        }

        public DataSource CurrentDataSource
        {
            get { return NonModal.CurrentDataSource; }
        }

        public IStandardActions StandardActions
        {
            get { return NonModal.StandardActions; }
        }

        public IApplicationSpecificActions CustomActions
        {
            get { return NonModal.CustomActions; }
        }

        private IDtmUiFunctionNonModal NonModal
        {
            get { return (IDtmUiFunctionNonModal)_remote; }
        }

        /// <summary>
        /// Cast used by the execute members; it throws InvalidCastException when the remote is not
        /// an ICommandFunction.
        /// </summary>
        private ICommandFunction Command
        {
            get { return (ICommandFunction)_remote; }
        }

        /// <summary>
        /// The tests run in a fixed order and the first match wins. An object matching several
        /// interfaces gets the earliest subclass in the list. A remote matching none gets the base
        /// class, which declares only IDtmUiFunction.
        /// </summary>
        public static DtmUiFunctionProxy Create(IDtmUiFunction remote, DtmUiLoader loader)
        {
            if (remote is IDtmUiFunctionDualMode)
            {
                return new DualModeProxy(remote, loader);
            }
            if (remote is IDtmUiFunctionNonModal)
            {
                return new NonModalProxy(remote, loader);
            }
            if (remote is IDtmUiFunctionModal)
            {
                return new ModalProxy(remote, loader);
            }
            if (remote is ICommandFunction)
            {
                return new CommandProxy(remote, loader);
            }
            if (remote is IDtmUiControlFunction)
            {
                return new ControlProxy(remote, loader);
            }
            return new DtmUiFunctionProxy(remote, loader);
        }

        /// <summary>
        /// The remote is given this proxy's RequestClose only when the caller supplied a close
        /// handler, and null otherwise; progress and completion go through a new forwarder.
        /// </summary>
        public IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            _closeMeRequest = closeMeRequestCallback;
            var forwarder = new AsyncCallForwarder(progress, callback);
            return _remote.BeginInit(dtmRootPath, functionId, initData, dtmTypeInfo, dtmUiMessaging, userInfo, frame, closeMeRequestCallback != null ? RequestClose : (CloseMeRequestHandler)null, invokeId, showIdentificationArea, forwarder.ProgressCallback, forwarder.Completed, asyncState);
        }

        public void EndInit(IAsyncResult asyncResult)
        {
            _remote.EndInit(asyncResult);
        }

        /// <summary>
        /// Each call gets its own forwarder, which disconnects itself when the remote reports
        /// completion.
        /// </summary>
        public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            var forwarder = new AsyncCallForwarder(progress, callback);
            return _remote.BeginClose(forwarder.ProgressCallback, forwarder.Completed, asyncState);
        }

        public FunctionResult EndClose(IAsyncResult asyncResult)
        {
            return _remote.EndClose(asyncResult);
        }

        /// <summary>
        /// Throws InvalidCastException when the remote does not implement IDtmUiControlFunction.
        /// </summary>
        public object CreateControl()
        {
            return ((IDtmUiControlFunction)_remote).CreateControl();
        }

        public void ControlLoaded()
        {
            ((IDtmUiControlFunction)_remote).ControlLoaded();
        }

        /// <summary>
        /// Same forwarding pattern as BeginInit, applied to the command interface of the remote.
        /// </summary>
        public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            var forwarder = new AsyncCallForwarder(progress, callback);
            return Command.BeginExecute(functionId, parameters, forwarder.ProgressCallback, forwarder.Completed, asyncState);
        }

        public void CancelExecute(IAsyncResult asyncResult)
        {
            Command.CancelExecute(asyncResult);
        }

        public FunctionResult EndExecute(IAsyncResult asyncResult)
        {
            return Command.EndExecute(asyncResult);
        }

        /// <summary>
        /// Reached only through the delegate handed out by BeginInit, which exists only when a
        /// handler was saved.
        /// </summary>
        public void RequestClose(Guid invokeId)
        {
            _closeMeRequest(invokeId);
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot turn the call into a null dereference.
        /// </summary>
        public void RaiseDataSourceChanged(DataSource newDataSource)
        {
            DataSourceChangedHandler handler = DataSourceChanged;
            if (handler != null)
            {
                handler(newDataSource);
            }
        }

        public void RaiseParametersSummaryStateChanged(ParametersSummaryState newSummaryState)
        {
            ParametersSummaryStateChangedHandler handler = ParametersSummaryStateChanged;
            if (handler != null)
            {
                handler(newSummaryState);
            }
        }

        public void RaiseServiceModeActiveChanged(bool serviceModeIsActive, string descriptor)
        {
            ServiceModeActiveChangedHandler handler = ServiceModeActiveChanged;
            if (handler != null)
            {
                handler(serviceModeIsActive, descriptor);
            }
        }

        /// <summary>
        /// A null lease keeps the proxy alive for as long as references to it exist, whatever the
        /// default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The subclasses add no code; their declared interfaces are met by the base class's public
        /// members, so for example DualModeProxy answers true to an IDtmUiFunctionDualMode test.
        /// </summary>
        private class DualModeProxy : DtmUiFunctionProxy, IDtmUiFunctionDualMode
        {
            public DualModeProxy(IDtmUiFunction remote, DtmUiLoader loader) : base(remote, loader)
            {
            }
        }

        private class NonModalProxy : DtmUiFunctionProxy, IDtmUiFunctionNonModal
        {
            public NonModalProxy(IDtmUiFunction remote, DtmUiLoader loader) : base(remote, loader)
            {
            }
        }

        private class ModalProxy : DtmUiFunctionProxy, IDtmUiFunctionModal
        {
            public ModalProxy(IDtmUiFunction remote, DtmUiLoader loader) : base(remote, loader)
            {
            }
        }

        private class CommandProxy : DtmUiFunctionProxy, IDtmUiCommandFunction
        {
            public CommandProxy(IDtmUiFunction remote, DtmUiLoader loader) : base(remote, loader)
            {
            }
        }

        private class ControlProxy : DtmUiFunctionProxy, IDtmUiControlFunction
        {
            public ControlProxy(IDtmUiFunction remote, DtmUiLoader loader) : base(remote, loader)
            {
            }
        }

        /// <summary>
        /// Receives progress and completion calls from the remote for a single asynchronous
        /// operation and passes them on to the caller's delegates.
        /// </summary>
        private class AsyncCallForwarder : MarshalByRefObject
        {
            private readonly ProgressCallback _progress;
            private readonly AsyncCallback _callback;

            public AsyncCallForwarder(ProgressCallback progress, AsyncCallback callback)
            {
                _progress = progress;
                _callback = callback;
            }

            public ProgressCallback ProgressCallback
            {
                // Returns null when the caller gave no progress callback, so the remote is told
                // there is none instead of getting a forwarder.
                get { return _progress != null ? Progress : (ProgressCallback)null; }
            }

            public void Progress(ProgressInfo progressInfo, object asyncState)
            {
                _progress(progressInfo, asyncState);
            }

            public void Completed(IAsyncResult asyncResult)
            {
                // Disconnecting first means the forwarder stops serving remote calls once the
                // operation has completed; the caller's callback, if any, runs afterwards.
                RemotingServices.Disconnect(this);
                if (_callback != null)
                {
                    _callback(asyncResult);
                }
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
