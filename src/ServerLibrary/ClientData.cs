/*
 * Holds the socket accepted for one client, set only by the constructor.
 */
using System.Net.Sockets;

namespace ServerLibrary
{
    public class ClientData
    {
        public Socket Socket { get; private set; }

        public ClientData(Socket socket)
        {
            this.Socket = socket;
        }
    }
}
