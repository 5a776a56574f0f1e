/*
 * Splits UTF-8 frames out of a receive buffer, checks each frame's two-byte checksum, reports
 * valid frames by event and builds an acknowledgement frame when the frame's Begin:Msg tag has 1
 * as its second number. Data drives the flow. It splits the decoded buffer on blank lines, and for
 * each record that has both Chksum markers it checks the shape of the End tag, parses the frame as
 * XML and compares the sent checksum bytes with CalcCheckSum. Frames that pass the shape check are
 * cut from the caller's buffer together with leading line breaks, whether or not they are valid.
 * find and getMsgId read the numbers from the Begin:Msg and End:Msg tags, and the End:Msg number
 * becomes the ACK's message id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Xml;

namespace AlvoVo {
    public class BM800Protocol {
        public LabPort comPort;

        /// <summary>
        /// The sender is the frame as UTF-8 bytes, raised only when its checksum matches. The args
        /// are empty.
        /// </summary>
        public event EventHandler LabProtocolData_Received;
        /// <summary>
        /// Raised after a frame passes the checksum test and its Begin:Msg tag has 1 as its second
        /// number. The sender is the acknowledgement frame as UTF-8 bytes, and the args are empty.
        /// </summary>
        public event EventHandler LabProtocolACK_DataReceived;
        public event EventHandler LabProtocolNAK_DataReceived;

        /// <summary>
        /// Returns the numbers of the first tag in record that matches tag, where each ? stands for
        /// a run of digits. For example, tag "&lt;!--:Begin:Msg:?:?:--&gt;" and text
        /// "&lt;!--:Begin:Msg:7:1:--&gt;" give [7, 1]. The key is the text before the first ?, and
        /// the match ends at the next occurrence of tag's last character.
        /// </summary>
        private List<int> find(string record, string tag) {
            string key = tag.Substring(0, tag.IndexOf("?"));
            int start = record.IndexOf(key);
            if (start == -1) return new List<int>();
            // If that character does not follow the key, last is -1 and the Substring below
            // throws.
            int last = record.IndexOf(tag.Substring(tag.Length-1, 1), start);
            
            string rec = record.Substring(start, last - start + 1);
            // Digits and line breaks are dropped so the shape can be compared with the tag minus
            // its ? marks. A mismatch, such as a letter in a number field, leaves the result
            // empty.
            string test = new string((rec.Where(t => !Char.IsDigit(t)).ToArray())).Replace("\r\n","").Replace("\n","").Replace("\r","");
            List<int> result = new List<int>();
            if (test == tag.Replace("?", "")) {
                string[] array = Regex.Split(rec, @"\D+");
                foreach (String str in array) {
                    if (!String.IsNullOrEmpty(str)) {
                        result.Add(int.Parse(str));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Computes two checksum bytes over the text strictly between the end of
        /// "&lt;!--:Begin:Chksum:1:--&gt;" and the start of "&lt;!--:End:Chksum:1:", so the numbers
        /// written in the End tag never feed into their own sum. If either marker is missing, both
        /// outputs stay 0.
        /// </summary>
        private void CalcCheckSum(string msg, out byte checksum1, out byte checksum2) {
            checksum1 = checksum2 = 0x00;
            string startchksum = "<!--:Begin:Chksum:1:-->";
            int start = msg.IndexOf(startchksum);
            int last = msg.IndexOf("<!--:End:Chksum:1:");
            if (start != -1 && last != -1) {
                start += startchksum.Length;
                string checkSumMsg = msg.Substring(start, last - start);
                byte checkSum1 = 0x00;
                byte checkSum2 = 0x00;
                // CRLF and lone CR become LF first, so a frame gives the same sums whichever line
                // ending it was sent with.
                checkSumMsg = checkSumMsg.Replace("\r\n", "\n");
                checkSumMsg = checkSumMsg.Replace("\r", "\n");
                for (int j = 0; j < checkSumMsg.Length; j++) {
                    // Each character adds its low 8 bits to the first sum, and the second sum adds
                    // the first sum after each step; both wrap modulo 256.
                    checkSum1 += (byte)checkSumMsg[j];
                    checkSum2 += checkSum1;
                }
                checksum1 = checkSum1;
                checksum2 = checkSum2;
                checksum1 = (byte)(checkSum1 - checkSum2);
                checksum2 = (byte)(checkSum2 - (checkSum1 + checkSum1));
                // The outputs end as (-s1 - s2) mod 256 and s2, the values set here and on the
                // next line. For "AB", s1 goes 65 then 131 and s2 goes 65 then 196, giving 185 and
                // 196.
                checksum1 = (byte)(-checkSum1 - checkSum2);
                checksum2 = checkSum2;
            }
        }

        /// <summary>
        /// Uses the same region, line-ending handling and running sums as CalcCheckSum, but the
        /// outputs are (s1 - s2) mod 256 and (s2 - 2*s1) mod 256. For "AB" (s1 = 131, s2 = 196)
        /// that gives 191 and 190.
        /// </summary>
        private void CalcCheckSum140614(string msg, out byte checksum1, out byte checksum2) {
            checksum1 = checksum2 = 0x00;
            string startchksum = "<!--:Begin:Chksum:1:-->";
            int start = msg.IndexOf(startchksum);
            int last = msg.IndexOf("<!--:End:Chksum:1:");
            if (start != -1 && last != -1) {
                start += startchksum.Length;
                string checkSumMsg = msg.Substring(start, last - start);
                byte checkSum1 = 0x00;
                byte checkSum2 = 0x00;
                checkSumMsg = checkSumMsg.Replace("\r\n", "\n");
                checkSumMsg = checkSumMsg.Replace("\r", "\n");
                for (int j = 0; j < checkSumMsg.Length; j++) {
                    checkSum1 += (byte)checkSumMsg[j];
                    checkSum2 += checkSum1;
                }
                checksum1 = checkSum1;
                checksum2 = checkSum2;
                checksum1 = (byte)(checkSum1 - checkSum2);
                checksum2 = (byte)(checkSum2 - (checkSum1 + checkSum1));
            }
        }

        /// <summary>
        /// Edits the caller's buffer in place, removing each processed frame. Returns true once the
        /// records have been scanned, whether or not any frame was found or valid, and false when
        /// an exception reaches the outer catch.
        /// </summary>
        public bool Data(List<byte> reciveBuffer) {
            try {
                string[] dataArray = null;
                try {
                    // Records are separated by a blank line, meaning two Environment.NewLine
                    // values in a row. If decoding or splitting throws, the whole buffer is tried
                    // as one record.
                    dataArray = Encoding.UTF8.GetString(reciveBuffer.ToArray()).Split(new[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.None);
                }
                catch (Exception ex) {
                    Console.WriteLine("{0}.try.fix.error #101 {1}, buffer={2} ", this.GetType(), ex.ToString(), reciveBuffer != null ? reciveBuffer.ToArray().Length : -1);
                    dataArray = new string[] { Encoding.UTF8.GetString(reciveBuffer.ToArray()) };
                }
                if (dataArray != null) {
                    Console.WriteLine("Now test= {0}", dataArray.Length);
                    foreach (string record in dataArray) {                 
                        int start = record.IndexOf("<!--:Begin:Chksum:1:-->");
                        int end = record.IndexOf("<!--:End:Chksum:1");

                        if (start != -1 && end != -1) {
                            // If a record's End marker has no closing '>' yet, the record is left
                            // in the buffer untouched.
                            int last = record.IndexOf(">", end);
                            if (last != -1) {
                                Console.WriteLine("{0}.treat={1}", this.GetType(), record);

                                List<int> msgid = find(record, "<!--:Begin:Msg:?:?:-->");
                                last += 1;
                                string test = record.Substring(end, last - end);
                                string test1 = new string((test.Where(t => !Char.IsDigit(t)).ToArray())).Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                                Console.WriteLine("StartPos={0}, EndPos={1}, {2}, [{3}]", start, end, test1, test);
                                // The End tag, stripped of digits and line breaks, must have
                                // exactly this shape with three number slots. A record that fails
                                // this test is not removed from the buffer.
                                if (test1 == @"<!--:End:Chksum::::-->") {
                                    string data = record.Substring(start, last - start);
                                    // The frame's byte offset and byte length in the buffer, taken
                                    // before any throw below, so that the frame alone is removed
                                    // even when characters before or in it take several bytes.
                                    string text = Encoding.UTF8.GetString(reciveBuffer.ToArray());
                                    // The buffer is decoded again here because frames handled
                                    // earlier in this call have already been cut out, which shifts
                                    // later offsets. IndexOf takes the first copy of the frame
                                    // text.
                                    start = Encoding.UTF8.GetByteCount(text.Substring(0, text.IndexOf(data)));
                                    last = Encoding.UTF8.GetByteCount(data);
                                    Console.WriteLine("{0}.prepare.show: {1}, {2}, {3}, {4} ", this.GetType(), start, last, reciveBuffer.Count, reciveBuffer.ToArray().ElementAt(start));
                                    try {
                                        XmlDocument xmlData = new XmlDocument();
                                        xmlData.XmlResolver = null;
                                        // If the frame fails to parse as XML, control jumps to the
                                        // catch below. The frame gets no event and no ACK, but it
                                        // is still cut from the buffer.
                                        xmlData.LoadXml(data);

                                        List<int> checkSums = new List<int>();
                                        // These are the End tag's numbers:
                                        // "<!--:End:Chksum:1:73:51:-->" gives [1, 73, 51]. The
                                        // byte casts below keep the low 8 bits, and a tag with
                                        // fewer numbers throws into the catch.
                                        string[] checkSumArray = Regex.Split(test, @"\D+");
                                        foreach (String str in checkSumArray) {
                                            if (!String.IsNullOrEmpty(str)) {
                                                checkSums.Add(int.Parse(str));
                                            }
                                        }
                                        // Fields 1 and 2 are the sender's checksum bytes.
                                        byte oldChecksum1 = (byte)checkSums[1];
                                        byte oldChecksum2 = (byte)checkSums[2];
                                        byte newChecksum1, newChecksum2;
                                        CalcCheckSum(data, out newChecksum1, out newChecksum2);
                                        Console.WriteLine("{0}.checksum: {1}, {2} = calc {3}, {4}", this.GetType(), oldChecksum1, oldChecksum2, newChecksum1, newChecksum2);
                                        // When the checksums differ, the frame is neither handed on
                                        // nor acknowledged.
                                        if (oldChecksum1 == newChecksum1 && oldChecksum2 == newChecksum2) {
                                            if (LabProtocolData_Received != null) {
                                                Console.WriteLine("{0}.SEND data event", this.GetType());
                                                // The data event is raised before the ACK is built.
                                                // If a handler throws, the catch logs it as an XML
                                                // error and no ACK is sent.
                                                LabProtocolData_Received(Encoding.UTF8.GetBytes(data), new EventArgs());
                                            } else {
                                                Console.WriteLine("{0}, LabProtocolData_Received is null", this.GetType());
                                            }

                                            // If the record has no Begin:Msg tag, or the tag has
                                            // fewer than two numbers, this line throws into the
                                            // catch after the data event has already been raised.
                                            if (msgid[1] == 1) {
                                                // Field 0, the "1" of "Chksum:1", is replaced by the
                                                // End:Msg id.
                                                checkSums[0] = getMsgId(record);
                                                byte cs1, cs2;
                                                string rcvStatus = "0";
                                                // This draft frame exists only to compute the
                                                // checksum. The summed region stops before
                                                // "<!--:End:Chksum:1:", so the 98:99 placeholders
                                                // don't count. With id 7 the summed text is
                                                // "\n<!--:Ack:Msg:7:0:-->\n"; with no End:Msg tag
                                                // the id is -1.
                                                string dataAck = String.Format("<!--:Begin:Chksum:1:-->\n<!--:Ack:Msg:{0}:{1}:-->\n<!--:End:Chksum:1:98:99:-->", checkSums[0], rcvStatus);
                                                CalcCheckSum(dataAck, out cs1, out cs2);
                                                byte[] ackMessage = Encoding.UTF8.GetBytes(
                                                    "<!--:Begin:Chksum:1:-->\n" +
                                                    String.Format("<!--:Ack:Msg:{0}:{1}:-->\n", checkSums[0], rcvStatus) +
                                                    String.Format("<!--:End:Chksum:1:{0}:{1}:-->", cs1, cs2)
                                                );
                                                if (LabProtocolACK_DataReceived != null) {
                                                    LabProtocolACK_DataReceived(ackMessage, new EventArgs());
                                                } else {
                                                    Console.WriteLine("{0}, LabProtocolACK_DataReceived is null", this.GetType());
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex) {
                                        Console.WriteLine("XML error: {0}", ex.Message);
                                        Console.WriteLine("XML:{0}", record);
                                    }

                                    int buffCount = reciveBuffer.Count;
                                    if (reciveBuffer.ToArray().ElementAt(start) != Convert.ToByte('<')) {
                                        for (int j = start; j < last; j++) {
                                            if (reciveBuffer.ToArray().ElementAt(j) == Convert.ToByte('<')) {
                                                int oldStart = start;
                                                start = j;
                                                last -= oldStart;
                                                break;
                                            }
                                        }
                                    }
                                    Console.WriteLine("{0}.Remove.show: {1}, {2}, {3} ", this.GetType(), start, last, reciveBuffer.Count);
                                    // Keeps the removed range inside the buffer; a frame that
                                    // ends the buffer is removed up to its last byte.
                                    if (start + last >= reciveBuffer.Count) {
                                        Console.WriteLine("{0}.Removedump:[{1}]", this.GetType(), Encoding.UTF8.GetString(reciveBuffer.ToArray()));
                                        last = reciveBuffer.Count - start;
                                    }
                                    Console.WriteLine("{0}.Remove:({1})", this.GetType(), Encoding.UTF8.GetString(reciveBuffer.ToArray(), start, last));
                                    reciveBuffer.RemoveRange(start, last);
                                    // Drops CR/LF pairs (or a lone CR or LF) left at the front after
                                    // the frame is cut out, as long as more than two bytes remain.
                                    while (checkRemove(reciveBuffer)) {
                                        if (reciveBuffer.ToArray().ElementAt(0) == Convert.ToByte('\r') || reciveBuffer.ToArray().ElementAt(0) == Convert.ToByte('\n')) {
                                            if (reciveBuffer.ToArray().ElementAt(1) == Convert.ToByte('\r') || reciveBuffer.ToArray().ElementAt(1) == Convert.ToByte('\n')) {
                                                Console.WriteLine("remove newline");
                                                reciveBuffer.RemoveRange(0, 2);
                                            }
                                            else reciveBuffer.RemoveAt(0);
                                        }
                                    }
                                    int buffCountRemove = reciveBuffer.Count;
                                    Console.WriteLine("Buffer: {0}, {1}, rest={2}", buffCount, buffCountRemove, Encoding.UTF8.GetString(reciveBuffer.ToArray()));
                                }
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex) {
                Console.WriteLine("{0}.error #100 {1}, buffer={2} ", this.GetType(), ex.ToString(), reciveBuffer != null ? reciveBuffer.ToArray().Length : -1);
                return false;
            }
        }

        /// <summary>
        /// Passes getMsgId a sample frame tail ending in "&lt;!--:End:Msg:7:0:--&gt;" and prints
        /// Id=7.
        /// </summary>
        private void test() {
            string record = "<p><n>ECT</n></p>\r\n                <p><n>aspt</n></p>\r\n                </tparams>\r\n                </sample>\r\n                <!--:End:Msg:7:0:-->\r\n                <!--:End:Chksum:1:73:51:-->";
            Console.WriteLine("Id={0}", getMsgId(record));
        }
        /// <summary>
        /// Returns the first number of the last "&lt;!--:End:Msg:" tag in record, or -1 when there
        /// is none. For "&lt;!--:End:Msg:7:0:--&gt;" the result is 7.
        /// </summary>
        public static int getMsgId(string record) {
            int last;
            int result = -1;
            // Scans suffixes from the end, so the first suffix that contains the marker starts
            // exactly at its last occurrence. The loop stops at index 1, so a marker at index 0 is
            // not found. If the tag up to the next "-->" holds no digits, numbers[0] throws.
            for (last = record.Length - 1; last > 0 && result < 0; last--) {
                string test = record.Substring(last, record.Length - last);
                if (test.IndexOf("<!--:End:Msg:") != -1) {
                    string rec = record.Substring(last, record.IndexOf("-->", last) + 3 - last);
                    List<int> numbers = new List<int>();
                    string[] array = Regex.Split(rec, @"\D+");
                    foreach (String str in array) {
                        if (!String.IsNullOrEmpty(str)) {
                            numbers.Add(int.Parse(str));
                        }
                    }
                    result = numbers[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the buffer has more than two bytes and starts with CR or LF. A
        /// buffer of two or fewer bytes is left alone even if it holds only line breaks.
        /// </summary>
        public static Boolean checkRemove(List<byte> bytes) {
            Boolean ret = false;
            if (bytes.Count > 2) {
                if (bytes.ToArray().ElementAt(0) == Convert.ToByte('\r') || bytes.ToArray().ElementAt(0) == Convert.ToByte('\n')) {
                    ret = true;
                }
            }
            return ret;
        }
    }
}
