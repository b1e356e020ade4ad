/*
 * Wraps a void delegate, optionally with one bound argument, so it can run later on another
 * thread. ExecuteAction runs it once and stores any exception instead of letting it escape. The
 * caller then calls RethrowException to raise that exception on its own thread.
 */
using System;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal abstract class ActionInvokerBase 
    {
        protected Exception Exception { get; set; }

        public abstract void ExecuteAction();

        public void RethrowException()
        {
            if (Exception != null)
            {
                // Throwing the stored object with throw resets its stack trace to this point.
                throw Exception;
            }
        }
    }


    internal class ActionInvoker : ActionInvokerBase
    {
        private Action _action;

        public ActionInvoker(Action action)
        {
            _action = action;
        }

        public override void ExecuteAction()
        {
            try
            {
                _action.Invoke();
            }
            catch (Exception e)
            {
                Exception = e;
            }

            // Clearing the delegate releases whatever it captured once the single run is done.
            _action = null;
        }
    }


    internal class ActionInvoker<T1> : ActionInvokerBase
    {
        private readonly T1 _parameter1;
        private Action<T1> _action;

        public ActionInvoker(Action<T1> action, T1 parameter1)
        {
            _action = action;
            _parameter1 = parameter1;
        }

        public override void ExecuteAction()
        {
            try
            {
                _action.Invoke(_parameter1);
            }
            catch (Exception e)
            {
                Exception = e;
            }

            _action = null;
        }
    }
}
