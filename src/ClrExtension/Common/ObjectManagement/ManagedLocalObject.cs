/*
 * Wraps a local object that is exposed to the remote side and counts references to it, starting at
 * one. ConnectEvents hooks every event of the interface and its base interfaces. For each event it
 * emits a DynamicMethod that packs the arguments into an object array and calls EventHandler with
 * the event name. EventHandler forwards this as a MethodType.Event call that targets this object's
 * Reference. Release first removes those handlers, then disposes the object unless it is a Control
 * other than IProgressUi. It returns a weak reference only for DTM, UI-function and info-builder
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Dtm;
using Fdt.Dtm.Ui;
using Fdt.Frame.Ui;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
  internal class ManagedLocalObject : ManagedObject
  {
    private readonly Type _interfaceType;
    /// <summary>
    /// Keyed by EventInfo so that DisconnectEvents removes exactly the delegates that were added.
    /// </summary>
    private readonly Dictionary<EventInfo, Delegate> _eventHandlers;
    /// <summary>
    /// Set by the first ConnectEvents call; when it is not null, events are already connected.
    /// </summary>
    private IGenericInvocation _remoteInvocation;
    private int _referenceCounter;

    public ManagedLocalObject(object localObject, Type interfaceType) : base(interfaceType)
    {
      _referenceCounter = 1;
      _eventHandlers = new Dictionary<EventInfo, Delegate>();

      LocalObject = localObject;
      _interfaceType = interfaceType;
    }

    public ManagedLocalObject(object localObject, ObjectReference reference) : base (reference )
    {
      _referenceCounter = 1;
      _eventHandlers = new Dictionary<EventInfo, Delegate>();

      LocalObject = localObject;
      _interfaceType = TypeParser.GetType(reference.ImplementedInterface);
    }

    public object LocalObject { get; private set; }

    public int IncreaseReferenceCount ( )
    {
      return ++_referenceCounter;
    }

    public int DecreaseReferenceCount ( )
    {
      // Returns the count after decrementing: a count of 1 gives 0, and a count of 0 throws, so
      // the count never goes negative.
      if ( _referenceCounter <= 0 )
      {
        throw new InvalidOperationException ( "The reference counter could not be decreased to less than zero." );
      }
      else
      {
        return --_referenceCounter;
      }
    }

    public void ConnectEvents ( IGenericInvocation remoteInvocation )
    {
      // Only the first call connects; later calls keep the first invocation and never hook events
      // twice.
      if ( _remoteInvocation == null )
      {
        _remoteInvocation = remoteInvocation;
        ConnectEvents ( _interfaceType );
      }
    }
    
    public override object GetObject()
    {
      return LocalObject;
    }

    public override string ToString ( )
    {
      if ( LocalObject != null )
      {
        return string.Format ( CultureInfo.InvariantCulture, "Local Object of type {0}", LocalObject.GetType ( ).FullName );
      
      }
      else
      {
        return string.Format ( CultureInfo.InvariantCulture, "Local Object (null)");
      }
    }

    public override bool Release(out WeakReference target)
    {
      // Only these three kinds get a weak reference and a true result; for all others target is
      // null and the result is false.
      bool keepObject = ( LocalObject is IDtm ) || ( LocalObject is IDtmUiFunction ) || (LocalObject is IDtmInfoBuilder);

      target = keepObject ? new WeakReference(LocalObject) : null;
  
      // Handlers are removed before disposal and before LocalObject is cleared, because
      // RemoveEventHandler needs the object.
      DisconnectEvents();
      DisposeLocalObject();

      return keepObject;
    }


    private void ConnectEvents ( Type interfaceType )
    {
      foreach ( var eventInfo in interfaceType.GetEvents ( ) )
      {
        var eventHandlerType = eventInfo.EventHandlerType;
        var eventHandlerInvokeMethod = eventHandlerType.GetMethod ( "Invoke" );

        List<Type> dynamicMethodParameters = new List<Type> ( );
        // The first parameter is the closed-over instance, because
        // CreateDelegate(eventHandlerType, this) binds it as argument 0. The event's own arguments
        // therefore start at argument 1.
        dynamicMethodParameters.Add ( this.GetType ( ) );
        foreach ( var parameter in eventHandlerInvokeMethod.GetParameters ( ) )
        {
          dynamicMethodParameters.Add ( parameter.ParameterType );
        }
        // Using this type as owner lets the emitted code call the private EventHandler.
        var dynamicMethod = new DynamicMethod ( string.Empty, eventHandlerInvokeMethod.ReturnType, dynamicMethodParameters.ToArray(), this.GetType ( ) );
        // After this removal the list holds only the event's parameter types, so index i matches
        // argument i + 1.
        dynamicMethodParameters.RemoveAt ( 0 );

        var ilGenerator = dynamicMethod.GetILGenerator ( );

        ilGenerator.DeclareLocal ( typeof ( string ) );
        ilGenerator.DeclareLocal ( typeof ( object[] ) );
        ilGenerator.DeclareLocal ( typeof ( object ) );

        // For a handler (object, EventArgs) this builds an array of length 2. A parameterless
        // event passes null, and EventHandler then sends no carriers.
        if ( dynamicMethodParameters.Count > 0 )
        {
          ilGenerator.Emit ( OpCodes.Ldc_I4, dynamicMethodParameters.Count );
          ilGenerator.Emit ( OpCodes.Newarr, typeof ( object ) );
          ilGenerator.Emit ( OpCodes.Stloc_1 );
        }
        else
        {
          ilGenerator.Emit ( OpCodes.Ldnull );
          ilGenerator.Emit ( OpCodes.Stloc_1 );
        }
        
        ilGenerator.Emit ( OpCodes.Ldstr, eventInfo.Name );
        ilGenerator.Emit ( OpCodes.Stloc_0 );

        for ( int i = 0; i < dynamicMethodParameters.Count; i++ )
        {
          ilGenerator.Emit ( OpCodes.Ldloc_1 );
          ilGenerator.Emit ( OpCodes.Ldc_I4, i );
          ilGenerator.Emit ( OpCodes.Ldarg, ( short ) ( i + 1 ) );
          // The array is object[], so value-type arguments must be boxed before Stelem_Ref.
          if ( dynamicMethodParameters[i].IsValueType)
          {
            ilGenerator.Emit(OpCodes.Box, dynamicMethodParameters[i]);
          }
          ilGenerator.Emit ( OpCodes.Stelem_Ref );
        }

        // The stack now holds this, the name and the array, matching the instance method
        // EventHandler(string, object[]).
        ilGenerator.Emit(OpCodes.Ldarg_0);
        ilGenerator.Emit(OpCodes.Ldloc_0);
        ilGenerator.Emit(OpCodes.Ldloc_1);

        // The delegate is created only to obtain the MethodInfo of the private EventHandler.
        Action<string, object[]> eventHandlerDelegate = EventHandler;
        var eventHandlerMethod = eventHandlerDelegate.Method;
        ilGenerator.Emit(OpCodes.Call, eventHandlerMethod);
        ilGenerator.Emit(OpCodes.Ret);

        var handler = dynamicMethod.CreateDelegate(eventHandlerType, this);

        eventInfo.AddEventHandler(LocalObject, handler);
        _eventHandlers.Add ( eventInfo, handler );
      }

      // Recursing lets events declared on base interfaces be forwarded as well.
      foreach ( var baseType in interfaceType.GetInterfaces ( ) )
      {
        ConnectEvents ( baseType );
      }
    }

    private void DisconnectEvents()
    {
      if ( _eventHandlers.Count == 0 )
      {
        return;
      }

      foreach ( var handler in _eventHandlers )
      {
        handler.Key.RemoveEventHandler(LocalObject, handler.Value);
      }
     
      _eventHandlers.Clear();
    }

    private void DisposeLocalObject ( )
    {
      var disposable = LocalObject as IDisposable;
      if ( disposable != null )
      {
        // A Control is left undisposed unless it is also an IProgressUi.
        bool dispose = !( LocalObject is Control ) || (LocalObject is IProgressUi );
        if (dispose)
        {
          disposable.Dispose();
        }
      }

      // Clearing the object makes GetObject return null after Release.
      LocalObject = null;
    }

    private void EventHandler(string eventName, object[] args)
    {
      var method = new MethodReference(MethodType.Event, eventName);
      ParameterCarrier[] parameterCarriers = null;
      if ( args != null )
      {
        parameterCarriers = args.Select(ParameterCarrier.Create).ToArray();
      }

      // _remoteInvocation is set in ConnectEvents before any handler is attached, so it is present
      // whenever this runs.
      _remoteInvocation.InvokeMethod(Reference, method, parameterCarriers);
    }
  }
}
