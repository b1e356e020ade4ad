/*
 * Captures a function call with zero to three bound arguments so it can run on one thread and its
 * result can be read on another. ExecuteFunction runs the delegate once and keeps either the
 * return value or the thrown exception. The caller then reads the outcome through the generic
 * GetReturnValue<T>, which rethrows a stored exception or returns the value cast to T. The base
 * class hides the concrete argument types, so a dispatcher can hold every invoker as
 * FunctionInvokerBase.
 */
using System;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal abstract class FunctionInvokerBase 
    {
        protected Exception Exception { get; set; }

        public abstract void ExecuteFunction();

        protected abstract object GetReturnValue();

        /// <summary>
        /// Gets the boxed result from the subclass, which throws first if the call failed. A null
        /// box becomes default(T); any other value is cast, so T must match the stored type. A
        /// FunctionInvoker&lt;int&gt; read as int unboxes fine, while reading it as long throws
        /// InvalidCastException.
        /// </summary>
        public T GetReturnValue<T>()
        {
            object returnValueObject = GetReturnValue();
            if (returnValueObject == null)
            {
                return default(T);
            }

            return (T) returnValueObject;
        }
    }


    internal class FunctionInvoker<TReturnValue> : FunctionInvokerBase
    {
        private Func<TReturnValue> _func;
        private TReturnValue _returnValue;

        public FunctionInvoker(Func<TReturnValue> func)
        {
            _func = func;
        }

        public override void ExecuteFunction()
        {
            try
            {
                // The exception is kept rather than propagated because the caller waiting for this
                // result is on a different thread. If the call throws, _returnValue keeps its
                // default.
                _returnValue = _func();
            }
            catch (Exception e)
            {
                Exception = e;
            }

            // Dropping the delegate releases its captured state once the single run is done.
            _func = null;
        }

        protected override object GetReturnValue()
        {
            // A failed call surfaces here, on the reading thread, instead of returning a default
            // value.
            if (Exception != null)
            {
                throw Exception;
            }

            return _returnValue;
        }
    }


    internal class FunctionInvoker<TReturnValue, T1> : FunctionInvokerBase
    {
        private readonly T1 _parameter;
        private Func<T1, TReturnValue> _func;
        private TReturnValue _returnValue;

        public FunctionInvoker(Func<T1, TReturnValue> func, T1 parameter)
        {
            _func = func;
            _parameter = parameter;
        }

        public override void ExecuteFunction()
        {
            try
            {
                _returnValue = _func(_parameter);
            }
            catch (Exception e)
            {
                Exception = e;
            }

            _func = null;
        }

        protected override object GetReturnValue()
        {
            if (Exception != null)
            {
                throw Exception;
            }

            return _returnValue;
        }
    }


    internal class FunctionInvoker<TReturnValue, T1, T2> : FunctionInvokerBase
    {
        private readonly T1 _parameter1;
        private readonly T2 _parameter2;
        private Func<T1, T2, TReturnValue> _func;
        private TReturnValue _returnValue;

        public FunctionInvoker(Func<T1, T2, TReturnValue> func, T1 parameter1, T2 parameter2)
        {
            _func = func;
            _parameter1 = parameter1;
            _parameter2 = parameter2;
        }

        public override void ExecuteFunction()
        {
            try
            {
                _returnValue = _func(_parameter1, _parameter2);
            }
            catch (Exception e)
            {
                Exception = e;
            }

            _func = null;
        }

        protected override object GetReturnValue()
        {
            if (Exception != null)
            {
                throw Exception;
            }

            return _returnValue;
        }
    }

    internal class FunctionInvoker<TReturnValue, T1, T2, T3> : FunctionInvokerBase
    {
        private readonly T1 _parameter1;
        private readonly T2 _parameter2;
        private readonly T3 _parameter3;
        private Func<T1, T2, T3, TReturnValue> _func;
        private TReturnValue _returnValue;

        public FunctionInvoker(Func<T1, T2, T3, TReturnValue> func, T1 parameter1, T2 parameter2, T3 parameter3)
        {
            _func = func;
            _parameter1 = parameter1;
            _parameter2 = parameter2;
            _parameter3 = parameter3;
        }

        public override void ExecuteFunction()
        {
            try
            {
                _returnValue = _func(_parameter1, _parameter2, _parameter3);
            }
            catch (Exception e)
            {
                Exception = e;
            }

            _func = null;
        }

        protected override object GetReturnValue()
        {
            if (Exception != null)
            {
                throw Exception;
            }

            return _returnValue;
        }
    }
}
