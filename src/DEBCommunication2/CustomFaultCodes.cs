namespace DEBCommunication2 {
    /// <summary>
    /// Encapsulates all shared fault codes between breeze client and Brabenex.SimpleService.
    /// </summary>
    public abstract class CustomFaultCodes {
        /// <summary>
        /// Fault code encapsulates client not being subscribed error.
        /// </summary>
        public const string NOT_SUBSCRIBED = "NOT_SUBSCRIBED";
    }
}
