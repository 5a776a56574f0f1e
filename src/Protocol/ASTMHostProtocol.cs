/*
 * Plays the receiving side of an ASTM-style link over a socket. Run reads one byte at a time and
 * hands ENQ, STX and EOT to RespondENQ, RespondSTX and RespondEOT. ENQ is acknowledged, starts a
 * new frame list and expects frame 1. STX reads one frame, checks its number and checksum, and
 * answers ACK or NAK. EOT moves the list into DataQueue, raises OnDataReady and stops Run.
 * _ackFrameNumber, _dataFrames and blockMode carry state between these calls, so the order ENQ,
 * then STX frames, then EOT is required.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace Protocol
{
    public class ASTMHostProtocol
    {
        private Socket _socket = null;
        private IByteStream _stream = null;
        /// <summary>
        /// Only RespondEOT clears this flag, so one Run call handles a single transmission, and a
        /// later Run on the same object returns at once.
        /// </summary>
        private bool _isRunning = true;

        private ASTMDataQueue _dataQueue = null;
        private List<ASTMDataFrame> _dataFrames = null;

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

        public ASTMDataQueue DataQueue
        {
            get
            {
                if (_dataQueue == null)
                {
                    _dataQueue = new ASTMDataQueue();
                }
                return _dataQueue;
            }
        }

        /// <summary>
        /// Frame number the next STX frame must carry; it is -1 outside a transmission.
        /// </summary>
        private int _ackFrameNumber = -1;

        /// <summary>
        /// Number of ETB-ended frames in a row so far. A nonzero value makes ConstructDataFrame
        /// prefix the next frame's Data.
        /// </summary>
        private int blockMode = 0;

        public event EventHandler OnHostProtocolNotification;
        public event EventHandler OnDataReady;

        /// <summary>
        /// A null socket is caught and only logged here, leaving _socket and _stream null.
        /// </summary>
        public ASTMHostProtocol(Socket socket)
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
                Console.WriteLine("ASTMHostProtocol->ASTMHostProtocol thrown exception");
            }
        }

        /// <summary>
        /// Must run before any STX, because it creates the list that accepted frames are added to
        /// and sets the number the first frame must carry.
        /// </summary>
        public void RespondENQ()
        {
            _socket.Send(this.Config.ACK);
            _ackFrameNumber = 1;
            _dataFrames = new List<ASTMDataFrame>();
            Console.WriteLine("Set frame to 1");

            if (OnHostProtocolNotification != null)
            {
                OnHostProtocolNotification(this, new HostNotificationEventArgs(HostNotification.PACKET_ENQ_RECEIVED, null));
            }
        }
        /// <summary>
        /// Called right after Run has consumed STX. Both buffers start with that STX, so
        /// ConstructDataFrame and the checksum slice see the whole frame.
        /// </summary>
        public void RespondSTX()
        {
            string message = this.Config.STXToString;
            bool received = false;
           
            ASTMDataFrame dataFrame = null;
            // ConstructDataFrame changes blockMode for the frame it returns; a rejected frame puts
            // it back.
            int blockModeBefore = blockMode;
            List<byte> dataFrameAsBytes = new List<byte>();
            dataFrameAsBytes.AddRange(this.Config.STX);

            var sw = new Stopwatch();
            sw.Start();

            // Reads until ConstructDataFrame returns a frame or 2000 ms have passed. The time is
            // checked between reads.
            while(!received == true && sw.ElapsedMilliseconds < 2000)
            {
                byte b = _stream.NextByte();
                
                if(b == this.Config.ETB[0])//End of transmission block
                {
                   Console.WriteLine("vent. debug");
                }

                dataFrameAsBytes.Add(b);
                message += Encoding.ASCII.GetString(new byte[] { b })[0];

                // Rebuilt after every byte; it returns null until the buffer ends in CR LF and
                // parses as a frame.
                dataFrame = this.ConstructDataFrame(message, dataFrameAsBytes);

                if (dataFrame != null)
                {
                    received = true;
                }
            }

            sw.Stop();
            // No complete frame arrived in time, so NAK is sent without notification. blockMode is
            // unchanged, because only a returned frame moves it.
            if (dataFrame == null)//if frame has not been constructed
            {                
                _socket.Send(this.Config.NAK);
            }            
            else
            {  
                bool isCheckSumCorrect = false;
                
                // The sum covers the received frame number, data and CR ETX or ETB, taken modulo
                // 256. Example: frame 1 with data "A" gives 0x31+0x41+0x0D+0x03 = 0x82.
                byte[] bytes = dataFrameAsBytes.Skip(1).Take(dataFrameAsBytes.Count - 5).ToArray();
                
                int chkSum = 0;
                
                foreach(byte b in bytes)
                {
                    chkSum += b;
                }

                if (chkSum % 256 == dataFrame.Checksum)//verify checksum
                {
                    isCheckSumCorrect = true;
                }

                Console.WriteLine("k={0}=={1}", (chkSum % 256).ToString("X"), dataFrame.Checksum.ToString("X"));
                
                // An out-of-sequence frame or a wrong checksum gets NAK and is not stored, so a
                // resend with the expected number can still be accepted.
                if (dataFrame == null || dataFrame.FrameNumber != _ackFrameNumber || !isCheckSumCorrect)
                {
                    blockMode = blockModeBefore;
                    _socket.Send(this.Config.NAK);

                    //notify host
                    if (OnHostProtocolNotification != null)
                    {
                        OnHostProtocolNotification(this, new HostNotificationEventArgs(HostNotification.PACKET_STX_NAK, null));
                    }
                }
                else// succesfulyl read DataFrame
                {
                    // Only an accepted frame advances the expected number, through
                    // FrameNumberGenerator.
                    _ackFrameNumber = FrameNumberGenerator.GetNextFrameNumber(_ackFrameNumber);
                    // Data is wrapped in a fixed opening and closing tag plus a newline before it
                    // is stored, so DequeueData's joined text has one wrapped line per frame.
                    dataFrame.Data = "<35039F>" + dataFrame.Data + "</35039F>" + Environment.NewLine;
                    _dataFrames.Add(dataFrame);
                    // ACK is sent after the frame is stored, and the notification carries the
                    // frame itself.
                    this._socket.Send(this.Config.ACK);

                    //notify host
                    if (OnHostProtocolNotification != null)
                    {
                        OnHostProtocolNotification(this, new HostNotificationEventArgs(HostNotification.PACKET_STX_RECEIVED, dataFrame));
                    }
                }
            }
        }
        /// <summary>
        /// Hands the current list to DataQueue and clears the field. The next ENQ therefore builds
        /// a fresh list, and the queued list is not touched again. OnDataReady is raised with null
        /// EventArgs.
        /// </summary>
        public void RespondEOT()
        {
            _ackFrameNumber = -1;

            DataQueue.Enqueue(_dataFrames);
            _dataFrames = null;

            
            //notify host
            if (OnHostProtocolNotification != null)
            {
                OnHostProtocolNotification(this, new HostNotificationEventArgs(HostNotification.PACKET_EOT_RECEIVED, null));
            }
            if (OnDataReady != null)
            {
                OnDataReady.Invoke(this, null);
            }
            
            _isRunning = false;
        }

        /// <summary>
        /// Reads bytes one at a time and dispatches on ENQ, STX and EOT until RespondEOT stops the
        /// loop; throws a SocketException when the peer closes.
        /// </summary>
        public void Run()
        {
            // Every branch clears message, so it never holds more than one character, and each
            // comparison tests one byte against one control character.
            string message = "";
            while (_isRunning == true)
            {
                byte b = _stream.NextByte();
                message += Encoding.ASCII.GetString(new byte[] { b })[0];

                if (message == this.Config.ENQToString)
                {
                    message = "";
                    RespondENQ();
                }
                else if (message == this.Config.STXToString)
                {
                    message = "";
                    RespondSTX();
                }
                else if (message == this.Config.EOTToString && _dataFrames != null)
                {
                    message = "";
                    RespondEOT();
                }
                else
                {
                    // Any other byte outside a frame, and EOT outside a transmission, is dropped.
                    message = "";
                }
            }
        }
        /// <summary>
        /// Parses a frame laid out as STX, a frame-number digit, data, CR ETX or ETB, two hex
        /// checksum digits, then CR LF. Example: STX '1' 'A' CR ETX '8' '2' CR LF loses STX, CR LF,
        /// '1', '82' and then CR ETX, leaving Data "A", FrameNumber 1 and Checksum 0x82. Returns
        /// null for any incomplete or malformed buffer, and changes blockMode only when it returns
        /// a frame.
        /// </summary>
        private ASTMDataFrame ConstructDataFrame(string dataFrameString, List<byte> dataFrameBytes)
        {
            if (!dataFrameString.StartsWith(Config.STXToString))
            {
                return null;
            }
            dataFrameString = dataFrameString.Remove(0, Config.STXToString.Length);

            if (!dataFrameString.EndsWith(Config.CRToString + Config.LFToString))
            {
                return null;
            }
            if (dataFrameBytes.Count < 4)
            {
                return null;
            }
            // The checksum digits sit just before the final CR LF in the raw bytes.
            byte highCheckDigit = dataFrameBytes.ElementAt(dataFrameBytes.Count - 4);
            byte lowCheckDigit = dataFrameBytes.ElementAt(dataFrameBytes.Count - 3);

            // Two hex digits: the characters '8' and '2' give 0x82. Anything else gives -1, which
            // matches no sum.
            int checksum = Uri.IsHexDigit((char)highCheckDigit) && Uri.IsHexDigit((char)lowCheckDigit) ? Uri.FromHex((char)highCheckDigit) * 16 + Uri.FromHex((char)lowCheckDigit) : -1;


            int length = (Config.CRToString + Config.LFToString).Length;
            dataFrameString = dataFrameString.Remove(dataFrameString.Length - length, length);

            // frame number, at least one character and the two checksum characters
            if (dataFrameString.Length < 4)
            {
                return null;
            }

            ASTMDataFrame dataFrame = new ASTMDataFrame();

            int frameNumber = -1;
            try
            {
                // Only one character is parsed, so a frame number is a single digit. A non-digit
                // leaves -1.
                frameNumber = Int32.Parse(dataFrameString[0].ToString());
            }
            catch
            {
                Console.WriteLine("ConstructDataFrame.Int32.Parse failed when validating a data frame");
            }
            
            dataFrame.FrameNumber = frameNumber;            

            dataFrameString = dataFrameString.Remove(0, 1);
            dataFrame.Checksum = checksum;

            dataFrameString = dataFrameString.Remove(dataFrameString.Length - 2, 2);

            // Read before the terminator is removed, so ETB frames can be told apart from ETX
            // frames.
            byte lastCharacterInData = (byte)dataFrameString.Substring(dataFrameString.Length - 1, 1)[0];

            if (!dataFrameString.EndsWith(Config.CRToString + Config.ETXToString) && !dataFrameString.EndsWith(Config.ETBToString))
            {
                return null;
            }

            // An ETB frame ends in ETB alone, without the CR of an ETX frame.
            length = (lastCharacterInData == this.Config.ETB[0] ? Config.ETBToString : Config.CRToString + Config.ETXToString).Length;
            if (dataFrameString.Length < length)
            {
                return null;
            }
            dataFrameString = dataFrameString.Remove(dataFrameString.Length - length, length);

            // Example, a record split over two frames: the first frame ends in ETB, keeps its data
            // unchanged and raises blockMode to 1. The second ends in CR ETX, gets Data
            // "C|1|REM1|" followed by its text, and sets blockMode back to 0.
            if (blockMode > 0)
            {
                dataFrame.Data = string.Format("C|1|REM{0}|{1}", blockMode, dataFrameString);
            }
            else
            {
                dataFrame.Data = dataFrameString;
            }

            if (lastCharacterInData == this.Config.ETB[0])
            {
                blockMode++;
            }
            else
            {
                blockMode = 0;
            }
            return dataFrame;
        }
    }
}
