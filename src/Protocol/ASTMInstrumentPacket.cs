using System;



using System.Text;


namespace Protocol
{
    /// <summary>
    /// Turns one data frame into wire bytes: STX, frame number, data, CR ETX, checksum, CR LF.
    /// </summary>
    public class ASTMInstrumentPacket
    {
        private ASTMConfig _config = null;

        private ASTMDataFrame _dataFrame = null;


        public ASTMConfig ASTMConfig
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

        public InstrumentPacketType PacketType { get; set; }

        public ASTMDataFrame DataFrame
        {
            get
            {
                if (_dataFrame == null)
                {
                    _dataFrame = new ASTMDataFrame();
                }
                return _dataFrame;
            }
            set { _dataFrame = value; }
        }

        // Convert all the parameters into byte's for transmission
        public byte[] ToBytes()
        {
            string packetString = "";

            // Only STX packets get a leading control byte; every other type starts with the frame
            // number.
            switch (PacketType)
            {
                case InstrumentPacketType.STX:
                    packetString += this.ASTMConfig.STXToString;
                    break;
            }

            // The frame number is written as decimal text, the checksum as two hex digits. Example:
            // frame 1, data "ABC" and checksum 0x17 give STX "1ABC" CR ETX "17" CR LF.
            packetString += DataFrame.FrameNumber;
            packetString += DataFrame.Data;
            packetString += this.ASTMConfig.CRToString;
            packetString += this.ASTMConfig.ETXToString;
            packetString += DataFrame.Checksum.ToString("X2");
            packetString += this.ASTMConfig.CRToString;
            packetString += this.ASTMConfig.LFToString;
                                  
            // Characters outside ASCII become '?' on the wire.
            return Encoding.ASCII.GetBytes(packetString);
        }
    }
}
