using System;
using System.Linq;
using ServerLibrary;

namespace ServerApplication
{
    class Program
    {
        static void Main(string[] args)
        {
            ASTMHost host = new ASTMHost();
            // Subscribed before Start because Start blocks and raises STARTED from inside; nothing
            // after that call runs until the accept loop ends.
            host.OnServerNotification += new EventHandler(OnServerNotification);
            host.Start("127.0.0.1", 4148);
        }
        /// <summary>
        /// Runs on whichever thread raised the notification; the sender is the ServerLogic, not the
        /// host object.
        /// </summary>
        private static void OnServerNotification(object sender, EventArgs e)
        {
            ServerNotificationEventArgs args = null;
            try
            {
                args = e as ServerNotificationEventArgs;
            }
            catch
            {
            }

            // Notifications with no case below, such as LISTENING_FOR_CLIENTS and
            // CLIENT_PACKET_RECEIVED, print nothing.
            switch (args.Notification)
            {
                case ServerNotification.STARTED:
                    {
                        Console.WriteLine(string.Format("{0} Server has started", DateTime.Now.ToLongTimeString()));
                    }
                    break;
                case ServerNotification.STOPPED:
                    {
                        Console.WriteLine(string.Format("{0} Server has stopped", DateTime.Now.ToLongTimeString()));
                    }
                    break;
                case ServerNotification.CLIENT_CONNECTED:
                    {
                        Console.WriteLine(string.Format("{0} Client has connected \"{1}\"", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;
                case ServerNotification.CLIENT_DISCONNECTED:
                    {
                        // The endpoint is still readable here because the client raises
                        // DISCONNECTED before it closes its socket.
                        Console.WriteLine(string.Format("{0} Client has disconnected \"{1}\"", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;
                case ServerNotification.CLIENT_PACKET_ENQ_RECEIVED:
                    {
                        Console.WriteLine(string.Format("{0} Received ENQ from client \"{1}\"", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;
                case ServerNotification.CLIENT_PACKET_STX_RECEIVED:
                    {
                        // Additional carries the frame as text, e.g.
                        // "<STX>1ABC<CR><ETX>3C<CR><LF>"; the cast to string throws if it holds
                        // another type.
                        Console.WriteLine(string.Format("{0} Received STX from client \"{1}\" -> {2}", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString(), (string)args.Additional));
                    }
                    break;
                case ServerNotification.CLIENT_PACKET_EOT_RECEIVED:
                    {
                        Console.WriteLine(string.Format("{0} Received EOT from client \"{1}\"", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;
                case ServerNotification.CLIENT_PACKET_STX_NAK:
                    {
                        Console.WriteLine(string.Format("{0} Received STX from client \"{1}\" -> Response: <NAK>", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString()));
                    }
                    break;
                case ServerNotification.CLIENT_DATA_READY:
                    {
                        // Additional holds whatever the client dequeued from its protocol's data
                        // queue, and the cast requires it to be a string.
                        Console.WriteLine(string.Format("{0} Data ready from \"{1}\" -> {2}", DateTime.Now.ToLongTimeString(), args.Client.ClientData.Socket.RemoteEndPoint.ToString(), (string)args.Additional));
                    }
                    break;
            }
        }
    }
}
