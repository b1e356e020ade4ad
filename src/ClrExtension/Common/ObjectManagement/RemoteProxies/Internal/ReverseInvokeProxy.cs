/*
 * Receives callbacks for a remote object proxy. Async results registered through
 * AddAsyncResultProxy are completed or given progress by their invocation id, and raised events
 * are passed on to the owner proxy. The owner is held through a WeakReference, so this object does
 * not keep it alive, and events arriving after it is collected are dropped.
 */
using System;
using System.Collections.Generic;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies.Internal
{
    internal class ReverseInvokeProxy : IReverseInvokeProxy
    {
        private readonly Dictionary<Guid, AsyncResultRemoteProxy> _asyncResultProxies;
        private readonly object _asyncResultProxiesLock;
        private readonly WeakReference _ownerRef;

        public ReverseInvokeProxy(RemoteProxyBase owner)
        {
            _asyncResultProxies = new Dictionary<Guid, AsyncResultRemoteProxy>();
            _asyncResultProxiesLock = new object();
            _ownerRef = new WeakReference(owner);
        }

        public void InvokeAsyncCallback(Guid asyncInvokeId, bool isCompleted)
        {
            AsyncResultRemoteProxy proxy;
            lock (_asyncResultProxiesLock)
            {
                // Completion removes the entry, so each id completes once, and an unknown id makes
                // the indexer throw KeyNotFoundException. SetCompleted runs outside the lock.
                proxy = _asyncResultProxies[asyncInvokeId];
                _asyncResultProxies.Remove(asyncInvokeId);
            }

            proxy.SetCompleted(isCompleted);
        }


        public void InvokeProgressCallback(Guid asyncInvokeId, ProgressInfo progressInfo)
        {
            AsyncResultRemoteProxy proxy;
            lock (_asyncResultProxiesLock)
            {
                // Unlike completion, progress for an unknown or already completed id is silently
                // ignored.
                if (!_asyncResultProxies.TryGetValue(asyncInvokeId, out proxy))
                {
                    return;
                }
            }

            proxy.ReportProgress(progressInfo);
        }

        void IReverseInvokeProxy.OnEventRaised(string eventName, object[] parameters)
        {
            RemoteProxyBase owner = _ownerRef.Target as RemoteProxyBase;
            if (owner != null)
            {
                owner.RaiseEvent(eventName, parameters);
            }
        }

        public void AddAsyncResultProxy(AsyncResultRemoteProxy asyncResultProxy)
        {
            lock (_asyncResultProxiesLock)
            {
                _asyncResultProxies.Add(asyncResultProxy.Id, asyncResultProxy);
            }
        }
    }
}
