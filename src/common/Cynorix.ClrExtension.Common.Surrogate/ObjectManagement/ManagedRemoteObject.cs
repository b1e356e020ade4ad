// SKELETON: signatures only, to be written for real.
using System;

namespace Cynorix.ClrExtension.Common.ObjectManagement
{
    internal class ManagedRemoteObject : ManagedObject
    {
        public ManagedRemoteObject(Messages.ObjectReference reference)
            : base(reference)
        {
        }

        public override object GetObject()
        {
            throw new NotImplementedException();
        }
    }
}
