namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Container for globally used constants in the inter-process communication infrastructure.
    /// </summary>
    static class IpcConstants
    {
        #region Constants

        /// <summary>
        /// The event name prefix to create the well-known surrogate process started event.
        /// </summary>
        public const string SurrogateProcessStartedPrefix = "SurrogateProcessStarted_";
        
        /// <summary>
        /// The event name prefix to create the well-known shutdown surrogate process event.
        /// </summary>
        public const string ShutdownSurrogateProcessPrefix = "ShutdownSurrogateProcess_";

        #endregion
    }
}
