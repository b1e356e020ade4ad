/*
 * Marshals delegates onto the thread that owns a hidden message-only window. Each Post or Send
 * call wraps the delegate in an invoker and stores it in a concurrent dictionary under a fresh
 * integer key. It then posts or sends a private window message carrying that key in wParam, and
 * WndProc looks the invoker up, runs it and removes it. Send waits because SendMessage returns
 * only after the message has been handled, so the invoker's exception or result is ready when it
 * is read. Init must be called before any Post or Send so that Handle exists.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal class Win32SynchronizationContext : NativeWindow, ISynchronizationContext
    {
        /// <summary>
        /// These are private message numbers just above WM_USER (1024); WndProc uses 1025 and 1026
        /// to pick the action or the function dictionary.
        /// </summary>
        private const uint UM_EXECUTEACTION = 1025;
        private const uint UM_EXECUTEFUNCTION = 1026;
        /// <summary>
        /// Using HWND_MESSAGE (-3) as the parent makes the window message-only, so it is never
        /// shown and only receives messages.
        /// </summary>
        private const int HwndMessage = -3;

        private readonly ConcurrentDictionary<IntPtr, ActionInvokerBase> _actions;
        private readonly ConcurrentDictionary<IntPtr, FunctionInvokerBase> _functions;

        /// <summary>
        /// This counter is shared by both dictionaries; Interlocked.Increment gives each call a
        /// unique key across threads, starting at 1.
        /// </summary>
        private int _lastKey = 0;


        public Win32SynchronizationContext()
        {
            _actions = new ConcurrentDictionary<IntPtr, ActionInvokerBase>();
            _functions = new ConcurrentDictionary<IntPtr, FunctionInvokerBase>();
        }

        public void Init()
        {
            CreateWindow();
        }

        public void Post(Action action)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            _actions.TryAdd(key, new ActionInvoker(action));
            // PostMessage returns without waiting, so an exception thrown by the action is stored
            // in the invoker and never reaches the caller.
            NativeMethods.PostMessage(Handle, UM_EXECUTEACTION, key, IntPtr.Zero);
        }

        public void Post<T1>(Action<T1> action, T1 parameter)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            _actions.TryAdd(key, new ActionInvoker<T1>(action, parameter));
            NativeMethods.PostMessage(Handle, UM_EXECUTEACTION, key, IntPtr.Zero);
        }

        public void Send(Action action)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            ActionInvoker invoker = new ActionInvoker(action);
            _actions.TryAdd(key, invoker);
            // SendMessage blocks until WndProc has run the action, or runs it directly when called
            // on the window's own thread, so the exception check after it sees the finished run.
            NativeMethods.SendMessage(Handle, UM_EXECUTEACTION, key, IntPtr.Zero);
            invoker.RethrowException();
        }

        public TReturnValue Send<TReturnValue>(Func<TReturnValue> function)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            FunctionInvoker<TReturnValue> invoker = new FunctionInvoker<TReturnValue>(function);
            _functions.TryAdd(key, invoker);
            NativeMethods.SendMessage(Handle, UM_EXECUTEFUNCTION, key, IntPtr.Zero);
            return invoker.GetReturnValue<TReturnValue>();
        }

        public TReturnValue Send<T1, TReturnValue>(Func<T1, TReturnValue> function, T1 parameter1)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            FunctionInvoker<TReturnValue, T1> invoker = new FunctionInvoker<TReturnValue, T1>(function, parameter1);
            _functions.TryAdd(key, invoker);
            NativeMethods.SendMessage(Handle, UM_EXECUTEFUNCTION, key, IntPtr.Zero);
            return invoker.GetReturnValue<TReturnValue>();
        }

        public TReturnValue Send<T1, T2, TReturnValue>(Func<T1, T2, TReturnValue> function, T1 parameter1, T2 parameter2)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            FunctionInvoker<TReturnValue, T1, T2> invoker = new FunctionInvoker<TReturnValue, T1, T2>(function, parameter1, parameter2);
            _functions.TryAdd(key, invoker);
            NativeMethods.SendMessage(Handle, UM_EXECUTEFUNCTION, key, IntPtr.Zero);
            return invoker.GetReturnValue<TReturnValue>();
        }

        public TReturnValue Send<T1, T2, T3, TReturnValue>(Func<T1, T2, T3, TReturnValue> function, T1 parameter1, T2 parameter2, T3 parameter3)
        {
            IntPtr key = new IntPtr(Interlocked.Increment(ref _lastKey));
            FunctionInvoker<TReturnValue, T1, T2, T3> invoker = new FunctionInvoker<TReturnValue, T1, T2, T3>(function, parameter1, parameter2, parameter3);
            _functions.TryAdd(key, invoker);
            NativeMethods.SendMessage(Handle, UM_EXECUTEFUNCTION, key, IntPtr.Zero);
            return invoker.GetReturnValue<TReturnValue>();
        }


        protected override void WndProc(ref Message m)
        {
            bool processed = false;

            if (m.Msg == UM_EXECUTEACTION)
            {
                // The invoker is removed only after it has run. The Send caller keeps its own
                // reference, so the stored result or exception outlives the removal.
                ActionInvokerBase invoker = _actions[m.WParam];
                invoker.ExecuteAction();
                _actions.TryRemove(m.WParam, out invoker);
                processed = true;
            }

            if (m.Msg == UM_EXECUTEFUNCTION)
            {
                FunctionInvokerBase invoker = _functions[m.WParam];
                invoker.ExecuteFunction();
                _functions.TryRemove(m.WParam, out invoker);
                processed = true;
            }

            if (!processed)
            {
                base.WndProc(ref m);
            }
        }


        private void CreateWindow()
        {
            CreateParams parameters = new CreateParams();
            parameters.Parent = new IntPtr(HwndMessage);

            CreateHandle(parameters);
        }
    }
}
