using System;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Defines the client channel functionalities for inter-process message exchange.
    /// </summary>
    internal interface ITransportClientChannel : ITransportChannel, IDisposable
    {
        #region Public methods

        /// <summary>
        /// Connects to a server channel.
        /// </summary>
        /// <param name="serverId">ID which identifies the server channel to connect to.</param>
        void Connect(string serverId);

        /// <summary>
        /// Disconnects from the server channel.
        /// </summary>
        void Disconnect();

        #endregion
    }
}
