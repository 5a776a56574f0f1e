/*
 * Serves one accepted client: the constructor wraps its socket in an ASTMHostProtocol and
 * subscribes to that protocol's events, Connect starts a background thread that runs the protocol,
 * and each protocol event is re-raised as a ClientNotification with this handler as sender. When
 * the protocol run returns, PACKET_RECEIVED is raised and CloseConnection reports DISCONNECTED,
 * closes the socket and aborts the thread. CloseConnection is also called by the server's Stop,
 * and _isRunning is the state those two paths share.
 */
using System;
using System.Threading;
using System.Net.Sockets;

namespace ServerLibrary
{
    public class ClientHandler
    {
        public event EventHandler OnClientNotification;
        public ClientData ClientData { get; private set; }
        private Protocol.ASTMHostProtocol _protocol = null;
        /// <summary>
        /// Cleared only by CloseConnection; Run's loop and its socket-error path both test it.
        /// </summary>
        private bool _isRunning = true;
        private Thread thread = null;

        public void SetClientData(ClientData data)
        {
            this.ClientData = data;
        }

        public ClientHandler(ClientData data)
        {
            this.ClientData = data;
            // Events are wired here, before Connect starts the thread, so none raised during the
            // protocol run are missed.
            _protocol = new Protocol.ASTMHostProtocol(this.ClientData.Socket);
            _protocol.OnHostProtocolNotification += new EventHandler(OnHostProtocolNotification);
            _protocol.OnDataReady += new EventHandler(OnDataReady);
        }

        /// <summary>
        /// Dequeues from the protocol's DataQueue only when OnClientNotification has a subscriber;
        /// with none, the data stays queued.
        /// </summary>
        private void OnDataReady(object sender, EventArgs e)
        {
            Protocol.ASTMHostProtocol protocol = sender as Protocol.ASTMHostProtocol;

            if (this.OnClientNotification != null)
            {
                this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.DATA_READY, protocol.DataQueue.DequeueData()));
            }
        }

        #region Public Methods
        public void Connect()
        {
            // The thread starts before CONNECTED is raised, so protocol notifications from it may
            // reach subscribers ahead of CONNECTED. IsBackground lets the process exit without
            // waiting for it.
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();

            if (this.OnClientNotification != null)
            {
                this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.CONNECTED, null));
            }
        }

        /// <summary>
        /// The loop runs at most once in practice: the success path calls CloseConnection, which
        /// clears _isRunning, and so does the socket-error path unless CloseConnection already ran.
        /// </summary>
        public void Run()
        {
            while (this._isRunning)
            {
                try
                {
                    // Blocks until the protocol's run returns or throws.
                    this._protocol.Run();

                    if (this.OnClientNotification != null)
                    {
                        this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.PACKET_RECEIVED, null));
                    }
                    CloseConnection();
                }
                catch (SocketException se)
                {
                    // A connection that Stop already closed is not closed and reported again.
                    if (this._isRunning) CloseConnection();
                }
                catch (ObjectDisposedException)
                {
                    // Stop closed the socket between two reads; the loop ends as _isRunning is false.
                }
            }
        }

        public void CloseConnection()
        {
            // Cleared first, so a SocketException that closing the socket causes in Run does not
            // lead to a second CloseConnection.
            this._isRunning = false;

            // DISCONNECTED is raised before the socket is closed, so handlers can still read
            // Socket.RemoteEndPoint, which the console host prints.
            if (this.OnClientNotification != null)
            {
                this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.DISCONNECTED, null));
            }
            try
            {
                ClientData.Socket.Disconnect(false);
                ClientData.Socket.Close();

            }
            catch (Exception e)
            {
                // The log prefix is the Thread type name, not the client's identity.
                Console.WriteLine("{0}, error CloseSocketConnection: {1}", thread.GetType(), e.Message);
            }
            try
            {
                Console.WriteLine("{0}, ThreadConnectionStatus: {1}", thread.GetType(), thread.ThreadState);
                // Called from Run, this aborts the handler's own thread; called from the server's
                // Stop, it aborts the thread serving that client.
                thread.Abort();
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}, error CloseThreadConnection: {1}", thread.GetType(), e.Message);
            }
        }
        #endregion

        #region private methods
        private void OnHostProtocolNotification(object sender, EventArgs e)
        {
            Protocol.HostNotificationEventArgs args = e as Protocol.HostNotificationEventArgs;
            // Host notifications other than the four below are not forwarded.
            switch (args.Notification)
            {
                case Protocol.HostNotification.PACKET_ENQ_RECEIVED:
                    {
                        if (this.OnClientNotification != null)
                        {
                            this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.PACKET_ENQ_RECEIVED, null));
                        }
                    }
                    break;
                case Protocol.HostNotification.PACKET_STX_RECEIVED:
                    {
                        Protocol.ASTMDataFrame frame = args.Additional as Protocol.ASTMDataFrame;
                        // Rebuilds the frame as readable text with the control characters named;
                        // {2:X} prints an integral checksum in uppercase hex, so frame 1 with data
                        // "ABC" and checksum 60 gives "<STX>1ABC<CR><ETX>3C<CR><LF>".
                        string message = string.Format("<STX>{0}{1}<CR><ETX>{2:X}<CR><LF>", frame.FrameNumber, frame.Data, frame.Checksum);
                        if (this.OnClientNotification != null)
                        {
                            this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.PACKET_STX_RECEIVED, message));
                        }
                    }
                    break;
                case Protocol.HostNotification.PACKET_EOT_RECEIVED:
                    {
                        if (this.OnClientNotification != null)
                        {
                            this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.PACKET_EOT_RECEIVED, null));
                        }
                    }
                    break;
                case Protocol.HostNotification.PACKET_STX_NAK:
                    {
                        if (this.OnClientNotification != null)
                        {
                            this.OnClientNotification(this, new ClientNotificationEventArgs(ClientNotification.PACKET_STX_NAK, null));
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
