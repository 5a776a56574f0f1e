/*
 * Runs a TCP listener that accepts clients one at a time on the thread that calls Start, giving
 * each accepted socket a ClientHandler with its own background thread and keeping the handlers in
 * _clients. Each handler's notifications are relayed by OnClientNotification as
 * ServerNotifications, with this ServerLogic as sender and the handler as Client. Stop, called
 * from another thread, clears _waitOnClients, makes one loopback connection so a blocked Accept
 * returns, closes the listed handlers and then the listening socket. Instance gives one shared
 * object, while the public constructor lets a caller own a separate one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using System.Xml.Serialization;
using System.IO;

namespace ServerLibrary
{
    public class ServerLogic
    {
        public event EventHandler OnServerNotification;

        /// <summary>
        /// Created on the first read of Instance and then reused.
        /// </summary>
        private static ServerLogic _instance = null;

        /// <summary>
        /// Handlers are added after each Accept and removed only by
        /// clientHandler_OnConnectionClosed; Stop closes every handler still listed.
        /// </summary>
        private List<ClientHandler> _clients = new List<ClientHandler>();
        /// <summary>
        /// Only identifies this instance in the log lines Instance writes.
        /// </summary>
        private Guid guid = Guid.NewGuid();
        private bool _waitOnClients = true;
        /// <summary>
        /// Saved by Start so Stop can connect to the same endpoint to release Accept.
        /// </summary>
        private string _ip = string.Empty;
        private int _port = 0;

        private Socket socket = null;


        #region public property
        public static ServerLogic Instance
        {
            get
            {
                // Every read writes a console line, whether it creates the object or returns the
                // existing one; ASTMHost reads it on each call and each event subscription.
                if (_instance == null)
                {
                    _instance = new ServerLogic();
                    Console.WriteLine("NEW SOCKET: {0}, {1}", _instance.guid, DateTime.Now);
                }
                else
                {
                    Console.WriteLine("NEW SOCKET reuse : {0}, {1}", _instance.guid, DateTime.Now);
                }
                return _instance;
            }
        }
        #endregion

        #region Constructor
        private ServerLogic() { }
        /// <summary>
        /// The argument is ignored; this constructor only makes a non-shared instance, as
        /// ASTMHostV2 does.
        /// </summary>
        public ServerLogic(object obj) { }
        #endregion

        #region public methods
        /// <summary>
        /// Methods if wanted to make stop host listening for new incomming link on opened port
        /// </summary>
        public void Stop()
        {
            Console.WriteLine("{0}, try stop: {1}", this.GetType(), DateTime.Now);
            // Cleared before the loopback connection, so when Accept returns for it, Start's loop
            // ends after that iteration.
            this._waitOnClients = false;
            //Client socket simulate a connection to the Listen socket
            //This is a trigger to stop
            try
            {
                // Accept returns this socket, Start wraps it in a handler like any client, and the
                // loop then sees _waitOnClients false and stops. If this connection fails, control
                // jumps to the catch below and the handlers are not closed.
                TcpClient client = new TcpClient(this._ip, this._port);
                NetworkStream ns = client.GetStream();
                ns.Flush();
                // Shut down each open client socket; a copy, as Start may still add the dummy
                foreach (ClientHandler ch in _clients.ToArray())
                {
                    Console.WriteLine("Now ends ClientHandler, {0}, {1}", this.GetType(), "");
                    try
                    {
                        // Each handler is closed in its own try, so one failure does not stop the
                        // others; each close raises DISCONNECTED.
                        ch.CloseConnection();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("{0}, Stop ClientHandler error: {1}", this.GetType(), e.ToString());
                    }
                }
                client.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}, Stop stream error: {1}", this.GetType(), e.ToString());
            }

            // Closing the listening socket makes a still-blocked Accept throw, which Start prints
            // before its loop ends; if Start never ran, socket is null and the exception is only
            // printed.
            try
            {
                // Close os socket
                socket.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}, Stop socket error: {1}", this.GetType(), e.ToString());
            }
            Console.WriteLine("{0}, now stoped!: {1}", this.GetType(), DateTime.Now);
        }

        /// <summary>
        /// Start host listening for new incomming link on opened port
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void Start(string ip, int port)
        {
            this._ip = ip;
            this._port = port;

            // Reset so the same object can Start again after a Stop.
            this._waitOnClients = true;

            try
            {
                // A new listening socket on every call; if binding or parsing fails, the outer
                // catch prints the message and STARTED is never raised.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                IPAddress ipAddress = System.Net.IPAddress.Parse(ip);

                EndPoint ep = new IPEndPoint(ipAddress, port);
                socket.Bind(ep);

                //Server queue only manage 1 client
                socket.Listen(1);

                if (this.OnServerNotification != null)
                {
                    this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.STARTED, null, null));
                }
                // Runs on the caller's thread until Stop clears the flag; Start does not return
                // before then.
                while (this._waitOnClients)
                {
                    Console.WriteLine("{0}, Now wait loop.#1 for client on {1}:{2}", this.GetType(), ip, port);
                    if (this.OnServerNotification != null)
                    {
                        this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.LISTENING_FOR_CLIENTS, null, null));
                    }
                    //The Accept method waits for a client on stops execution until a new client is found
                    //Call to Stop close connection and releases Accept
                    try
                    {
                        // Create new Client, and connect
                        ClientHandler ch = new ClientHandler(new ClientData(socket.Accept()));
                        // Subscribed before Connect so the CONNECTED raised inside Connect reaches
                        // this server; the handler is listed only after its thread has started.
                        ch.OnClientNotification += new EventHandler(OnClientNotification);
                        ch.Connect();
                        this._clients.Add(ch);
                    }
                    catch (Exception e)
                    {
                        // A failed Accept or handler setup is printed and the loop tries again;
                        // after Stop closes the socket the failure lands here and the cleared flag
                        // then ends the loop.
                        Console.WriteLine(e.Message);
                    }
                    Console.WriteLine("{0}, Now new loop.#1 on {1}:{2}", this.GetType(), ip, port);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine("{0}, Now end loop.#1 on {1}:{2}", this.GetType(), ip, port);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Maps each ClientNotification to the ServerNotification of the same name; Additional is
        /// passed on only for PACKET_STX_RECEIVED and DATA_READY, and any other kind is dropped.
        /// </summary>
        private void OnClientNotification(object sender, EventArgs e)
        {
            ClientHandler ch = null;
            ClientNotificationEventArgs args = null;
            try
            {
                ch = sender as ClientHandler;
                args = e as ClientNotificationEventArgs;
            }
            catch
            {
            }

            switch (args.Notification)
            {
                case ClientNotification.CONNECTED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            // Raised on the thread that raised the client notification: Start's
                            // thread for CONNECTED, the handler's thread for protocol events,
                            // Stop's thread when Stop closes a handler.
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_CONNECTED, ch, null));
                        }
                    }
                    break;
                case ClientNotification.DISCONNECTED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_DISCONNECTED, ch, null));
                        }
                    }
                    break;
                case ClientNotification.PACKET_RECEIVED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_PACKET_RECEIVED, ch, null));
                        }
                    }
                    break;
                case ClientNotification.PACKET_ENQ_RECEIVED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_PACKET_ENQ_RECEIVED, ch, null));
                        }
                    }
                    break;
                case ClientNotification.PACKET_STX_RECEIVED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_PACKET_STX_RECEIVED, ch, args.Additional));
                        }
                    }
                    break;
                case ClientNotification.PACKET_EOT_RECEIVED:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_PACKET_EOT_RECEIVED, ch, null));
                        }
                    }
                    break;
                case ClientNotification.PACKET_STX_NAK:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_PACKET_STX_NAK, ch, null));
                        }
                    }
                    break;
                case ClientNotification.DATA_READY:
                    {
                        if (this.OnServerNotification != null)
                        {
                            this.OnServerNotification(this, new ServerNotificationEventArgs(ServerNotification.CLIENT_DATA_READY, ch, args.Additional));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Logs the endpoint before CloseConnection, which closes the socket it is read from, and
        /// removes the handler so Stop no longer closes it; a failure in any step skips the later
        /// ones and is printed.
        /// </summary>
        private void clientHandler_OnConnectionClosed(object sender, EventArgs e)
        {
            ClientHandler ch = null;
            try
            {
                ch = sender as ClientHandler;
                ClientData client = ch.ClientData;
                Console.WriteLine(client.Socket.RemoteEndPoint.ToString());
                this._clients.Remove(ch);
                ch.CloseConnection();
            }
            catch (Exception e2)
            {
                Console.WriteLine(e2.Message);
            }
            Console.WriteLine("Connection has been closed to a client");
        }
        #endregion
    }
}
