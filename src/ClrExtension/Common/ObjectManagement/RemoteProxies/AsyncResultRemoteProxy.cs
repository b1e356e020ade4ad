/*
 * Client-side IAsyncResult for an asynchronous call forwarded to the other side. Its Id is sent as
 * the reference of the progress and callback arguments, so completion and progress reports coming
 * back are matched to it. SetStarted and SetCompleted may arrive in either order, and the shared
 * lock settles which of them runs the callback.
 */
using System;
using System.Threading;
using Cynorix.ClrExtension.Common.Messages;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class AsyncResultRemoteProxy : IAsyncResult
    {
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(false);
        private readonly object _lock = new object();
        private readonly Delegate _progress;
        private readonly AsyncCallback _callback;
        private bool _started;

        public AsyncResultRemoteProxy(IReverseInvokeProxy reverseInvokeProxy, Delegate progress, AsyncCallback callback, object asyncState)
        {
            Id = Guid.NewGuid();
            ObjectReference = new ObjectReference(Id, typeof(IAsyncResult).AssemblyQualifiedName);
            ReverseInvokeProxy = reverseInvokeProxy;
            _progress = progress;
            _callback = callback;
            AsyncState = asyncState;
        }

        public Guid Id { get; private set; }

        public ObjectReference ObjectReference { get; private set; }

        public IReverseInvokeProxy ReverseInvokeProxy { get; private set; }

        public bool IsCompleted { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle; }
        }

        public object AsyncState { get; private set; }

        public bool CompletedSynchronously { get; private set; }

        /// <summary>
        /// The wait handle is set in every case; the callback runs here only if SetStarted already
        /// ran, otherwise SetStarted runs it and CompletedSynchronously reads true.
        /// </summary>
        public void SetCompleted(bool isCompleted)
        {
            bool started;
            lock (_lock)
            {
                IsCompleted = isCompleted;
                CompletedSynchronously = !_started;
                started = _started;
            }

            _waitHandle.Set();
            if (started && _callback != null)
            {
                _callback(this);
            }
        }

        public void ReportProgress(ProgressInfo progressInfo)
        {
            if (_progress != null)
            {
                // The progress delegate must accept two arguments: the ProgressInfo and the async
                // state.
                _progress.DynamicInvoke(progressInfo, AsyncState);
            }
        }

        // The caller's callback waits for the Begin call to return, so that an End call finds the remote IAsyncResult.
        internal void SetStarted()
        {
            bool completed;
            lock (_lock)
            {
                _started = true;
                completed = IsCompleted;
            }

            if (completed && _callback != null)
            {
                _callback(this);
            }
        }
    }
}
