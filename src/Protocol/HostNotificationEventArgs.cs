/*
 * Carries a HostNotification kind and an optional untyped payload to handlers; both are fixed at
 * construction because their setters are private.
 */
using System;

namespace Protocol
{
    public class HostNotificationEventArgs : EventArgs
    {
        #region Properties
        public HostNotification Notification
        {
            get; private set;
        } 
        public object Additional
        {
            get; private set;
        }
        #endregion

        #region Constructors
        public HostNotificationEventArgs(HostNotification notify, object additional)
        {
            Notification = notify;
            Additional = additional;
        }
        #endregion
    }
}
