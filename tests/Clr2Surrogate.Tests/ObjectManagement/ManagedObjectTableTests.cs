/*
 * Tests ManagedObjectTable by putting two tables, one for the surrogate and one for the frame,
 * back to back in one process: each table's outgoing calls go through an Invocation that hands
 * them straight to the other table's LocalInvocation, in place of a transport. The tests then pass
 * a command function, a UI status facade and delegates between the tables and check progress and
 * completion callbacks, remote property reads and events, proxy reuse, and the rule that an object
 * is disposed only when its last reference is released. xUnit creates the fixture anew for each
 * test and calls Dispose after it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Xunit;

namespace Cynorix.ClrExtension.Tests.ObjectManagement
{
    public class ManagedObjectTableTests : IDisposable
    {
        /// <summary>
        /// Holds the objects that live on the surrogate side; its outgoing calls reach _frame.
        /// </summary>
        private readonly ManagedObjectTable _surrogate;
        /// <summary>
        /// Holds the objects that live on the frame side; its outgoing calls reach _surrogate.
        /// </summary>
        private readonly ManagedObjectTable _frame;

        /// <summary>
        /// Each table needs its outgoing invocation when it is constructed, but the table it must
        /// reach does not exist yet, so both Invocation objects start with no Target and are
        /// pointed at the other table once both exist.
        /// </summary>
        public ManagedObjectTableTests()
        {
            var toFrame = new Invocation();
            var toSurrogate = new Invocation();
            _surrogate = new ManagedObjectTable(toFrame);
            _frame = new ManagedObjectTable(toSurrogate);
            toFrame.Target = _frame.LocalInvocation;
            toSurrogate.Target = _surrogate.LocalInvocation;
        }

        /// <summary>
        /// The last test has already disposed _surrogate itself, so ManagedObjectTable must
        /// tolerate a second Dispose here.
        /// </summary>
        public void Dispose()
        {
            _surrogate.Dispose();
            _frame.Dispose();
        }

        [Fact]
        public void AsyncCallReportsProgressCompletesAndEndReturnsTheResult()
        {
            // The command function is registered in the surrogate table; the hand-written proxy
            // gets _frame as its own table and calls the surrogate's LocalInvocation directly.
            var proxy = new CommandFunctionProxy(_surrogate.AddLocalObject<ICommandFunction>(new CommandFunction()), _frame, _surrogate.LocalInvocation);
            var progress = new List<string>();
            var completed = new ManualResetEvent(false);
            IAsyncResult callbackResult = null;

            // Function id 7 starts the task on the thread pool, reports 50 percent with the state
            // "state", and succeeds; the callback stores what it receives and signals the wait
            // below.
            IAsyncResult asyncResult = proxy.BeginExecute(
                7, new FdtList<FunctionArgument>(), (info, state) => progress.Add(info.Percent + " " + state), it => { callbackResult = it; completed.Set(); }, "state");

            Assert.True(completed.WaitOne(5000));
            // The callback must receive the very IAsyncResult the proxy returned, not some other
            // object, so a caller can compare or end it.
            Assert.Same(asyncResult, callbackResult);
            Assert.True(asyncResult.IsCompleted);
            // The progress is reported inside the task before its result, so once the callback has
            // fired the single entry "50 state" is already recorded, percent and async state both
            // carried across.
            Assert.Equal(new[] { "50 state" }, progress);
            Assert.True(proxy.EndExecute(asyncResult).Succeeded);
            // The remote exception must come back with its type and its message "cannot cancel".
            Assert.Equal("cannot cancel", Assert.Throws<InvalidOperationException>(() => proxy.CancelExecute(asyncResult)).Message);

            FunctionResult result = null;
            // Function id 0 runs the task on this thread and its continuation runs inline, so the
            // callback, and with it EndExecute, runs before BeginExecute has returned; 0 is not 7,
            // so the result is a failure. The empty progress lambda is needed because
            // CommandFunction calls progress without a null check.
            asyncResult = proxy.BeginExecute(0, null, (info, state) => { }, it => result = proxy.EndExecute(it), null);
            Assert.True(asyncResult.CompletedSynchronously);
            Assert.False(result.Succeeded);
        }

        [Fact]
        public void UiStatusFacadeProxyReadsTheRemoteValuesAndRaisesTheRemoteEvents()
        {
            var tag = Guid.NewGuid();
            // The initializer sets DataSource and ServiceModeIsActive before anyone subscribes, so
            // their events reach no handler and are missing from the list below.
            var facade = new Frame.UiStatusFacade(tag) { DataSource = DataSource.Device, ServiceModeIsActive = true };
            ObjectReference reference = _frame.AddLocalObject<IUiStatusFacade>(facade);
            // The reference of the facade in the frame table is turned into a surrogate-side proxy
            // that is castable to IUiStatusFacade.
            var proxy = (IUiStatusFacade)_surrogate.GetOrAddRemoteObject(reference);
            var events = new List<string>();
            proxy.OnlineStateChanged += (dtmSystemTag, state, error) => events.Add(dtmSystemTag + " " + state + " " + (error != null));
            proxy.DataSourceChanged += dataSource => events.Add(dataSource.ToString());

            // The facade adds a CommunicationError only for Disturbed, so the handler records
            // "True" for the error.
            facade.OnlineState = OnlineState.Disturbed;
            facade.DataSource = DataSource.DataSet;

            // Asking again for the same reference must return the same proxy instance, not a new
            // one.
            Assert.Same(proxy, _surrogate.GetOrAddRemoteObject(reference));
            Assert.Equal(DataSource.DataSet, proxy.DataSource);
            Assert.True(proxy.ServiceModeIsActive);
            // Both events arrive once each, in the order they were raised, with the tag, the enum
            // name and the error flag, e.g. the Guid followed by " Disturbed True".
            Assert.Equal(new[] { tag + " Disturbed True", "DataSet" }, events);
        }

        [Fact]
        public void DelegatesTravelByReference()
        {
            var invokeIds = new List<Guid>();
            var invokeId = Guid.NewGuid();
            // invokeIds.Add becomes a CloseMeRequestHandler that stays in the frame table; the
            // surrogate gets a CloseMeRequestHandlerRemoteProxy for it, and invoking that proxy
            // runs the frame's list Add with invokeId.
            ObjectReference closeMe = _frame.WrapArgument<CloseMeRequestHandler>(invokeIds.Add).Reference;
            ((CloseMeRequestHandlerRemoteProxy)_surrogate.GetOrAddRemoteObject(closeMe)).Invoke(invokeId);

            var windows = new List<HostWindowReference>();
            var window = new HostWindowReference(invokeId);
            // This delegate is registered as a plain local object and is invoked by the method
            // type HostWindowReference rather than by a method name.
            ObjectReference closeWindow = _frame.AddLocalObject<Action<HostWindowReference>>(windows.Add);
            _frame.LocalInvocation.InvokeMethod(closeWindow, new MethodReference(MethodType.HostWindowReference), new[] { ParameterCarrier.Create(window) });

            Assert.Equal(new[] { invokeId }, invokeIds);
            // Each delegate must have run exactly once, the second with a value equal to window.
            Assert.Equal(new[] { window }, windows);
        }

        [Fact]
        public void LastDisposeReleasesTheObjectAndControlsAreNotDisposed()
        {
            var dtm = new Dtm();
            var control = new MessagingControl();
            ObjectReference reference = _surrogate.AddLocalObject<IDtm>(dtm);
            // Adding the same object again gives the same id, and, as the next steps show, counts
            // as one more reference to it.
            Assert.Equal(reference.Id, _surrogate.AddLocalObject<IDtm>(dtm).Id);
            _surrogate.AddLocalObject<IDtmUiMessaging>(control);

            // Two adds need two disposes: after the first the DTM is still alive; only the second
            // disposes it and removes it, so GetObject then gives null.
            _surrogate.LocalInvocation.InvokeDispose(reference);
            Assert.False(dtm.Disposed);
            _surrogate.LocalInvocation.InvokeDispose(reference);
            Assert.True(dtm.Disposed);
            Assert.Null(_surrogate.GetObject<IDtm>(reference));
            // Disposing the table empties it but leaves the Windows Forms control undisposed.
            _surrogate.Dispose();
            Assert.Empty(_surrogate.GetAllObjects());
            Assert.False(control.IsDisposed);
        }

        /// <summary>
        /// Forwards each outgoing call to Target unchanged, in place of a transport; Target is null
        /// until the fixture constructor sets it.
        /// </summary>
        private class Invocation : IGenericInvocation
        {
            public IGenericInvocation Target { get; set; }

            public InvokeResult InvokeMethod(ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers)
            {
                return Target.InvokeMethod(target, method, parameterCarriers);
            }

            public void InvokeDispose(ObjectReference target)
            {
                Target.InvokeDispose(target);
            }
        }

        private class CommandFunction : ICommandFunction
        {
            public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
            {
                // The task is created unstarted so that the continuation below is in place before
                // it runs.
                var task = new Task<FunctionResult>(() =>
                {
                    // Progress is called without a null check, so every caller in these tests
                    // passes a progress delegate.
                    progress(new ProgressInfo(50), asyncState);
                    // Only function id 7 succeeds; every other id returns a failed result.
                    return new FunctionResult(functionId == 7);
                });
                // The continuation runs on the thread that finished the task, so for id 0 the
                // callback runs before BeginExecute returns.
                task.ContinueWith(it => callback(it), TaskContinuationOptions.ExecuteSynchronously);
                // Id 0 runs the task on the calling thread; any other id starts it on the thread
                // pool.
                if (functionId == 0)
                {
                    task.RunSynchronously();
                }
                else
                {
                    task.Start();
                }

                return task;
            }

            public void CancelExecute(IAsyncResult asyncResult)
            {
                throw new InvalidOperationException("cannot cancel");
            }

            public FunctionResult EndExecute(IAsyncResult asyncResult)
            {
                // Result waits for the task to finish. The cast only holds for the task this
                // BeginExecute returned, so whatever EndExecute on the proxy forwards has to
                // resolve back to that task.
                return ((Task<FunctionResult>)asyncResult).Result;
            }
        }

        /// <summary>
        /// The method names are sent as strings and must match the ICommandFunction members on the
        /// remote object.
        /// </summary>
        private class CommandFunctionProxy : RemoteProxyBase, ICommandFunction
        {
            public CommandFunctionProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
                : base(objectReference, managedObjectTable, remoteInvocation)
            {
            }

            public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
            {
                // Only functionId and parameters go into the argument list; progress, callback and
                // state are handed to the base class separately.
                return InvokeAsynchroneousMethod("BeginExecute", progress, callback, asyncState, functionId, parameters);
            }

            public void CancelExecute(IAsyncResult asyncResult)
            {
                InvokeSynchroneousMethodVoid("CancelExecute", asyncResult);
            }

            public FunctionResult EndExecute(IAsyncResult asyncResult)
            {
                return InvokeSynchroneousMethod<FunctionResult>("EndExecute", asyncResult);
            }
        }

        /// <summary>
        /// Records whether the table disposed it, for the reference counting test.
        /// </summary>
        private class Dtm : IDtm, IDisposable
        {
            public bool Disposed { get; private set; }

            public void Dispose()
            {
                Disposed = true;
            }
        }

        /// <summary>
        /// A Windows Forms control registered as IDtmUiMessaging, used to show that disposing the
        /// table leaves controls undisposed.
        /// </summary>
        private class MessagingControl : Control, IDtmUiMessaging
        {
        }
    }
}
