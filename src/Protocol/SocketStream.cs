using System.Net.Sockets;

namespace Protocol
{
    public class SocketStream : IByteStream
    {
        private Socket _socket = null;
        public SocketStream(Socket socket)
        {
            _socket = socket;
        }
        /// <summary>
        /// Blocks until one byte arrives; throws a SocketException when the peer has closed.
        /// </summary>
        public byte NextByte()
        {
            byte[] buffer = new byte[1];
            if (_socket.Receive(buffer, 0, buffer.Length, SocketFlags.None) == 0)
            {
                throw new SocketException((int)SocketError.ConnectionReset);
            }
            return buffer[0];
        }
    }
}
