/*
 * Turns local async-completion and progress notifications into remote calls. Each delegate it
 * hands out sends an InvokeMethod through the stored IGenericInvocation. The call targets an
 * ObjectReference built from the stored Guid and the assembly-qualified name of IAsyncResult.
 * Completion sends MethodType.AsyncCallback with no parameters. Progress sends
 * MethodType.AsyncProgressCallback with the progress info wrapped in one ParameterCarrier. When
 * the progress info type is known only at runtime, a closed generic helper is built by reflection
 * so the delegate has the typed ProgressCallback<T> signature.
 */
using System;
using Fdt;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
  using Cynorix.ClrExtension.Common.Messages;
  using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;

  internal class AsyncCallbackInterceptor
  {
    private readonly ManagedObjectTable _managedObjectTable;
    private readonly IGenericInvocation _remoteInvocation;
    /// <summary>
    /// Identifies the remote async result; every outgoing call from this class and its helper
    /// targets it.
    /// </summary>
    private readonly Guid _asyncResultReference;

    public AsyncCallbackInterceptor ( ManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation, Guid id )
    {
      _managedObjectTable = managedObjectTable;
      _remoteInvocation = remoteInvocation;
      _asyncResultReference = id;
    }

    /// <summary>
    /// The method group becomes an AsyncCallback bound to this instance, so it carries the stored
    /// Guid and invocation.
    /// </summary>
    public AsyncCallback GetAsyncCallback ( )
    {
      return AsyncCallback;
    }

    public Delegate GetProgressCallback ( )
    {
      return new ProgressCallback ( ProgressCallback );
    }

    /// <summary>
    /// For example, progressInfoType int builds ProgressCallbackImpl&lt;int&gt; and returns a
    /// ProgressCallback&lt;int&gt;. Each call creates a new helper instance, so delegates never
    /// share fields.
    /// </summary>
    public Delegate GetProgressCallback ( Type progressInfoType )
    {
      return ( ( ProgressCallbackImpl ) Activator.CreateInstance(
        typeof ( ProgressCallbackImpl<> ).MakeGenericType ( progressInfoType ) ) )
                                   .GetDelegate ( _asyncResultReference, _remoteInvocation );
    }

    private void ProgressCallback(ProgressInfo progressInfo, object asyncState)
    {
      var method = new MethodReference(MethodType.AsyncProgressCallback, null);
      var targetReference = new ObjectReference(_asyncResultReference, typeof(IAsyncResult).AssemblyQualifiedName);
      var parameterCarrier = ParameterCarrier.Create(progressInfo);

      // Only the progress info is sent, and the InvokeResult of the call is discarded.
      _remoteInvocation.InvokeMethod (targetReference, method, new[] {parameterCarrier});
    }

    private void AsyncCallback ( IAsyncResult asyncResult )
    {
      // A null result throws here, before any remote call is made.
      if ( asyncResult == null)
      {
        throw new ArgumentNullException("asyncResult");
      }

      var method = new MethodReference(MethodType.AsyncCallback, null);
      var targetReference = new ObjectReference(_asyncResultReference, typeof(IAsyncResult).AssemblyQualifiedName);

      // A null parameter array is passed because completion carries no arguments.
      _remoteInvocation.InvokeMethod(targetReference, method, null);
    }

    /// <summary>
    /// This non-generic base lets the instance created by reflection be cast and called without
    /// knowing the type argument.
    /// </summary>
    private abstract class ProgressCallbackImpl
    {
      public abstract Delegate GetDelegate ( Guid asyncInvokeId, IGenericInvocation remoteInvocation );
    }

    private class ProgressCallbackImpl< TProgressInfo > : ProgressCallbackImpl
    {
      private Guid _asyncInvokeId;
      private IGenericInvocation _remoteInvocation;

      /// <summary>
      /// The fields are set before the delegate is returned, so the delegate always sees them
      /// filled.
      /// </summary>
      public override Delegate GetDelegate ( Guid asyncInvokeId, IGenericInvocation remoteInvocation )
      {
        _asyncInvokeId = asyncInvokeId;
        _remoteInvocation = remoteInvocation;

        return new ProgressCallback<TProgressInfo> ( ProgressCallback );
      }

      private void ProgressCallback ( ProgressInfo<TProgressInfo> progressInfo, object asyncState )
      {
        var method = new MethodReference(MethodType.AsyncProgressCallback, null);
        var targetReference = new ObjectReference(_asyncInvokeId, typeof(IAsyncResult).AssemblyQualifiedName);
        var parameterCarrier = ParameterCarrier.Create(progressInfo);

        _remoteInvocation.InvokeMethod(targetReference, method, new[] { parameterCarrier });
      }
    }
  }
}
