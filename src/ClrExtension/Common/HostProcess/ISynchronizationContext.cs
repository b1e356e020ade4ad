/*
 * Defines how callers hand work to another thread. Post queues a void delegate and returns at
 * once. Send blocks until the delegate has run there and returns its result; up to three arguments
 * can be bound.
 */
using System;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal interface ISynchronizationContext
    {
        void Post(Action action);
        void Post<T1>(Action<T1> action, T1 parameter);

        void Send(Action action);
        TReturnValue Send<TReturnValue>(Func<TReturnValue> function);
        TReturnValue Send<T1, TReturnValue>(Func<T1, TReturnValue> function, T1 parameter1);
        TReturnValue Send<T1, T2, TReturnValue>(Func<T1, T2, TReturnValue> function, T1 parameter1, T2 parameter2);
        TReturnValue Send<T1, T2, T3, TReturnValue>(Func<T1, T2, T3, TReturnValue> function, T1 parameter1, T2 parameter2, T3 parameter3);
    }
}
