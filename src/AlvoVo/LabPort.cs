/*
 * Wraps a SerialPort so that raw bytes go to a BM800Protocol parser and only complete messages
 * reach the owner. open configures and opens the port and hooks the serial events. On each
 * DataReceived, the available bytes are appended to _reciveBuffer and the whole list is passed to
 * the parser, which is created on the first data. The parser answers through two events: one
 * carries a reply that is written back to the instrument, and the other carries a complete
 * message. That message is copied into ReciveBuffer, optionally logged to a file and announced
 * through LabPort_DataReceived, after which the owner reads it through Bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using AlvoVo;

namespace AlvoVo
{
    public class LabPort : SerialPort
    {
        public string HEXCheckSum = "";
        public string LogPath = "";

        /// <summary>
        /// Messages are written to files only when this flag is set and the LogPath folder exists.
        /// </summary>
        public bool isLogPath = false;

        /// <summary>
        /// Typ zpravy, kterou jsme precetly
        /// - ukazuje, zda jde o XML nebo plain text + aj.
        /// </summary>
        public enum MessageType { unknown = 0, XML = 1, TEXT = 2, CRC = 3};
        private byte EOF = 3;
        private string Text=string.Empty;
        /// <summary>
        /// Raw bytes accumulate here across reads, and the list itself is handed to the parser.
        /// This class only ever appends to it.
        /// </summary>
        private List<byte> _reciveBuffer = new List<byte>();
        /// <summary>
        /// Holds only the last complete message reported by the parser.
        /// </summary>
        private List<byte> ReciveBuffer = new List<byte>();
        BM800Protocol bm800;

        //  Events

        public event SerialDataReceivedEventHandler LabPort_DataReceived;


        public event SerialPinChangedEventHandler LabPort_PinChanged;

        //  Methods
        public string[] getPorts() {
            return SerialPort.GetPortNames();
        }
        private void nt_used_open()
        {
            LabPort port = new LabPort
            {
                BaudRate = 9600,
                StopBits = StopBits.One,
                Parity = Parity.None, DataBits = 8,
                PortName = "COM1",
                Handshake = Handshake.None
            };
            port.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            port.ErrorReceived += new SerialErrorReceivedEventHandler(serialPort_ErrorReceived);

            port.Open();
            port.RtsEnable = true;
            port.DtrEnable = true;
        }
        /// <summary>
        /// Sets encoding, timeouts and handshake, attaches the handlers and raises RTS and DTR
        /// before opening. Baud rate, parity and bits must already be set. Each call attaches the
        /// handlers again.
        /// </summary>
        public void open(string portname)
        {

            Encoding = Encoding.UTF8;
            Handshake = Handshake.None;
            ReadTimeout = 5000;
            WriteTimeout = 5000;
            PortName = portname;
            DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            ErrorReceived += new SerialErrorReceivedEventHandler(serialPort_ErrorReceived);
            PinChanged += new SerialPinChangedEventHandler(labPort_PinChanged);
            RtsEnable = true;
            DtrEnable = true;

            

            try
            {
                Open();
            }
            catch (Exception ex)
            {
                // Any failure to open is rethrown with the original kept as the inner exception.
                throw new Exception("Select port", ex);
            }
        }

        void labPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if (LabPort_PinChanged != null)
                LabPort_PinChanged(sender, e);
        }

        void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public byte[] Bytes
        {
            get
            {
                return ReciveBuffer.ToArray();
            }
        }
        /// <summary>
        /// SerialPort raises this on a secondary thread, not the UI thread.
        /// </summary>
        void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            LabPort port = null;
            try
            {
                port = (LabPort)sender;
            }
            catch (Exception ex)
            {
                Console.WriteLine("DEBUG.0, {0}", ex.Message);
            }
            if (port != null)
            {
                try
                {
                    // The parser is created on the first data and bound to this port, so later
                    // reads reuse the same instance and its event subscriptions.
                    if (bm800 == null)
                    {
                        bm800 = new BM800Protocol();
                        bm800.comPort = port;
                        bm800.LabProtocolData_Received += new System.EventHandler(bm800_LabProtocolData_Received);
                        bm800.LabProtocolACK_DataReceived += new System.EventHandler(bm800_LabProtocolACK_DataReceived);
                    }
                    // Reads exactly the count available at this moment. A count of 0 gives an
                    // empty read, and the parser is still called.
                    int len = port.BytesToRead;
                    byte[] buf = new byte[len];
                    port.Read(buf, 0, len);
                    _reciveBuffer.AddRange(buf);
                    bm800.Data(_reciveBuffer);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} DEBUG.1: {1}", this.GetType(), ex.ToString());
                }
            }
        }

        /// <summary>
        /// The parser passes the reply bytes as sender, and they are written straight back to the
        /// port. Nothing is written when sender is not a byte array.
        /// </summary>
        private void bm800_LabProtocolACK_DataReceived(object sender, EventArgs e)
        {
            byte[] buffer = sender as byte[];
            bool isCompleted = false;
            if (bm800 != null && bm800.comPort != null && buffer != null) { 
                bm800.comPort.Write(buffer, 0, buffer.Length);
                isCompleted = true;
            }
            if (isCompleted)
            {
                Console.WriteLine("bm800_LabProtocolACK_DataReceived: {0}", Encoding.UTF8.GetString(buffer));
            }
            else
            {
                Console.WriteLine("bm800_LabProtocolACK_DataReceived.NOP");
            }
       
        }

        /// <summary>
        /// The complete message arrives as sender. It is stored only while something subscribes to
        /// LabPort_DataReceived, and a sender that is not a byte array makes the cast throw, which
        /// is logged.
        /// </summary>
        private void bm800_LabProtocolData_Received(object sender, EventArgs e)
        {
            if (LabPort_DataReceived != null)
                try
                {
                    ReciveBuffer.Clear();
                    ReciveBuffer.AddRange((byte[])sender);
                    // Each message goes to its own data_ file named with a new GUID, so earlier
                    // logs are never overwritten.
                    if (isLogPath && System.IO.Directory.Exists(LogPath))
                        ByteArrayToFile(String.Format("{0}\\data_{1}.log", LogPath, Guid.NewGuid()), ReciveBuffer.ToArray());                        
                    LabPort_DataReceived(this, null);
                        
                }
                catch (Exception ex)
                {
                    Console.WriteLine("DEBUG.2: {0}", ex.Message);
                }
        }
        /// <summary>
        /// Creates or overwrites the file with the bytes. On failure it prints the exception and
        /// returns false.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                System.IO.FileStream _FileStream =
                   new System.IO.FileStream(_FileName, System.IO.FileMode.Create,
                                            System.IO.FileAccess.Write);
                // Writes a block of bytes to this stream using data from
                // a byte array.
                _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
                // close file stream
                _FileStream.Close();
                return true;
            }
            catch (Exception _Exception)
            {
                Console.WriteLine("Exception caught in process: {0}",
                                  _Exception.ToString());
            }
            return false;
        }
        /// <summary>
        /// Characters outside ASCII are encoded as question marks.
        /// </summary>
        public static byte[] ToByteArray(String str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(str);
        }
        public bool getCOMData(byte[] rawdata, ref byte[] databytes, ref MessageType messageType)
        {
    
            try
            {
                if (rawdata.Length > 1)
                {
                    string str = Encoding.ASCII.GetString(rawdata);
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
    }
}
