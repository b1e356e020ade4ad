/*
 * Table entry for a remote proxy: it keeps the proxy and returns it from GetObject, so one id
 * always yields the same proxy.
 */
using Cynorix.ClrExtension.Common.ObjectManagement.RemoteProxies;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
  internal class ManagedRemoteObject : ManagedObject
  {
    private readonly RemoteProxyBase _proxy;

    public ManagedRemoteObject ( RemoteProxyBase proxy )
      : base ( proxy.ObjectReference )
    {
      _proxy = proxy;
    }

    public override object GetObject ( )
    {
      return _proxy;
    }
  }
}
