using System;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Defines the server channel functionalities for inter-process message exchange.
    /// </summary>
    internal interface ITransportServerChannel : ITransportChannel, IDisposable
    {
        /// <summary>
        /// Starts the server channel. 
        /// </summary>
        /// <returns>ID which identifies the server channel.</returns>
        string Start();

        /// <summary>
        /// Starts the server channel. 
        /// </summary>
        /// <param name="presetServerId">ID which identifies the server channel.</param>
        void Start(string presetServerId);

        /// <summary>
        /// Shuts down the server channel.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Event that is raised as soon as a client disconnects from the server channel.
        /// </summary>
        event Action ClientDisconnected;
    }
}
