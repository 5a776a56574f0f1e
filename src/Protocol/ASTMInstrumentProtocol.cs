/*
 * Plays the sending side of the link. Send opens with ENQ, waits for ACK through Receive, sends
 * the data as numbered frames through SendSTX, and closes with EOT. ConstructASTMInstrumentPacket
 * cuts the text into frames of up to three ASCII characters, numbers them from a
 * FrameNumberGenerator, and computes each checksum the way the host checks it. Each frame is
 * resent, up to six tries, until the host answers ACK. A NAK to ENQ, or a frame that runs out of
 * tries, makes Send throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;


namespace Protocol
{
    public class ASTMInstrumentProtocol
    {
        private Socket _socket = null;
        private SocketStream _stream = null;

        private ASTMConfig _config = null;
        public ASTMConfig Config
        {
            get
            {
                if (_config == null)
                {
                    _config = new ASTMConfig();
                }
                return _config;
            }
            set { _config = value; }
        }

        /// <summary>
        /// A null socket is caught and only logged, leaving _socket and _stream null.
        /// </summary>
        public ASTMInstrumentProtocol(Socket socket)
        {
            try
            {
                if (socket == null)
                {
                    throw new NullReferenceException();
                }
                _socket = socket;
                _stream = new SocketStream(_socket);
            }
            catch
            {
                Console.WriteLine("ASTMInstrumentProtocol->ASTMInstrumentProtocol thrown exception");
            }
        }

        /// <summary>
        /// Blocks for the whole session. An empty string produces no frames, so ENQ, ACK and EOT
        /// alone make the call succeed.
        /// </summary>
        public void Send(string data)
        {
            _socket.Send(this.Config.ENQ);

            HostPacketType hostPacket = Receive();

            if (hostPacket == HostPacketType.ACK)
            {
                bool isSuccess = SendSTX(data);

                // EOT ends the session either way; a frame that failed six tries ends the call
                // with an exception.
                _socket.Send(this.Config.EOT);
                if (!isSuccess)
                {
                    throw new Exception("Send.Host did not return ACK on a frame after six tries");
                }
            }
            else
            {
                throw new Exception("Send.Host did not return ACK on an ENQ query");
            }
        }

        /// <summary>
        /// Blocks until ACK or NAK arrives, reading byte by byte as the host's Run does; throws a
        /// SocketException when the host closes.
        /// </summary>
        private HostPacketType Receive()
        {
            string message = "";

            while (true)//Exited by return
            {
                byte b = _stream.NextByte();
                message += Encoding.ASCII.GetString(new byte[] { b })[0];

                if (message == this.Config.ACKToString)
                {
                    return HostPacketType.ACK;
                }
                else if (message == this.Config.NAKToString)
                {
                    return HostPacketType.NAK;
                }
                else
                {
                    // Any other byte is dropped.
                    message = "";
                }
            }
        }

        /// <summary>
        /// Stops at the first frame that gets no ACK within six tries, and later frames are not
        /// sent.
        /// </summary>
        private bool SendSTX(string data)
        {
            List<ASTMInstrumentPacket> packets = this.ConstructASTMInstrumentPacket(data);

            foreach (ASTMInstrumentPacket packet in packets)
            {
                bool isPacketSuccess = false;

                int attempts = 0;
                while (isPacketSuccess == false && attempts < 6)
                {
                    attempts++;

                    _socket.Send(packet.ToBytes());
                    HostPacketType hostPacket = this.Receive();


                    if (hostPacket == HostPacketType.ACK)
                    {
                        isPacketSuccess = true;
                        attempts = 0;
                        break;
                    }
                }
                if (isPacketSuccess == false)
                {
                    return false;
                }
            }

            return true;
        }
        
        private List<ASTMInstrumentPacket> ConstructASTMInstrumentPacket(string data)
        {
            List<ASTMInstrumentPacket> packets = new List<ASTMInstrumentPacket>();
            string currentFrame = "";

            // Frames hold up to three characters, and the last frame takes whatever remains.
            // Example: "ABCDEFG" gives "ABC", "DEF" and "G".
            int frameSize = 3;

            FrameNumberGenerator frameNumberGenerator = new FrameNumberGenerator();
            frameNumberGenerator.Start();

            for (int i = 0; i < data.Length; i++)
            {
                currentFrame += data[i];

                if (Encoding.ASCII.GetByteCount(currentFrame) == frameSize || data.Length - 1 == i)
                {
                    ASTMDataFrame dataFrame = new ASTMDataFrame();

                    dataFrame.FrameNumber = frameNumberGenerator.GetFrameNumber();
                    dataFrame.Data = currentFrame;
                    // Sum of frame number, data, CR and ETX modulo 256, as the host checks it.
                    dataFrame.Checksum = Encoding.ASCII.GetBytes(dataFrame.FrameNumber + currentFrame + Config.CRToString + Config.ETXToString).Sum(b => b) % 256;


                    ASTMInstrumentPacket packet = new ASTMInstrumentPacket();
                    // Packets share this object's config, which Send's earlier Config read has
                    // already created.
                    packet.ASTMConfig = this._config;
                    packet.PacketType = InstrumentPacketType.STX;
                    packet.DataFrame = dataFrame;
 
                    packets.Add(packet);

                    currentFrame = "";
                }

            }

            frameNumberGenerator.Stop();

            return packets;
        }
    }
}
