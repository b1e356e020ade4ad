/*
 * Hands out a new NamedPipeChannel for both the server and the client role; Initialize has nothing
 * to prepare.
 */
namespace Cynorix.ClrExtension.Common.Transporters
{
    internal class NamedPipeChannelProvider : ITransportChannelProvider
    {
        public void Initialize()
        {
        }

        public ITransportServerChannel CreateServerChannel()
        {
            return new NamedPipeChannel();
        }

        public ITransportClientChannel CreateClientChannel()
        {
            return new NamedPipeChannel();
        }
    }
}
