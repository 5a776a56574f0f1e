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
        /// Blocks until one byte arrives; if Receive returns 0 because the peer closed, the fresh
        /// buffer still holds 0 and that is returned.
        /// </summary>
        public byte NextByte()
        {
            byte[] buffer = new byte[1];
            _socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);
            byte result = buffer[0];
            return result;
        }
    }
}
