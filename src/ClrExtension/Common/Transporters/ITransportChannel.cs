using System;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Defines the messaging functionalities for inter-process message exchange.
    /// </summary>
    internal interface ITransportChannel : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Sends a <paramref name="message"/> to the communication partner.
        /// </summary>
        /// <param name="message">Message which has to be sent.</param>
        void SendMessage(TransporterMessage message);

        /// <summary>
        /// Starts to listen for requests and responses from the communication partner.
        /// </summary>
        /// <param name="requestCallback">Delegate to handle requests.</param>
        /// <param name="responseCallback">Delegate to handle responses.</param>
        void StartListening(Action<TransporterRequest> requestCallback, Action<TransporterResponse> responseCallback);

        #endregion
    }
}
