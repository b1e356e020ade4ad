/*
 * Base for object-table entries: holds the ObjectReference that names the wrapped object, either
 * created from an interface type or given.
 */
using System;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
  internal abstract class ManagedObject
  {
    public abstract object GetObject ( );

    protected ManagedObject ( Type interfaceType )
    {
      Reference = new ObjectReference ( interfaceType );
    }
    protected ManagedObject(ObjectReference objectReference)
    {
      Reference = objectReference;
    }

    public ObjectReference Reference { get; private set; }

    /// <summary>
    /// By default nothing is kept after release.
    /// </summary>
    public virtual bool Release ( out WeakReference target )
    {
      target = null;
      return false;
    }
  }
}
