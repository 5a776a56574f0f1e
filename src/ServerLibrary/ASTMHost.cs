/*
 * Two front ends over ServerLogic: ASTMHost forwards every call and event subscription to the
 * shared ServerLogic.Instance, so all ASTMHost objects drive one server, while ASTMHostV2 owns a
 * private ServerLogic built with the public constructor. In both, Start blocks in the accept loop
 * until Stop is called from another thread.
 */
using System;

namespace ServerLibrary
{
    public class ASTMHost
    {
        public string IPAddress { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// Handlers are added to the ServerLogic event, so the sender they receive is that
        /// ServerLogic, not this host.
        /// </summary>
        public event EventHandler OnServerNotification
        {
            add
            {
                ServerLogic.Instance.OnServerNotification += value;
            }
            remove
            {
                ServerLogic.Instance.OnServerNotification -= value;
            }
        }

        public void Start()
        {
            // Uses IPAddress and Port as set beforehand; the two-argument overload ignores them.
            ServerLogic.Instance.Start(IPAddress, Port);
        }
        public void Start(string ip, int port)
        {
            ServerLogic.Instance.Start(ip, port);
        }

        public void Stop()
        {
            ServerLogic.Instance.Stop();
        }
    }

    public class ASTMHostV2
    {
        private ServerLogic _instance = new ServerLogic(null);
        public string IPAddress { get; set; }
        public int Port { get; set; }

        public event EventHandler OnServerNotification
        {
            add
            {
                _instance.OnServerNotification += value;
            }
            remove
            {
                _instance.OnServerNotification -= value;
            }
        }

        public void Start()
        {
            this._instance.Start(IPAddress, Port);
        }
        public void Start(string ip, int port)
        {
            this._instance.Start(ip, port);
        }

        public void Stop()
        {
            this._instance.Stop();
        }
    }
}
