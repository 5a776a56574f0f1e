/*
 * Immutable event payloads: ClientNotificationEventArgs carries a client-level notification and
 * optional data, and ServerNotificationEventArgs adds the ClientHandler the notification concerns.
 */
using System;

namespace ServerLibrary
{
    public class ServerNotificationEventArgs : EventArgs
    {
        public ServerNotification Notification { get; private set; }
        public ClientHandler Client { get; private set; }
        /// <summary>
        /// Holds the STX frame text or the dequeued data for the notifications that carry data, and
        /// null for the rest.
        /// </summary>
        public object Additional { get; private set; }

        public ServerNotificationEventArgs(ServerNotification notify, ClientHandler client, object additional)
        {
            Notification = notify;
            Client = client;
            Additional = additional;
        }
    }

    public class ClientNotificationEventArgs : EventArgs
    {
        public ClientNotification Notification { get; private set; }
        public object Additional { get; private set; }
        
        public ClientNotificationEventArgs(ClientNotification notify,object additional)
        {
            Notification = notify;
            Additional = additional;
        }
    }
}
