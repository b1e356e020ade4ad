// Stand-in for a device vendor's DTM: the asynchronous result its calls complete on the thread pool.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Fdt;

namespace DeviceDtm
{
    public class AsyncResult : MarshalByRefObject, IAsyncResult
    {
        private readonly ManualResetEvent _completed = new ManualResetEvent(false);
        private object _result;
        private Exception _error;
        private bool _canceled;

        private AsyncResult(object asyncState)
        {
            AsyncState = asyncState;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _completed; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return _completed.WaitOne(0); }
        }

        public static IAsyncResult Start(Func<object> work, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            var asyncResult = new AsyncResult(asyncState);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    if (progress != null)
                    {
                        progress(new ProgressInfo(0), asyncState);
                    }
                    asyncResult._result = work();
                    if (asyncResult._canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    if (progress != null)
                    {
                        progress(new ProgressInfo(100), asyncState);
                    }
                }
                catch (Exception e)
                {
                    asyncResult._error = e;
                }
                asyncResult._completed.Set();
                if (callback != null)
                {
                    callback(asyncResult);
                }
            });
            return asyncResult;
        }

        public static void Cancel(IAsyncResult asyncResult)
        {
            ((AsyncResult)asyncResult)._canceled = true;
        }

        public static object End(IAsyncResult asyncResult)
        {
            var result = (AsyncResult)asyncResult;
            result._completed.WaitOne();
            if (result._error != null)
            {
                ExceptionDispatchInfo.Capture(result._error).Throw();
            }
            return result._result;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
