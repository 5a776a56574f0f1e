/*
 * Supplies the ASTM control characters both as single ASCII bytes and as one-character strings,
 * with one pair of properties per character. Each byte property fills its backing field with the
 * default on first read. A setter can therefore replace a character before or after that read, and
 * every later ToString view follows it. The protocol classes match incoming bytes against ENQ,
 * STX, ETX, ETB, EOT, ACK and NAK, and they close frames with CR and LF. Changing a value here
 * changes what both sides send and what they recognise.
 */
using System.Text;


namespace Protocol
{
    public class ASTMConfig
    {
        /// <summary>
        /// Each backing field stays null until its property is first read or set. Setting null
        /// brings the default back on the next read.
        /// </summary>
        private byte[] _enq = null;

        private byte[] _stx = null;

        private byte[] _eot = null;

        private byte[] _ack = null;

        private byte[] _nak = null;

        private byte[] _etx = null;

        private byte[] _etb = null;

        private byte[] _cr = null;

        private byte[] _lf = null;


        /// <summary>
        /// Static, so one value is shared across the whole process, unlike the per-instance ENQ
        /// below.
        /// </summary>
        public static byte[] ENQTest
        {
            get
            {
                if (_enqtest == null)
                {
                    _enqtest = Encoding.ASCII.GetBytes("\x05");
                }
                return _enqtest;
            }
            set
            {
                _enqtest = value;
            }
        }

        /// <summary>
        /// Decodes ENQTest as ASCII, so any byte above 0x7F comes back as '?'.
        /// </summary>
        public static string ENQToStringTest
        {
            get
            {
                return Encoding.ASCII.GetString(ENQTest);
            }
        }

        private static byte[] _enqtest = null;

        /// <summary>
        /// ASCII ENQ, 0x05. The instrument sends it first, and the host answers it with ACK and
        /// starts collecting a transmission.
        /// </summary>
        public byte[] ENQ
        {
            get
            {
                if (_enq == null)
                {
                    _enq = Encoding.ASCII.GetBytes("\x05");
                }
                return _enq;
            }
            set
            {
                _enq = value;
            }
        }

        /// <summary>
        /// Each ToString view decodes the current bytes on every read. These views are what Run and
        /// Receive compare single received characters against.
        /// </summary>
        public string ENQToString
        {
            get
            {
                return Encoding.ASCII.GetString(ENQ);
            }
        }

        /// <summary>
        /// STX, 0x02, opens every frame and is the first byte of the host's frame buffer.
        /// </summary>
        public byte[] STX
        {
            get
            {
                if (_stx == null)
                {
                    _stx = Encoding.ASCII.GetBytes("\x02");
                }
                return _stx;
            }
            set
            {
                _stx = value;
            }
        }

        public string STXToString
        {
            get
            {
                return Encoding.ASCII.GetString(STX);
            }
        }

        /// <summary>
        /// EOT, 0x04, ends a transmission. The host then queues the collected frames and stops its
        /// loop.
        /// </summary>
        public byte[] EOT
        {
            get
            {
                if (_eot == null)
                {
                    _eot = Encoding.ASCII.GetBytes("\x04");
                }
                return _eot;
            }
            set
            {
                _eot = value;
            }
        }

        public string EOTToString
        {
            get
            {
                return Encoding.ASCII.GetString(EOT);
            }
        }

        /// <summary>
        /// ACK, 0x06, is the host's reply to ENQ and to each accepted frame.
        /// </summary>
        public byte[] ACK
        {
            get
            {
                if (_ack == null)
                {
                    _ack = Encoding.ASCII.GetBytes("\x06");
                }
                return _ack;
            }
            set
            {
                _ack = value;
            }
        }

        public string ACKToString
        {
            get
            {
                return Encoding.ASCII.GetString(ACK);
            }
        }

        /// <summary>
        /// NAK, 0x15, is the host's reply to a frame that is late, out of sequence or fails its
        /// checksum.
        /// </summary>
        public byte[] NAK
        {
            get
            {
                if (_nak == null)
                {
                    _nak = Encoding.ASCII.GetBytes("\x15");
                }
                return _nak;
            }
            set
            {
                _nak = value;
            }
        }

        public string NAKToString
        {
            get
            {
                return Encoding.ASCII.GetString(NAK);
            }
        }


        /// <summary>
        /// ETX, 0x03, comes right after a CR and closes a frame that completes its record.
        /// </summary>
        public byte[] ETX
        {
            get
            {
                if (_etx == null)
                {
                    _etx = Encoding.ASCII.GetBytes("\x03");
                }
                return _etx;
            }
            set
            {
                _etx = value;
            }
        }

        public string ETXToString
        {
            get
            {
                return Encoding.ASCII.GetString(ETX);
            }
        }

        //ETB (end-of-transmission-block) – hex 17 (This character is used to indicate 
        //that the message has been broken up into blocks for 
        //transmission)
        public byte[] ETB
        {
            get
            {
                if (_etb == null)
                {
                    _etb = Encoding.ASCII.GetBytes("\x17");
                }
                return _etb;
            }
            set
            {
                _etb = value;
            }
        }

        public string ETBToString
        {
            get
            {
                return Encoding.ASCII.GetString(ETB);
            }
        }

        /// <summary>
        /// CR LF closes every frame after its two checksum digits. The host waits for this pair
        /// before trying to parse.
        /// </summary>
        public byte[] CR
        {
            get
            {
                if (_cr == null)
                {
                    _cr = Encoding.ASCII.GetBytes("\r");
                }
                return _cr;
            }
            set
            {
                _cr = value;
            }
        }

        public string CRToString
        {
            get
            {
                return Encoding.ASCII.GetString(CR);
            }
        }

        public byte[] LF
        {
            get
            {
                if (_lf == null)
                {
                    _lf = Encoding.ASCII.GetBytes("\n");
                }
                return _lf;
            }
            set
            {
                _lf = value;
            }
        }

        public string LFToString
        {
            get
            {
                return Encoding.ASCII.GetString(LF);
            }
        }
    }
}
