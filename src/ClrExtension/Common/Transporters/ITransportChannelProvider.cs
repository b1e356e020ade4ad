namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Defines the provider functionalities for transport channel creation.
    /// </summary>
    internal interface ITransportChannelProvider
    {
        #region Public methods

        /// <summary>
        /// Initializes the provider.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Creates a server channel.
        /// </summary>
        /// <returns>Newly created server channel.</returns>
        ITransportServerChannel CreateServerChannel();

        /// <summary>
        /// Creates a client channel.
        /// </summary>
        /// <returns>Newly created client channel.</returns>
        ITransportClientChannel CreateClientChannel();

        #endregion
    }
}
