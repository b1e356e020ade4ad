/*
 * Receives calls coming back from the other side for a proxy: async completion, progress reports
 * and raised events, keyed by async call id.
 */
using System;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal interface IReverseInvokeProxy
    {
        void InvokeAsyncCallback(Guid asyncInvokeId, bool isCompleted);

        void InvokeProgressCallback(Guid asyncInvokeId, ProgressInfo progressInfo);

        void OnEventRaised(string eventName, object[] parameters);
    }
}
