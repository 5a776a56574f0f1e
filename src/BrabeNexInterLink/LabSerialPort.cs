/*
 * Extends SerialPort to assemble STX/ETX framed data from the line and hand each complete frame to
 * subscribers. open(portname) configures and opens the port and wires the base DataReceived,
 * ErrorReceived and PinChanged events to private handlers. serialPort_DataReceived appends
 * incoming bytes to an assembly buffer. At each ETX it moves the two checksum characters into
 * HEXCheckSum, copies the payload into the buffer that Bytes exposes, optionally writes it to a
 * log file and raises LabPort_DataReceived. Subscribers must read Bytes and HEXCheckSum inside
 * that event, because the next frame overwrites both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Ports;

namespace BrabeNexInterLink
{
    class MessageFrame
    {
        public int start;
        public int end;
        public int len;
        public bool Valid = true;
        public byte[] crc = new byte[8];
    }

    public class LabSerialPort : SerialPort
    {
        /// <summary>
        /// Holds the two characters that came just before ETX in the last complete frame. It is set
        /// before LabPort_DataReceived is raised and stays empty until the first frame.
        /// </summary>
        public string HEXCheckSum = "";

        public enum MessageType {unknown, XML, TEXT, CRC }
        private byte EOF = 3;
        string Text = string.Empty;
        /// <summary>
        /// A frame is written to a file only when isLogPath is true and LogPath names a directory
        /// that exists at the moment the frame completes.
        /// </summary>
        public string LogPath = "";
        public bool isLogPath = false; 
        /// <summary>
        /// Assembly buffer that keeps bytes across DataReceived calls until an ETX arrives; it is
        /// cleared after every frame, including frames too short to carry a checksum.
        /// </summary>
        private List<byte> _reciveBuffer = new List<byte>();
        private List<byte> ReciveBuffer = new List<byte>();
        public event SerialDataReceivedEventHandler LabPort_DataReceived;
        public event SerialPinChangedEventHandler LabPort_PinChanged;

        public string[] getPorts()
        {
            return SerialPort.GetPortNames();
        }

        void open()
        {
            LabSerialPort COMPort = new LabSerialPort();
            COMPort.BaudRate = 9600;
            COMPort.StopBits = StopBits.One;
            COMPort.Parity = Parity.None;
            COMPort.DataBits = 8;
            COMPort.PortName = "COM1";
            COMPort.Handshake = Handshake.None;
            COMPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            COMPort.ErrorReceived += new SerialErrorReceivedEventHandler(serialPort_ErrorReceived);
            COMPort.Open();
            COMPort.RtsEnable = true;
            COMPort.DtrEnable = true;
        }

        /// <summary>
        /// Sets UTF-8 text encoding, no handshake and 5000 ms read and write timeouts, then
        /// subscribes the internal handlers before opening. The handlers are attached on every
        /// call, so calling it twice on one instance subscribes them twice. A failure in Open is
        /// rethrown as an Exception with the message "Select port" and the original exception
        /// inside it.
        /// </summary>
        public void open(string portname)
        {
            Encoding =UTF8Encoding.UTF8;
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
            catch (Exception e)
            {

                throw new Exception("Select port", e);
            }

        }

        // main interface to serial COM port data event
        void labPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if (LabPort_PinChanged != null)
                LabPort_PinChanged(sender, e);
        }

        void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns a new array copied from the payload of the last frame, without STX, checksum
        /// characters or ETX, so the caller can keep it after later frames arrive.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return ReciveBuffer.ToArray();
            }
        }

        /// <summary>
        /// Runs on the thread SerialPort uses for its events, and so do the LabPort_DataReceived
        /// subscribers it calls.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            LabSerialPort port = null;

            try
            {
                port = (LabSerialPort)sender;

            }catch(Exception er0){

                Console.WriteLine("DEBUG.0, {0}",er0.Message);
            }

            if (port != null)
            {
                try
                {
                    // Only the bytes available now are read; a frame split across several events
                    // is completed later, because _reciveBuffer keeps the earlier part.
                    int bytes = port.BytesToRead;

                    byte[] buffer = new byte[bytes];

                    port.Read(buffer, 0, bytes);

                    // Each byte is added as it is scanned, so a frame is cut at its own ETX and
                    // the bytes after it in the same chunk start the next frame.
                    foreach (var _byte in buffer)
                    {
                        _reciveBuffer.Add(_byte);
                        switch (_byte)
                        {
                            // STX is only logged and does not clear the assembly buffer, so any
                            // bytes that arrived before it stay at the front of the frame.
                            case 0x02:

                                Console.WriteLine("Buffer contain STX");

                                break;

                            case 0x03:

                                // a frame needs at least STX, two checksum characters and ETX
                                if (_reciveBuffer.Count < 4)
                                {
                                    Console.WriteLine("Buffer contain ETX, frame too short: {0} bytes", _reciveBuffer.Count);
                                    _reciveBuffer.Clear();
                                    break;
                                }

                                // For the frame 02 'A' 'B' '7' 'D' 03 the count is 6, and indexes
                                // 3 and 4 give "7D".
                                HEXCheckSum = "" + (char)_reciveBuffer[_reciveBuffer.Count - 3] + (char)_reciveBuffer[_reciveBuffer.Count - 2];

                                // remove STX and ETX with add HEXCheckSum
                                _reciveBuffer.RemoveAt(0);
                                _reciveBuffer.RemoveAt(_reciveBuffer.Count - 1);
                                _reciveBuffer.RemoveAt(_reciveBuffer.Count - 1);
                                _reciveBuffer.RemoveAt(_reciveBuffer.Count - 1);

                                // ReciveBuffer is replaced only here, so Bytes keeps returning the
                                // previous frame while the next one is being assembled.
                                ReciveBuffer.Clear();
                                ReciveBuffer.AddRange(_reciveBuffer);

                                if (isLogPath && Directory.Exists(LogPath))
                                  ByteArrayToFile(string.Format("{0}\\data_{1}.log", LogPath, Guid.NewGuid()), _reciveBuffer.ToArray());

                                _reciveBuffer.Clear();

                                Console.WriteLine("Buffer contain ETX, checksum={0}",HEXCheckSum);

                                if (LabPort_DataReceived != null)
                                {
                                    try
                                    {
                                        // The original sender and arguments are passed on, so
                                        // handlers can cast sender to LabSerialPort to read Bytes.
                                        // An exception from a handler is logged here, and scanning
                                        // of the rest of the chunk goes on.
                                        LabPort_DataReceived(sender, e);
                                    }
                                    catch (Exception er2)
                                    {
                                        Console.WriteLine("DEBUG.2: {0}", er2.Message);

                                    }
                                }

                                break;
                        }
                    
                    }

                }catch(Exception er1){

                    Console.WriteLine("DEBUG.1: {0}", er1.Message);
                }
            }
        }


        /// <summary>
        /// Writes the given byte array to the give file 
        /// and overwrites this file if exists.
        /// </summary>
        /// <param name="_FileName">the file to write to</param>
        /// <param name="_ByteArray">the bytearray to write to the file</param>
        /// <returns>returns a bool indicating the success of the writing process</returns>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                // Open file for writing
                System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // Writes a block of bytes to this stream using data from
                // a byte array.
                _FileStream.Write(_ByteArray, 0, _ByteArray.Length);

                // close file stream
                _FileStream.Close();

                return true;
            }
            catch (Exception e)
            {
                // Error
                Console.WriteLine("Exception caught in process: {0}", e.ToString());
            }
            // error occured, return false
            return false;
        }

        /// <summary>
        /// Uses ASCII encoding, so any character above 127 becomes a '?' byte.
        /// </summary>
        public static byte[] ToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

            return encoding.GetBytes(str);
        }

        public bool getCOMData(byte[] rawdata, ref byte[] databytes, ref MessageType messageType)
        {
            try
            {
                if (rawdata.Length > 1)
                {
                    string bString = Encoding.ASCII.GetString(rawdata);
                }
            }
            catch (Exception)
            {
            }

            return true;
        }
    }
}
