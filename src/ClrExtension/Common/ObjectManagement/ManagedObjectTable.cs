/*
 * Keeps one side's table of objects shared with the other side, keyed by the Guid in each
 * ObjectReference. Outgoing arguments go through WrapArgument, which registers local objects and
 * delegates and hands back references, while incoming references are resolved by
 * GetOrAddRemoteObject into proxies chosen from the interface-to-proxy map. LocalInvocationHandler
 * serves requests from the other side: it unwraps carriers, dispatches on the method type and
 * wraps the result. All maps share one lock, and Release is always called after that lock is let
 * go.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
  internal class ManagedObjectTable : IManagedObjectTable, IDisposable
  {
    /// <summary>
    /// Maps the interface named in an incoming reference to the proxy class built for it; a
    /// reference naming any other type makes GetOrAddRemoteObject throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<Type, Type> RemoteProxyTypes = new Dictionary<Type, Type>
    {
      { typeof ( IUiStatusFacade ), typeof ( UiStatusFacadeRemoteProxy ) },
      { typeof ( IFrame ), typeof ( FrameRemoteProxy ) },
      { typeof ( IDtmUiMessaging ), typeof ( DtmUiMessagingRemoteProxy ) },
      { typeof ( CloseMeRequestHandler ), typeof ( CloseMeRequestHandlerRemoteProxy ) },
      { typeof ( IReverseInvokeProxy ), typeof ( ReverseInvokeProxyRemoteProxy ) }
    };

    private readonly IGenericInvocation _remoteInvocation;
    private readonly Dictionary<Guid, ManagedObject> _objects = new Dictionary<Guid, ManagedObject> ( );
    /// <summary>
    /// Async calls started from this side, keyed by the id that their callback and progress
    /// references also carry.
    /// </summary>
    private readonly Dictionary<Guid, AsyncResultRemoteProxy> _asyncCalls = new Dictionary<Guid, AsyncResultRemoteProxy> ( );
    /// <summary>
    /// A list rather than a set: each KeepAlive adds one entry and each AllowCollection removes
    /// one, so an object kept alive twice needs two removals before it can be collected.
    /// </summary>
    private readonly List<object> _keptAlive = new List<object> ( );
    private readonly object _lock = new object ( );

    public ManagedObjectTable ( IGenericInvocation remoteInvocation )
    {
      _remoteInvocation = remoteInvocation;
      LocalInvocation = new LocalInvocationHandler ( this );
    }

    public IGenericInvocation LocalInvocation { get; private set; }

    public ObjectReference AddLocalObject<TInterface> ( TInterface localObject )
    {
      return AddLocalObject ( localObject, typeof ( TInterface ) );
    }

    public TInterface GetObject<TInterface> ( ObjectReference objectReference )
    {
      // An unknown id yields default(TInterface) instead of throwing.
      ManagedObject managedObject = Find ( objectReference.Id );
      return managedObject == null ? default ( TInterface ) : ( TInterface ) managedObject.GetObject ( );
    }

    public void RemoveObject ( ObjectReference reference )
    {
      ManagedObject managedObject;
      lock ( _lock )
      {
        // The indexer throws KeyNotFoundException for an id not in the table; the entry is removed
        // under the lock and released after it.
        managedObject = _objects[reference.Id];
        _objects.Remove ( reference.Id );
      }

      WeakReference target;
      managedObject.Release ( out target );
    }

    public object GetOrAddRemoteObject ( ObjectReference reference )
    {
      // Lookup and insert happen under one lock so two threads resolving the same reference get
      // the same proxy; the lock is re-entrant, so Find and AddRemoteObject can take it again.
      lock ( _lock )
      {
        ManagedObject managedObject = Find ( reference.Id );
        if ( managedObject != null )
        {
          return managedObject.GetObject ( );
        }

        Type proxyType = RemoteProxyTypes[TypeParser.GetType ( reference.ImplementedInterface )];
        // Each mapped proxy class needs a constructor taking (ObjectReference,
        // IManagedObjectTable, IGenericInvocation).
        var proxy = ( RemoteProxyBase ) Activator.CreateInstance ( proxyType, reference, this, _remoteInvocation );
        AddRemoteObject ( proxy );
        return proxy;
      }
    }

    public void AddRemoteObject ( RemoteProxyBase proxy )
    {
      lock ( _lock )
      {
        // Dictionary.Add throws if the id is already present.
        _objects.Add ( proxy.ObjectReference.Id, new ManagedRemoteObject ( proxy ) );
      }
    }

    public ParameterCarrier WrapArgument<TArgumentType> ( TArgumentType argument )
    {
      return WrapArgument ( argument, typeof ( TArgumentType ) );
    }

    public ReadOnlyCollection<ManagedObject> GetAllObjects ( )
    {
      lock ( _lock )
      {
        // A copy is taken under the lock so callers can enumerate it while the table changes.
        return _objects.Values.ToList ( ).AsReadOnly ( );
      }
    }

    public void KeepAlive ( object o )
    {
      lock ( _lock )
      {
        _keptAlive.Add ( o );
      }
    }

    public void AllowCollection ( object o )
    {
      lock ( _lock )
      {
        _keptAlive.Remove ( o );
      }
    }

    public void AddAsyncCall ( AsyncResultRemoteProxy asyncResult )
    {
      lock ( _lock )
      {
        _asyncCalls.Add ( asyncResult.Id, asyncResult );
      }
    }

    public void Dispose ( )
    {
      List<ManagedObject> managedObjects;
      lock ( _lock )
      {
        // Snapshot and clear under the lock, then release each object outside it so release code
        // never runs while the table is locked.
        managedObjects = _objects.Values.ToList ( );
        _objects.Clear ( );
        _asyncCalls.Clear ( );
        _keptAlive.Clear ( );
      }

      foreach ( ManagedObject managedObject in managedObjects )
      {
        WeakReference target;
        managedObject.Release ( out target );
      }
    }

    private ObjectReference AddLocalObject ( object localObject, Type interfaceType )
    {
      lock ( _lock )
      {
        // The same instance, compared by reference, under the same interface gets its count raised
        // and keeps its reference; under another interface it gets a separate entry.
        ManagedLocalObject managedObject = _objects.Values.OfType<ManagedLocalObject> ( ).FirstOrDefault (
          it => it.LocalObject == localObject && it.Reference.ImplementedInterface == interfaceType.AssemblyQualifiedName );
        if ( managedObject != null )
        {
          managedObject.IncreaseReferenceCount ( );
          return managedObject.Reference;
        }

        managedObject = new ManagedLocalObject ( localObject, interfaceType );
        _objects.Add ( managedObject.Reference.Id, managedObject );
        // The new entry is given the remote invocation through ConnectEvents only after it is in
        // the table.
        managedObject.ConnectEvents ( _remoteInvocation );
        return managedObject.Reference;
      }
    }

    /// <summary>
    /// Order matters: proxies and async results go back as references to ids the other side owns;
    /// delegates are registered under their runtime type; a non-null argument whose declared type
    /// is an interface is registered under that interface; everything else, null included, travels
    /// by value. For example WrapArgument&lt;IFrame&gt;(localFrame) yields a reference and
    /// WrapArgument&lt;int&gt;(5) a value carrier.
    /// </summary>
    private ParameterCarrier WrapArgument ( object argument, Type type )
    {
      var proxy = argument as RemoteProxyBase;
      if ( proxy != null )
      {
        return ParameterCarrier.CreateReference ( proxy.ObjectReference );
      }

      var asyncResult = argument as AsyncResultRemoteProxy;
      if ( asyncResult != null )
      {
        return ParameterCarrier.CreateReference ( asyncResult.ObjectReference );
      }

      if ( argument is Delegate )
      {
        return ParameterCarrier.CreateReference ( AddLocalObject ( argument, argument.GetType ( ) ) );
      }

      return argument != null && type.IsInterface ? ParameterCarrier.CreateReference ( AddLocalObject ( argument, type ) ) : ParameterCarrier.Create ( argument );
    }

    private ManagedObject Find ( Guid id )
    {
      lock ( _lock )
      {
        ManagedObject managedObject;
        _objects.TryGetValue ( id, out managedObject );
        return managedObject;
      }
    }

    private AsyncResultRemoteProxy FindAsyncCall ( Guid id, bool remove )
    {
      lock ( _lock )
      {
        // An unknown id throws KeyNotFoundException; remove is true only for the completion
        // callback, since progress reports can still follow.
        AsyncResultRemoteProxy asyncCall = _asyncCalls[id];
        if ( remove )
        {
          _asyncCalls.Remove ( id );
        }

        return asyncCall;
      }
    }

    private class LocalInvocationHandler : IGenericInvocation
    {
      private readonly ManagedObjectTable _table;

      public LocalInvocationHandler ( ManagedObjectTable table )
      {
        _table = table;
      }

      /// <summary>
      /// Unwrap sets asyncCallId when an argument is a callback reference, and Call uses it to
      /// register a returned IAsyncResult; every case except MethodCall returns a null carrier.
      /// </summary>
      public InvokeResult InvokeMethod ( ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers )
      {
        Guid? asyncCallId = null;
        var arguments = new List<object> ( );
        foreach ( ParameterCarrier carrier in parameterCarriers ?? new ParameterCarrier[0] )
        {
          arguments.Add ( Unwrap ( carrier, ref asyncCallId ) );
        }

        switch ( method.MethodType )
        {
          case MethodType.MethodCall:
            return Call ( target, method.Name, arguments.ToArray ( ), asyncCallId );
          case MethodType.Event:
            ( ( RemoteProxyBase ) _table.Find ( target.Id ).GetObject ( ) ).ReverseInvokeProxy.OnEventRaised ( method.Name, arguments.ToArray ( ) );
            break;
          case MethodType.EventRaisedMethodCall:
            ( ( IReverseInvokeProxy ) _table.Find ( target.Id ).GetObject ( ) ).OnEventRaised ( method.Name, arguments.ToArray ( ) );
            break;
          case MethodType.AsyncCallback:
            // Completion is final, so the async entry is dropped; isCompleted is always passed as
            // true here.
            _table.FindAsyncCall ( target.Id, true ).ReverseInvokeProxy.InvokeAsyncCallback ( target.Id, true );
            break;
          case MethodType.AsyncProgressCallback:
            // The first argument must be a ProgressInfo.
            _table.FindAsyncCall ( target.Id, false ).ReverseInvokeProxy.InvokeProgressCallback ( target.Id, ( ProgressInfo ) arguments[0] );
            break;
          case MethodType.HostWindowReference:
            ( ( Delegate ) _table.Find ( target.Id ).GetObject ( ) ).DynamicInvoke ( arguments.ToArray ( ) );
            break;
        }

        return new InvokeResult ( ParameterCarrier.Create ( null ) );
      }

      public void InvokeDispose ( ObjectReference target )
      {
        ManagedObject released = null;
        lock ( _table._lock )
        {
          // Only local objects are expected here; an object added twice through AddLocalObject
          // needs two disposes before it is removed and released.
          if ( ( ( ManagedLocalObject ) _table._objects[target.Id] ).DecreaseReferenceCount ( ) == 0 )
          {
            released = _table._objects[target.Id];
            _table._objects.Remove ( target.Id );
          }
        }

        if ( released != null )
        {
          WeakReference weakTarget;
          released.Release ( out weakTarget );
        }
      }

      private InvokeResult Call ( ObjectReference target, string methodName, object[] arguments, Guid? asyncCallId )
      {
        object targetObject = _table.Find ( target.Id ).GetObject ( );
        // Searches the named type and every interface it inherits, taking the first method whose
        // name matches and whose parameters accept the arguments, so overloads resolve by first
        // match.
        Type type = TypeParser.GetType ( target.ImplementedInterface );
        MethodInfo method = new[] { type }.Concat ( type.GetInterfaces ( ) ).SelectMany ( it => it.GetMethods ( ) )
          .First ( it => it.Name == methodName && IsCompatible ( it.GetParameters ( ), arguments ) );

        object result;
        try
        {
          result = method.Invoke ( targetObject, arguments );
        }
        catch ( TargetInvocationException e )
        {
          // Exceptions thrown by the target are returned in the InvokeResult rather than
          // propagated.
          return new InvokeResult ( e.InnerException );
        }

        if ( asyncCallId.HasValue && result is IAsyncResult )
        {
          // Stored under the caller's async call id so the caller's later End call, which sends a
          // reference with that id, finds this result.
          var asyncResult = new ManagedLocalObject ( result, new ObjectReference ( asyncCallId.Value, typeof ( IAsyncResult ).AssemblyQualifiedName ) );
          lock ( _table._lock )
          {
            _table._objects.Add ( asyncCallId.Value, asyncResult );
          }

          return new InvokeResult ( ParameterCarrier.CreateReference ( asyncResult.Reference ) );
        }

        // Wrapped by the declared return type, so interface-typed results go back as references.
        return new InvokeResult ( _table.WrapArgument ( result, method.ReturnType ) );
      }

      private static bool IsCompatible ( ParameterInfo[] parameters, object[] arguments )
      {
        // A null argument matches any parameter type; arguments ("a", 5) match (string, int) but
        // not (string, string).
        return parameters.Length == arguments.Length
          && parameters.Zip ( arguments, ( parameter, argument ) => argument == null || parameter.ParameterType.IsInstanceOfType ( argument ) ).All ( it => it );
      }

      private object Unwrap ( ParameterCarrier carrier, ref Guid? asyncCallId )
      {
        ObjectReference reference = carrier.Reference;
        if ( reference == null )
        {
          return carrier.Value;
        }

        Type type = TypeParser.GetType ( reference.ImplementedInterface );
        var interceptor = new AsyncCallbackInterceptor ( _table, _table._remoteInvocation, reference.Id );
        // Callback references become local interceptor delegates that forward to the other side
        // under the reference id, which is also recorded as the async call id.
        Delegate callback = type == typeof ( AsyncCallback ) ? interceptor.GetAsyncCallback ( )
          : type == typeof ( ProgressCallback ) ? interceptor.GetProgressCallback ( )
          : type.IsGenericType && type.GetGenericTypeDefinition ( ) == typeof ( ProgressCallback<> ) ? interceptor.GetProgressCallback ( type.GetGenericArguments ( )[0] )
          : null;
        if ( callback != null )
        {
          asyncCallId = reference.Id;
          return callback;
        }

        object value = _table.GetOrAddRemoteObject ( reference );
        // A proxy requested as a delegate type is wrapped in a delegate bound to the proxy's
        // public Invoke method, as CloseMeRequestHandlerRemoteProxy provides.
        return value is RemoteProxyBase && typeof ( Delegate ).IsAssignableFrom ( type ) ? Delegate.CreateDelegate ( type, value, "Invoke" ) : value;
      }
    }
  }
}
