/*
 * Sends and receives HL7 messages over TCP and runs a simple test server that handles one client
 * at a time. Messages use MLLP framing: 0x0B before the message, then 0x1C and CR after it.
 * SendClient, SendClientS and SendClientWithDialog each open a new socket to the configured port.
 * Each can read a welcome first, then sends, and can then read an acknowledgement through
 * fragmentRead, which keeps receiving until the gathered bytes form a full frame; the reply is
 * split into segments at CR. The server side binds the shared listening socket, reads each
 * client's framed message, raises DataRec and answers from the ACK template lines. The flags
 * serverSendwelcome and serverSendAcknowledg must be set the same on both peers, or one side
 * blocks waiting for data the other never sends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace HL7ECSLib.Connect
{
    public class IPNetSocket
    {
        /// <summary>
        /// Raised by both server loops once per received non-DICOM message, with the message text
        /// as the sender and null event args, so a handler must cast sender to string to get the
        /// data.
        /// </summary>
        public event EventHandler DataRec;
        /// <summary>
        /// Write-only. Rewrites every ACK template line in place, replacing "Test.vshost.exe" with
        /// a dot plus the value; for example, the value "Lab" turns "TQADIMapTest.vshost.exe" into
        /// "TQADIMap.Lab". After the first assignment that text is gone, so later assignments
        /// change nothing.
        /// </summary>
        public string EATitle
        {
            set
            {
                // Runs over the current template array, so it throws a NullReferenceException if
                // ACK was set to null first.
                for (int a = 0; a < _ack.Length; a++)
                {
                    _ack[a] = _ack[a].Replace("Test.vshost.exe", "." + value);
                }
            }
        }

        /// <summary>
        /// Listening socket, created with the instance and bound by StartServer or StartServerOLD.
        /// A socket can be bound only once, so only one server start works per instance.
        /// </summary>
        Socket _socket = new Socket(AddressFamily.InterNetwork,
                                         SocketType.Stream,
                                         ProtocolType.Tcp);
        /// <summary>
        /// Used as the destination port by the client send methods and as the listen port by the
        /// server methods; the default is 2575.
        /// </summary>
        public int port = 2575;
        /// <summary>
        /// When true, each client send reads one reply before sending, and the server sends the
        /// text "Welcome" to each client it accepts.
        /// </summary>
        public bool serverSendwelcome = false;
        /// <summary>
        /// When true, client sends wait for a reply after sending, and the server answers every
        /// non-DICOM message with the framed ACK lines.
        /// </summary>
        public bool serverSendAcknowledg = true;
        /// <summary>
        /// Controls the raw dumps in SendClientS and StartServer only; SendClient and
        /// StartServerOLD write their files whatever this is set to.
        /// </summary>
        public bool EnableLog = false;
        /// <summary>
        /// Prefix joined directly to the file name in SendClientS, so a folder needs its trailing
        /// separator; the other dumps ignore it.
        /// </summary>
        public string Logpath = String.Empty;
        /// <summary>
        /// Server reply templates, one HL7 segment per element, joined with CR before framing; null
        /// makes the server send a fixed two-line text instead.
        /// </summary>
        private string[] _ack = null;
        /// <summary>
        /// Lookup key passed to HL7ToXmlConverter.getValueFromXML, and also the literal text
        /// replaced in each template line with the value found.
        /// </summary>
        public string ACKTAG = "MSH.8";
        /// <summary>
        /// Size of the reply array in every client send. A reply that fills it exactly, or that
        /// fragmentRead copies back beyond it, is treated as an error.
        /// </summary>
        private const int BUFFERSIZE = 8192;

        /// <summary>
        /// Receive timeout in milliseconds for acknowledgement reads; when it expires, Receive
        /// throws a SocketException.
        /// </summary>
        private const int SocketReadTimeout = 7000;

        /// <summary>
        /// Framing bytes: the start byte leads the message, and the end byte followed by CR closes
        /// it; checkStartEnd and StripHL7Control compare bytes against these chars.
        /// </summary>
        private char START_BYTE = Convert.ToChar(0x0B);
        private char END_BYTE = Convert.ToChar(0x1C);
        private char END_LINE = Convert.ToChar(0x0D);

        /// <summary>
        /// Constructor
        /// </summary>
        public IPNetSocket()
        {
            // Default templates: an MSH header, an MSA accept line and one more line. None of them
            // contains the text "MSH.8", so with these defaults the ACKTAG substitution leaves
            // them unchanged.
            _ack = new string[]{"MSH|^~\\\\&|TQADIMapTest.vshost.exe|" +
                   "TQADIMapTest.vshost.exe|TQADK|TQA|||ACK|1|P|2.3.1||||||8859/1",
                   "MSA|AA|00634188523811638599|",
                   "RC|!|00634188523811638599|"
                   };
        }

        /// <summary>
        /// Returns and stores the array itself, so changes made by a caller to its elements, or by
        /// EATitle, are seen by both sides.
        /// </summary>
        public string[] ACK
        {
            get
            {
                return _ack;
            }
            set
            {
                _ack = value;
            }
        }

        /// <summary>
        /// Sends the message as ASCII through a TcpClient, then reads one reply of up to 8096
        /// bytes. The reply bytes are not decoded, and ack is returned as it was set at the top.
        /// </summary>
        public string[] SendTCPClient(string ip, int port, string message)
        {
            string[] ack = null;
            TcpClient tcpc = new TcpClient(ip, port);

            NetworkStream ns = tcpc.GetStream();

            ASCIIEncoding asen = new ASCIIEncoding();
            byte[] b = asen.GetBytes(message);
            ns.Write(b, 0, b.Length);
            ns.Flush();
            Console.WriteLine("Sender");
            byte[] buffer = new byte[8096];
            // Set after the write, so only the read is limited to seven seconds; if no reply
            // comes, Read throws an IOException.
            ns.ReadTimeout = SocketReadTimeout;
            int bytesRead = ns.Read(buffer, 0, buffer.Length);

            tcpc.Close();
            return ack;

        }

        /// <summary>
        /// True only for a buffer of at least three bytes that starts with 0x0B and whose last two
        /// bytes are 0x1C and CR. For example, {0x0B,'A',0x1C,0x0D} passes, while a frame still
        /// missing its CR fails, which makes the readers keep receiving.
        /// </summary>
        private bool checkStartEnd(byte[] buffer)
        {
            if(buffer != null && buffer.Length > 2)
            {
                byte buffer0 = buffer[0];
                byte bufferT = buffer[buffer.Length - 2];
                byte bufferTL = buffer[buffer.Length - 1];

                if (buffer0 == this.START_BYTE && bufferT == this.END_BYTE && END_LINE == bufferTL)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// On a complete frame, removes the start byte and the trailing end byte and CR from the
        /// caller's string and returns true. Otherwise the string is left unchanged and false is
        /// returned, with short input logged to the console.
        /// </summary>
        private bool StripHL7Control(ref string HL7)
        {
            string strippedHL7 = String.Empty;

            ASCIIEncoding asen = new ASCIIEncoding();
            // ASCII encoding gives exactly one byte per char, non-ASCII chars becoming '?', so
            // byte positions line up with string positions for the check below.
            byte[] b = asen.GetBytes(HL7);
            if (b == null)
            {
                Console.WriteLine("Error.StripHL7Control HL7 string is null");
                return false;
            }
            else if (b.Length == 0)
            {
                Console.WriteLine("Error.StripHL7Control HL7 string is empty");
                return false;
            }
            else if (b.Length < 3)
            {
                Console.WriteLine("Error.StripHL7Control HL7 string is below min length, current length={0}", b.Length);
                return false;
            }

            byte buffer0 = b[0];
            byte bufferT = b[b.Length - 2];
            byte bufferTL = b[b.Length - 1];
            Console.WriteLine("Info.StripHL7Control: {0:X2}, {1:X2}, {2:X2}", buffer0, bufferT, bufferTL);
            if (buffer0 == this.START_BYTE && bufferT == this.END_BYTE && END_LINE == bufferTL)
            {
                // Keeps Length-3 chars from index 1. For a framed string of length 10, chars 1 to
                // 7 remain, dropping the leading 0x0B and the closing 0x1C and CR.
                HL7 = HL7.Substring(1, (HL7.Length -3));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Dump HL7toSend to file
        /// </summary>
        /// <param name="file">file to dump the stream to, allows full file path</param>
        /// <param name="HL7toSend">data string to dump</param>
        public void DumpHL7(string file, string HL7toSend)
        {
            // Turns the text placeholders into real control bytes first, so a string built with
            // AddHL7TextControl is written as a true frame.
            HL7toSend = AddHL7Control(HL7toSend);
            try
            {
                // The constructor used here overwrites any existing file. Write errors are only
                // printed, so the caller cannot tell whether the dump succeeded.
                using (StreamWriter sw = new StreamWriter(file))
                {
                    sw.Write(HL7toSend);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:{0}, {1}",GetType(),ex.Message);
            }
        }
        /// <summary>
        /// Ops Start and End Byte on ;message 
        /// </summary>
        /// <param name="message"></param>
        public string AddHL7TextControl(string message)
        {
            // Wraps the message in readable placeholder tags, not control bytes. They become real
            // framing only when AddHL7Control runs, which DumpHL7, SendClientS and the server
            // reply do.
            return "<START_BYTE>" + message + "<END_BYTE>" + "<CR>";
        }
        private string AddHL7Control(string message)
        {
            // Replaces every placeholder tag, including any "<CR>" inside the message body, with
            // its control char. For example, "<START_BYTE>MSH<END_BYTE><CR>" becomes 0x0B, "MSH",
            // 0x1C, 0x0D.
            return message.Replace("<START_BYTE>", String.Format("{0}", START_BYTE)).Replace("<END_BYTE>", String.Format("{0}", END_BYTE)).Replace("<CR>", String.Format("{0}", END_LINE));
        }


        /// <summary>
        /// Reads the files and sends them to the server
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="path"></param>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public string[] SendFileToClient(string serverIP, string path, string[] fileNames)
        {

            // Each file is read whole into its own array, and the arrays are sent in file order as
            // separate messages over one connection.
            byte[] buffer = null;
            string[] ack = null;

            try
            {
                List<byte[]> buffers = new List<byte[]>();

                // Openes the file
                foreach (string fileName in fileNames)
                {
                    // The path and file name are joined with no separator, so path must end with
                    // one.
                    using (FileStream fs = new FileStream(path + fileName, FileMode.Open, FileAccess.Read))
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        // Checks the filelenght
                        long numBytes = new FileInfo(path + fileName).Length;
                        // The file length is cast to int, so a file over int.MaxValue bytes would
                        // give a wrong count.
                        buffer = br.ReadBytes((int)numBytes);
                        buffers.Add(buffer);
                    }
                }
                // Send to the server
                ack = SendClientWithDialog(serverIP, buffers);
            }
            catch (Exception exp)
            {
                // Read and send errors are printed and then rethrown unchanged to the caller; a
                // failed connect instead makes SendClientWithDialog return null.
                Console.WriteLine(exp.Message);
                throw;
            }
            return ack;
        }


        /// <summary>
        /// Connects to server and sends the data byte-arrays
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="buffers"></param>
        /// <returns></returns>
        public string[] SendClientWithDialog(string serverIP, List<byte[]> buffers)
        {
            // Holds the split reply of the latest acknowledged message; it stays null if
            // acknowledgements are off or nothing is read.
            string[] ack = null;
            // Sets the IP address and the port
            Console.WriteLine("Sent to {0}", serverIP);
            // IPAddress.Parse accepts only literal addresses, so a host name must first go through
            // GetIP.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(serverIP),
                                          port);

            // Create the socket
            Socket server = new Socket(AddressFamily.InterNetwork,
                                         SocketType.Stream,
                                         ProtocolType.Tcp);

            // Connects to the server
            try
            {
                server.Connect(ipe);
            }
            catch (SocketException)
            {
                Console.WriteLine("Unable to connect to server.");
                // A failed connect is reported only as a null return, the same value returned when
                // acknowledgements are switched off.
                return null;
            }
            Console.WriteLine("Send 'exit' to exit.");
            for (int i = 0; i < buffers.Count; i++)
            {
                // An empty array ends the whole loop, so any arrays after it in the list are never
                // sent.
                if (buffers[i].Length == 0) // No bytes
                    break;
                // receives welcome reply
                // receives feedback/ack 
                Byte[] bytes = new Byte[BUFFERSIZE];
                try
                {
                    // With welcomes on, one reply is read before every message, not just the
                    // first, so the server must send one each time.
                    if (serverSendwelcome)
                    {
                        int rece = server.Receive(bytes);
                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);
                        Console.WriteLine("Client welcome:{0}", dataR);
                        // Thrown as a plain Exception, which is not a SystemException, so it falls
                        // to the second catch below: it is logged, and the method does not
                        // rethrow.
                        if (rece == bytes.Length)
                            throw new Exception("Receive.Buffer to small");
                    }

                    // send part
                    server.Send(buffers[i]);

                    Console.WriteLine("SendClientWithDialog. Sendt.now");

                    // The reply array is new for each message. fragmentRead may fill it from
                    // several receives and returns the total length in rece.
                    if (serverSendAcknowledg)
                    {
                        server.ReceiveTimeout = SocketReadTimeout;
                        int rece = server.Receive(bytes);
                        bytes = fragmentRead(server, bytes, ref rece);

                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);
                        Console.WriteLine("Client Acknowledg:{0}, ({1},{2})", dataR, rece, bytes.Length);

                        // A full array is taken to mean the reply may have been cut off, so
                        // exactly 8192 bytes is rejected too.
                        if (rece == bytes.Length)  // Not all bytes was read, buffer to small
                            throw new SystemException("Receive.Buffer to small");
                        // Overwritten on each pass, so only the last message's reply segments are
                        // returned. The frame bytes are not removed, so the first element keeps
                        // 0x0B and the last holds 0x1C.
                        ack = dataR.Split(END_LINE);
                    }
                }
                catch (SystemException ex)
                {
                    // SocketException, including a receive timeout, derives from SystemException,
                    // so network failures land here: the socket is closed and the error is
                    // rethrown as a plain Exception carrying only the message text.
                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    throw new System.Exception(ex.Message);
                }
                catch (Exception ex)
                {
                    // Errors that are not SystemExceptions only close the socket and are logged;
                    // the loop then goes on to the next array.
                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    Console.WriteLine("Client not ready, to read [{0}]", ex.Message);
                }
            }

            // finish work
            server.Shutdown(SocketShutdown.Both);
            server.Close();

            return ack;

        }

        /// <summary>
        /// Connects to server and sends the data byte-array
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public string[] SendClient(string serverIP, byte[] buffer)
        {
            // Sends one byte array on a new connection and returns the acknowledgement split at
            // CR, or null when the connect fails or no reply is read.
            string[] ack = null;
            // Sets the IP address and the port
            Console.WriteLine("Sent to {0}", serverIP);
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(serverIP),
                                          port);

            // Create the socket
            Socket server = new Socket(AddressFamily.InterNetwork,
                                         SocketType.Stream,
                                         ProtocolType.Tcp);

            // Connects to the server
            try
            {
                server.Connect(ipe);
            }
            catch (SocketException)
            {
                Console.WriteLine("Unable to connect to server.");
                return null;
            }
            Console.WriteLine("Bytes.Send 'exit' to exit.");
            // The unconditional break at the end means the body runs at most once. An empty buffer
            // skips the send but the socket is still shut down.
            while (true)
            {
                if (buffer.Length == 0) // No bytes
                    break;
                // receives welcome reply
                // receives feedback/ack 
                Byte[] bytes = new Byte[BUFFERSIZE];
                try
                {
                    if (serverSendwelcome)
                    {
                        int rece = server.Receive(bytes);
                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);
                        Console.WriteLine("Client welcome:{0}", dataR);
                        if (rece == bytes.Length)
                            throw new Exception("SendClient Receive.Buffer to small");
                    }

                    // send part
                    try
                    {
                        // A small status file named with a new GUID is written to the working
                        // folder on every call, whatever EnableLog says; failing to write it does
                        // not stop the send.
                        Console.WriteLine("SendClient info: to rawB_ *.HL7");
                        string fileW = @"rawB_";
                        using (StreamWriter sw = new StreamWriter(fileW + Guid.NewGuid().ToString() + ".HL7", true))
                        {
                            sw.WriteLine("State:{0}", "NEW");
                            sw.WriteLine("Date:{0}", System.DateTime.Now);
                            sw.WriteLine("Bytes to write:{0}", buffer.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error on SendClient info: to rawB_ *.HL7, {0}", ex.Message);   
                    }
                    // The bytes are sent as given, so the caller must add any framing itself.
                    server.Send(buffer);

                    Console.WriteLine("SendClient. Sendt.now");

                    if (serverSendAcknowledg)
                    {
                        server.ReceiveTimeout = SocketReadTimeout;
                        int rece = server.Receive(bytes);
                        bytes = fragmentRead(server, bytes, ref rece);

                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);
                        Console.WriteLine("Client Acknowledg:{0}, ({1},{2})", dataR, rece, bytes.Length);

                        if (rece == bytes.Length)  // Not all bytes was read, buffer to small
                            throw new SystemException("Receive.Buffer to small");
                        // The frame bytes stay in the reply, unlike in SendClientS, which strips
                        // them before splitting.
                        ack = dataR.Split(END_LINE);
                    }
                }
                catch (SystemException ex)
                {
                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    throw new System.Exception(ex.Message);
                }
                catch (Exception ex)
                {

                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    Console.WriteLine("Client not ready, to read [{0}]", ex.Message);
                }
                break;
            }

            // finish work
            server.Shutdown(SocketShutdown.Both);
            server.Close();

            return ack;

        }

        /// <summary>
        /// Connects to server and sends the message string
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string[] SendClientS(string serverIP, string message)
        {
            // Sends one string on a new connection. The reply must be a complete frame: it is
            // unframed and returned split at CR, and a reply without framing is raised as an
            // error.
            string[] ack = null;
            // Sets the IP address and the port
            Console.WriteLine("Sent to {0}", serverIP);
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(serverIP),
                                          port);

            // Create the socket
            Socket server = new Socket(AddressFamily.InterNetwork,
                                         SocketType.Stream,
                                         ProtocolType.Tcp);

            // Connects to the server
            try
            {
                server.Connect(ipe);
            }
            catch (SocketException)
            {
                Console.WriteLine("Unable to connect to server.");
                return null;
            }
            Console.WriteLine("String.Send 'exit' to exit.");
            while (true)
            {
                // The literal message "exit" sends nothing and returns null after closing the
                // connection.
                if (message == "exit")
                    break;
                // receives welcome reply
                // receives feedback/ack 
                Byte[] bytes = new Byte[BUFFERSIZE];
                try
                {
                    if (serverSendwelcome)
                    {
                        int rece = server.Receive(bytes);
                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);
                        Console.WriteLine("Client welcome:{0}", dataR);
                        if (rece == bytes.Length)
                            throw new Exception("SendClientS Receive.Buffer to small");
                    }

                    // send part
                    message = AddHL7Control(message);
                    // Both socket buffers are set to 8192 bytes before the send; the log line
                    // prints the receive size.
                    server.SendBufferSize = BUFFERSIZE;
                    server.ReceiveBufferSize = BUFFERSIZE;
                    Console.WriteLine("Buffer size on send:{0}", server.ReceiveBufferSize);

                    // convert string to bytesteam
                    Byte[] dataRaw = Encoding.ASCII.GetBytes(message);
                    // Replaces the ASCII result byte by byte with each char's own code. Chars 128
                    // to 255 keep their value instead of becoming '?', while a char above 255
                    // makes Convert.ToByte throw OverflowException, a SystemException that is
                    // rethrown.
                    for (int i = 0; i < message.Length; i++)
                        dataRaw[i] = Convert.ToByte(message[i]);

                    try
                    {
                        // Writes the framed text and its raw bytes under Logpath with a new GUID
                        // name; a logging error is printed and the send goes ahead.
                        if (EnableLog)
                        {
                            using (StreamWriter sw = new StreamWriter(Logpath + "rawS_" + Guid.NewGuid().ToString() + ".HL7", true))
                            {
                                sw.WriteLine("state:{0}", "string");
                                sw.WriteLine("Date:{0}", System.DateTime.Now);
                                sw.WriteLine("Bytes to write:{0}, string={1}", dataRaw.Length, message.Length);
                                sw.WriteLine(message);
                                sw.WriteLine("CHAR");
                                foreach (byte a in dataRaw)
                                    sw.Write("{0}", Convert.ToChar(a));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error:{0}", ex.ToString());
                    }
                    // The caller must have placed the framing tags, usually with
                    // AddHL7TextControl, since only AddHL7Control runs on the message here.
                    server.Send(dataRaw, 0, dataRaw.Length, SocketFlags.None);

                    Console.WriteLine("SendClientS. Sendt.now");

                    if (serverSendAcknowledg)
                    {
                        server.ReceiveTimeout = SocketReadTimeout;
                        int rece = server.Receive(bytes);
                        bytes = fragmentRead(server, bytes, ref rece);

                        string dataR = Encoding.ASCII.GetString(bytes, 0, rece);

                        // Stripping comes before the size check, so dataR loses three chars while
                        // rece keeps the count of bytes received.
                        if (!StripHL7Control(ref dataR))
                            throw new SystemException("HL7 do not contain header and tail");

                        Console.WriteLine("Client Acknowledg:{0}, ({1},{2})", dataR, rece, bytes.Length);

                        // Compares the raw byte count, so a reply that fills all 8192 bytes is
                        // rejected even after a successful strip.
                        if (rece == bytes.Length)  // Not all bytes was read, buffer to small
                            throw new SystemException("Receive.Buffer to small");

                        // A reply whose last segment ends in CR before the end byte gives an empty
                        // final element; for example, "A\rB\r" splits into "A", "B" and "".
                        ack = dataR.Split(END_LINE);
                    }
                }
                catch (SystemException ex)
                {
                    // Logs the full exception before closing and rethrowing it as a plain
                    // Exception; the original type and stack trace are lost to the caller.
                    Console.WriteLine("error #11: {0}", ex.ToString());
                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    throw new System.Exception(ex.Message);
                }
                catch (Exception ex)
                {
                    server.Shutdown(SocketShutdown.Both);
                    server.Close();
                    Console.WriteLine("Client not ready, to read [{0}]", ex.Message);
                }
                break;
            }

            // finish work
            server.Shutdown(SocketShutdown.Both);
            server.Close();

            return ack;
        }


        /// <summary>
        ///  This method is made to ease load on the socket.
        ///  The dataread could be fragmented, try to read the remaining data.
        ///  The start and end should have the HL7 seperator characters.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="data"></param>
        private byte[] fragmentRead(Socket server, byte[] data, ref int receivedDataLength)
        {


            // Collects the chunks of a reply until they form a complete frame or the peer closes
            // the connection. It then copies them back into data and sets receivedDataLength to
            // the total.
            StringBuilder hl7Info = new StringBuilder();
            List<byte> readingBuffer = new List<byte>();
            int bytesRead = receivedDataLength;
            int firstReadLength = receivedDataLength;
            while (bytesRead > 0)
            {
                // Only the bytes just received are appended, because each later Receive overwrites
                // data from index 0.
                readingBuffer.AddRange(CopyArray<byte>(data, bytesRead));

                hl7Info.AppendLine(String.Format(".Second.ms={0}.{1}, Bytes= {2}, {3}", DateTime.Now.Second, DateTime.Now.Millisecond, bytesRead, Encoding.ASCII.GetString(data, 0, bytesRead)));

                // The -1 value ends the loop once the gathered bytes form a frame. Otherwise the
                // next Receive sets the count, and a return of 0 (peer closed) also ends the loop.
                bytesRead = -1;
                if (!checkStartEnd(readingBuffer.ToArray()))  // only try read if end byte or buffersize +1 chars missing
                    bytesRead = server.Receive(data);

            }

            // For example, a first read of 100 bytes with no closing bytes and a second read of 20
            // that ends in 0x1C and CR give a total of 120. A total larger than data makes
            // BlockCopy throw ArgumentException.
            Buffer.BlockCopy(readingBuffer.ToArray(), 0, data, 0, readingBuffer.ToArray().Length);
            receivedDataLength = readingBuffer.ToArray().Length;
            // A total different from the first read means more than one receive was needed, and
            // the log header says so.
            if (receivedDataLength != firstReadLength)
            {
                Console.WriteLine("Fragment read:");
                Console.WriteLine("{0}", hl7Info.ToString());
            }
            else
            {
                Console.WriteLine("One read:");
                Console.WriteLine("{0}", hl7Info.ToString());
            }
            return data;

        }

        /// <summary>
        /// Starts the Test server
        /// </summary>
        public void StartServer()
        {
            // Binds to every local IPv4 address on port and then serves clients forever, one at a
            // time. Bind and Listen sit outside the try, so their errors reach the caller.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Any, port);

            // Fails if _socket is already bound, so this cannot follow another server start on the
            // same instance.
            _socket.Bind(ipe);
            _socket.Listen(10);

            try
            {
                while (true)
                {
                    Console.WriteLine("Waiting for a client on IP {0}:,port {1}...", ipe.Address.ToString(), port);

                    // Blocks until a client connects; the next client is accepted only after this
                    // one is fully handled and closed.
                    Socket client = _socket.Accept();
                    IPEndPoint clientep = (IPEndPoint)client.RemoteEndPoint;
                    Console.WriteLine("Connected with {0} at port {1}", clientep.Address,
                                clientep.Port);
                    byte[] bytes = null;
                    if (serverSendwelcome)
                    {
                        string welcome = "Welcome";
                        bytes = Encoding.ASCII.GetBytes(welcome);
                        client.Send(bytes, bytes.Length, SocketFlags.None);                        
                    }

                    string dataR = String.Empty;
                    int datsize = 0;
                    if (client.Connected)
                    {
                        // The read array is sized to the client's receive buffer. Chunks are
                        // gathered separately in buffer, and bytes is replaced by the whole
                        // message afterwards.
                        bytes = new byte[client.ReceiveBufferSize];
                        try
                        {
                            Console.WriteLine("First.Looper:{0}", datsize);
                            System.Threading.Thread.Sleep(100);

                            // Each read waits up to 20 seconds; a timeout is caught below, leaving
                            // whatever was gathered in dataR.
                            client.ReceiveTimeout = 20000;
                            List<byte> buffer = new List<byte>();
                            // The stream takes ownership of the client socket, and reads end when
                            // the peer closes or the gathered bytes form a complete frame.
                            NetworkStream ns = new NetworkStream(client, true);
                            int receiveBytes = 0;
                            do
                            {
                                receiveBytes = ns.Read(bytes, 0, bytes.Length);

                                buffer.AddRange(CopyArray<byte>(bytes, receiveBytes));

                                dataR += System.Text.Encoding.ASCII.GetString(bytes, 0, receiveBytes); // equal to buffer.ToArray(). but slow code       
                                datsize += receiveBytes;
                            } while (receiveBytes > 0 && !checkStartEnd(buffer.ToArray()));

                            bytes = buffer.ToArray();
                            Console.WriteLine("Server:{0}, {1}", datsize, System.Text.Encoding.ASCII.GetString(bytes, 0, datsize));
                                                        
                            try
                            {
                                
                                // Appends a header and the raw message to dumper.txt in the
                                // working folder, not under Logpath.
                                if (EnableLog)
                                {
                                    using (FileStream stream = new FileStream("dumper.txt", FileMode.Append, FileAccess.Write))
                                    {
                                        BinaryWriter wr = new BinaryWriter(stream);
                                        wr.Write(System.Text.Encoding.ASCII.GetBytes(String.Format("Buffer size on recive:{0}, real={1}", client.ReceiveBufferSize, datsize)));
                                        wr.Write(bytes, 0, datsize);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Server.error:{0}", ex.Message);
                            }
                            Console.WriteLine("Looper:{0}/{1}", datsize, client.ReceiveBufferSize);
                            
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Server not ready, to read, {0}", ex.Message);
                        }
                    }

                    Console.WriteLine("Try Test HL7 Data");
                    bool isDICOM = false;
                    // Only messages longer than ten chars are checked; shorter ones go straight to
                    // the HL7 handling below.
                    if (dataR.Length > 10)
                    {
                        // A message whose first four bytes are 1, 0, 0, 0 is treated as DICOM, not
                        // HL7, and gets no DataRec or ACK.
                        Console.WriteLine("First:{0}", bytes[0]);
                        // Is DICOM Delarataion of Association
                        if (bytes[0] == 1 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
                        {
                            Console.WriteLine("DICOM Data");
                            isDICOM = true;

                            // For DICOM modal Test server;
                            switch (bytes[0])
                            {
                                case 0x11:
                                    bytes[0] = 0x02;
                                    bytes[5] = 0xBC;
                                    break;
                                case 0x04:
                                    bytes[5] = 0x54;
                                    break;
                                default:
                                    break;
                            }

                            // Sends the first datsize bytes of the received message back to the
                            // client as the DICOM reply.
                            client.Send(bytes, datsize, SocketFlags.None);
                        }
                    }

                    if (!isDICOM)
                    {
                        Console.WriteLine("HL7 Data");
                        // The sender argument carries the received text, with its framing bytes
                        // still in place.
                        if(DataRec != null)
                            DataRec(dataR,null);

                        if (serverSendAcknowledg)
                        {
                            // MSH
                            string rawMessage = "<TOP>try</TOP>";
                            try
                            {
                                // If conversion fails, the placeholder XML stays, so the lookup
                                // below runs on it instead.
                                rawMessage = HL7ToXmlConverter.ConvertToXml(dataR);
                            }
                            catch (System.Exception)
                            {
                                // not important
                            }
                            // The value read under ACKTAG is what replaces that tag's text in each
                            // template line.
                            string eaServer = HL7ToXmlConverter.getValueFromXML(rawMessage, ACKTAG);

                            string data = String.Format("serverSendAcknowledg{0}ServerDoneOK", END_LINE);
                            if (_ack != null)
                            {
                                data = String.Empty;
                                string end = String.Empty;
                                for (int i = 0; i < _ack.Length; i++)
                                {
                                    // Joins the lines with CR between them and none after the
                                    // last; for example, templates "A" and "B" give "A\rB" before
                                    // framing.
                                    data += end + _ack[i].Replace(ACKTAG, eaServer);
                                    end = END_LINE.ToString();
                                }
                            }
                            // The joined reply is wrapped in tags and then converted, so the
                            // client receives a complete frame that StripHL7Control accepts.
                            data = AddHL7TextControl(data);
                            data = AddHL7Control(data);
                            byte[] dataRaw = Encoding.ASCII.GetBytes(data);

                            client.Send(dataRaw, dataRaw.Length, SocketFlags.None);
                        }
                            
                    }
                    Console.WriteLine("Disconnected from {0}", clientep.Address);
                    client.Close();
                }
            }

            catch (Exception ex)
            {
                // Any error in the loop, such as a failed Accept or send, ends the server for good
                // after being logged.
                Console.WriteLine("Error:{0}, {1}", GetType(), ex.Message);
            }
        }

        /// <summary>
        /// Starts the Test server
        /// </summary>
        public void StartServerOLD()
        {
            // Older server loop with the same flow as StartServer, except that it decides where a
            // message ends from the read sizes instead of the framing bytes, and every error is
            // left to the caller.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Any, port);

            _socket.Bind(ipe);
            _socket.Listen(10);

            while (true)
            {
                Console.WriteLine("Waiting for a client on IP {0}:,port {1}...", ipe.Address.ToString(), port);

                Socket client = _socket.Accept();
                IPEndPoint clientep = (IPEndPoint)client.RemoteEndPoint;
                Console.WriteLine("Connected with {0} at port {1}", clientep.Address,
                            clientep.Port);
                byte[] bytes = null;
                if (serverSendwelcome)
                {
                    string welcome = "Welcome";
                    bytes = Encoding.ASCII.GetBytes(welcome);
                    client.Send(bytes, bytes.Length, SocketFlags.None);                    
                }

                string dataR = String.Empty;
                int datsize = -1;
                bool datInProgress = true;
                // Keeps reading while the client is connected. A read error only logs and tries
                // again, so a broken connection can repeat this loop.
                while (client.Connected)
                {
                    bytes = new byte[client.ReceiveBufferSize];
                    try
                    {
                        do
                        {
                            Console.WriteLine("First.Looper:{0}", datsize);
                            System.Threading.Thread.Sleep(100);
                            // A read that returns 0 (peer closed), or fewer bytes than the receive
                            // buffer holds, is taken as the end of the message.
                            datsize = client.Receive(bytes);

                            // Dump to seperate log
                            if (datsize == 0)
                                datInProgress = false;
                            else
                            {
                                Console.WriteLine("Server:{0}, {1}", datsize, System.Text.Encoding.ASCII.GetString(bytes, 0, datsize));

                                // Each chunk is appended to dumper.txt whether EnableLog is set or
                                // not.
                                using (FileStream stream = new FileStream("dumper.txt", FileMode.Append, FileAccess.Write))
                                {
                                    BinaryWriter wr = new BinaryWriter(stream);
                                    wr.Write(System.Text.Encoding.ASCII.GetBytes(String.Format("Buffer size on recive:{0}, real={1}", client.ReceiveBufferSize, datsize)));
                                    wr.Write(bytes, 0, datsize);
                                }

                                dataR += System.Text.Encoding.ASCII.GetString(bytes, 0, datsize); // equal to buffer.ToArray(). but slow code       
                                Console.WriteLine("Looper:{0}/{1}", datsize, client.ReceiveBufferSize);
                                if (datsize < client.ReceiveBufferSize)
                                    datInProgress = false;
                            }
                        }
                        while (datInProgress);


                        // Leaves the connection loop once a message is complete; the outer check
                        // then handles the text gathered in dataR.
                        if (!datInProgress)
                            break;
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Server not ready, to read");
                    }
                }

                Console.WriteLine("Try Test HL7 Data");
                bool isDICOM = false;
                if (dataR.Length > 10)
                {
                    // Here bytes holds only the last chunk received, and datsize only its length,
                    // so the DICOM check and echo use that final chunk.
                    Console.WriteLine("First:{0}", bytes[0]);
                    // Is DICOM Delarataion of Association
                    if (bytes[0] == 1 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
                    {
                        Console.WriteLine("DICOM Data");
                        isDICOM = true;

                        // For DICOM modal Test server;
                        switch (bytes[0])
                        {
                            case 0x11:
                                bytes[0] = 0x02;
                                bytes[5] = 0xBC;
                                break;
                            case 0x04:
                                bytes[5] = 0x54;
                                break;
                            default:
                                break;
                        }

                        // Echoes the last chunk back to the client as the DICOM reply.
                        client.Send(bytes, datsize, SocketFlags.None);
                    }
                }

                if (!isDICOM)
                {
                    Console.WriteLine("HL7 Data");
                    if (DataRec != null)
                        DataRec(dataR, null);

                    if (serverSendAcknowledg)
                    {
                        // MSH
                        string rawMessage = "<TOP>try</TOP>";
                        try
                        {
                            rawMessage = HL7ToXmlConverter.ConvertToXml(dataR);
                        }
                        catch (System.Exception)
                        {
                            // not important
                        }
                        string eaServer = HL7ToXmlConverter.getValueFromXML(rawMessage, ACKTAG);

                        string data = String.Format("serverSendAcknowledg{0}ServerDoneOK", END_LINE);
                        if (_ack != null)
                        {
                            data = String.Empty;
                            string end = String.Empty;
                            for (int i = 0; i < _ack.Length; i++)
                            {
                                data += end + _ack[i].Replace(ACKTAG, eaServer);
                                end = END_LINE.ToString();
                            }
                        }
                        data = AddHL7TextControl(data);
                        data = AddHL7Control(data);
                        byte[] dataRaw = Encoding.ASCII.GetBytes(data);

                        client.Send(dataRaw, dataRaw.Length, SocketFlags.None);
                    }
                       
                }
                Console.WriteLine("Disconnected from {0}", clientep.Address);
                client.Close();
            }
        }

        /// <summary>
        /// Returns the input unchanged if it is already a dotted IPv4 address. Otherwise it
        /// resolves the name through DNS and returns an IPv4 match from the results.
        /// </summary>
        public string GetIP(String sip)
        {
            if (IsValidIP(sip))
            {
                // do nothing
            }
            else
            {
                // Resolution errors for unknown names reach the caller.
                System.Net.IPAddress[] Addresses = System.Net.Dns.GetHostEntry(sip).AddressList;
                foreach (System.Net.IPAddress Address in Addresses)
                {
                    // Every IPv4 address found overwrites sip, so the last one in AddressList
                    // wins. IPv6 entries are logged and skipped, and with no IPv4 match the name
                    // comes back unchanged.
                    if (IsValidIP(Address.ToString()))
                    {
                        Console.WriteLine("Current IP:{0}", Address.ToString());
                        sip = Address.ToString();
                        continue;
                    }
                    Console.WriteLine("bad:{0}", Address.ToString());
                }
            }

            return sip;
        }
        public bool IsValidIP(string addr)
        {
            string pattern =
            @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";

            Regex check = new Regex(pattern);
            bool valid = false;
            if (addr == "")
            {
                valid = false;
            }
            else
            {
                valid = check.IsMatch(addr, 0);
            }
            return valid;
        }
        /// <summary>
        /// Returns a new array holding the first length elements of a; zero gives an empty array.
        /// </summary>
        private static T[] CopyArray<T>(T[] a, int length) where T : struct
        {
            T[] aout = new T[length];
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            // Copies size*length bytes. Buffer.BlockCopy works only on arrays of primitive types,
            // and throws ArgumentException when length is larger than a.
            Buffer.BlockCopy(a, 0, aout, 0, size * length);
            return aout;
        }
    }
}
