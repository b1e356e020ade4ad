// SKELETON: signatures only, to be written for real.
using System;
using System.Threading;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class AsyncResultRemoteProxy : IAsyncResult
    {
        public Guid Id { get; private set; }

        public bool IsCompleted { get; private set; }

        public WaitHandle AsyncWaitHandle { get; private set; }

        public object AsyncState { get; private set; }

        public bool CompletedSynchronously { get; private set; }

        public void SetCompleted(bool isCompleted)
        {
            throw new NotImplementedException();
        }

        public void ReportProgress(ProgressInfo progressInfo)
        {
            throw new NotImplementedException();
        }
    }
}
