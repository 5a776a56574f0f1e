/*
 * Builds HL7 order messages for imaging studies from the patient and study fields held on a
 * DICOMBase instance, sends them over an IPNetSocket, and can also write the same data to local
 * text and tag files. SendHL7Data takes a template HL7Item and overlays fixed field mappings built
 * from the instance, plus any dynamic tags added through AddDynamicTags. It then appends lines for
 * mapped segments the template lacks and passes the messages to sendTOMod, which joins each
 * message's lines and sends them. SendHL7Delete takes the same path with a cancel mapping. Dynamic
 * tags stay on the instance across sends until ClearDynamicTagList is called.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using HL7ECSLib.Connect;

namespace HL7ECSLib
{
    /// <summary>
    /// 
    /// </summary>
    public class DICOMBase
    {
     /// <summary>
     /// Executable name taken from the path: lowercased, startup directory removed, ".exe" removed.
     /// For C:\Apps\Viewer.exe started from C:\Apps this gives "\viewer", keeping the leading
     /// separator. Only the parameterless constructor copies it into NPID.
     /// </summary>
     private string app = Application.ExecutablePath.ToLower().Replace(Application.StartupPath.ToLower(), "").Replace(".exe", "");
     #region public static fields

     /// <summary>
     /// Field key for the message control ID. It is used both to read the ID back in sendTOMod and
     /// to stamp a fresh ID in SendHL7Data.
     /// </summary>
     private const string MessageControlID = "MSH.9";

     #endregion

        #region public fields
        /// <summary>
        /// Patient and study values that SendHL7Data maps into HL7 fields and Save writes to disk.
        /// Empty strings are sent as they are; nothing here is validated.
        /// </summary>
        public string ClinicPrefix = string.Empty;
        public string PatientID = string.Empty;
        public string ChipID = string.Empty;
        public string Tatto = string.Empty;
        public string LastName = string.Empty;
        public string FirstName = string.Empty;
        public string BornDate = string.Empty;
        public string Exam = string.Empty;
        public string Doctor = string.Empty;
        public string NPID=string.Empty;
        /// <summary>
        /// Default values (StudyType, SEX, Modalitet, RefPhysician) are used unless the caller
        /// overwrites them before sending.
        /// </summary>
        public string StudyType = "AMBULANT";
        /// <summary>
        /// Captured once, when the instance is constructed, not at send time.
        /// </summary>
        public string Time = DateTime.Now.ToShortTimeString();
        public string SEX = "F";
        public string StudyId = "";
        public string StudyInstanceUID = string.Empty;
        public string Owner = "";
        public string Breed = "";
        public string Species = "";
        public string Markings = "";
        public string Weight = "";
        public string Neutered = "";
        public string ApplicationsEntry = string.Empty;
        public string Modalitet = "CR";
        public string RefPhysician = "Talrozo";
        public string Color = "";
        /// <summary>
        /// Value written after the DICOM tag on the second line of the .dcm file in Save.
        /// </summary>
        public string Key = string.Empty;
        /// <summary>
        /// When true, Save rethrows file errors wrapped in an exception with the message "File".
        /// Otherwise they are swallowed.
        /// </summary>
        public bool ErrorHandling = false;
        /// <summary>
        /// to enable logging
        /// </summary>
        public bool EnableLog = false;
        

        /// <summary>
        /// Path to store logs
        /// default is empty means no log will be saved
        /// </summary>
        public string LogPath = string.Empty;
        #endregion

        /// <summary>
        /// Dynamic tags keyed by HL7 field path, such as "PID.3". Filled by AddDynamicTags, read by
        /// SendHL7Data through the dib argument, and emptied by ClearDynamicTagList.
        /// </summary>
        Dictionary<string, HL7Tag> _tagvallist = new Dictionary<string, HL7Tag>();

        /// <summary>
        /// Only this constructor sets NPID to the executable name. Instances made with the StudyId
        /// constructor keep NPID empty.
        /// </summary>
        public DICOMBase()
        {
          NPID = app;
        }
        public DICOMBase(string StudyId)
        {
            this.StudyId = StudyId;

        }
        /// <summary>
        /// Appends a semicolon-separated record to filename.txt. It then appends
        /// "group,element,value" lines plus the same record without StudyId to filename.dcm.
        /// Parentheses are stripped from DICOMTag, so "(0019,1002)" becomes "0019,1002", followed
        /// by Key. Both writers open in append mode, so repeated calls add lines rather than
        /// replace the files.
        /// </summary>
        public void Save(string DICOMTag, string filename)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(filename + ".txt", true))
                {
                    string sLine = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}",
                        StudyId, PatientID, LastName, FirstName, BornDate, Exam, Doctor, NPID, StudyType, Time);
                    sw.WriteLine(sLine);
                }

                using (StreamWriter sw = new StreamWriter(filename + ".dcm", true))
                {

                    sw.WriteLine("0019,1001,V2");
                    sw.WriteLine("{0},{1}", DICOMTag.Replace("(", "").Replace(")", ""), Key);
                    // Spaces become carets, so "van Dijk" is written as "van^Dijk".
                    sw.WriteLine("0010,0010,{0}", LastName.Replace(" ", "^"));
                    sw.WriteLine("0010,0020,{0}", PatientID);
                    sw.WriteLine("0008,1030,{0}", NPID);
                    sw.WriteLine("0010,0040,{0}", SEX);
                    sw.WriteLine("0008,1040,{0}", Exam);
                    sw.WriteLine("0020,4000,{0}", Doctor);
                    sw.WriteLine("0010,0030,{0}", BornDate);
                    string sLine = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}",
                        PatientID, LastName, FirstName, BornDate, Exam, Doctor, NPID, StudyType, Time);
                    sw.WriteLine(sLine);
                   
                }
            }
            catch (Exception ex)
            {
                 if (ErrorHandling)
                throw new Exception("File", ex);
            }
        }

        #region some extencions
        /// <summary>
        /// Prepends the prefix and fills the rest of maxlen with tick digits. With prefix "AB" and
        /// maxlen 10, the result is "AB" plus the last 8 tick digits. A null prefix counts as
        /// empty. A prefix longer than maxlen makes the inner length negative, and PadLeft then
        /// throws.
        /// </summary>
        public static string getUniqueID(string prefix, int maxlen)
        {
            prefix = (prefix == null)
                      ? string.Empty
                      : prefix;
            return prefix + getUniqueID(maxlen - prefix.Length);
        }
        /// <summary>
        /// Left-pads the current tick count with zeros and keeps the last maxlen characters. With
        /// an 18-digit tick count and maxlen 20 the result is "00" plus all 18 digits. With maxlen
        /// 5 only the last 5 digits remain. Two calls within the same tick return the same value.
        /// </summary>
        public static string getUniqueID(int maxlen)
        {
            DateTime dt = DateTime.Now;
            long ticks = dt.Ticks;

            string sticks = "".PadLeft(maxlen, '0') + ticks.ToString();
            return sticks.Substring(sticks.Length - maxlen, maxlen);
        }
        public static string getDate()
        {
            // Formats the time as a 14-digit yyyyMMddHHmmss string. Each part reads DateTime.Now
            // separately.
            return string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        }
        public static string getDotID()
        {
            // Fourteen-digit timestamp, a dot, then a 20-character tick string.
            return getDate() + "." + getUniqueID(20);

        }
        public static string GetStudyInstanceUID(string pracisID)
        {
            // Inserts the given ID between a fixed prefix and a fixed suffix. For example, "123"
            // yields "1.3.6.1.4.1.123.11".
            return string.Format("1.3.6.1.4.1.{0}.{1}", pracisID, 11);
        }
        #endregion

        /// <summary>
        /// Sends each message in hl7lines and returns the reply of the last send only. A
        /// "host:port" address sets ips.port first; a non-numeric port throws out of this method,
        /// since the parse is outside the try. Exceptions from IsValidIP or SendClientS are printed
        /// and the loop moves on, so result keeps the previous reply, or null. An empty list
        /// returns null without sending.
        /// </summary>
        public static string[] sendTOMod(IPNetSocket ips, string sip, List<string[]> hl7lines)
        {
            string[] result = null;

            string[] ipadd = sip.Split(':');
            if (ipadd.Length == 2)
            {
                ips.port = int.Parse(ipadd[1]);
                sip = ipadd[0];

            }

            sip = ips.GetIP(sip);

            foreach (string[] lines in hl7lines)
            {
                string id = string.Empty;
                string hl7send = string.Empty;

                foreach (string str in lines)
                {
                    if (id == string.Empty)
                    {
                        id = HL7ToXmlConverter.getValueFromXML(HL7ToXmlConverter.ConvertToXml(str), MessageControlID);

                    }

                    Console.WriteLine(str);

                    // Removes literal "<cr>" text from each line and ends each line with a literal
                    // "<CR>" marker before AddHL7TextControl is applied to the whole message.
                    hl7send += string.Format("{0}{1}", str.Replace("<cr>", ""), "<CR>");
                }

                hl7send = ips.AddHL7TextControl(hl7send);

                try
                {
                    ips.IsValidIP(sip);

                    result = ips.SendClientS(sip, hl7send);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error:" + ex.Message);
                }

            }

            return result;

        }
        /// <summary>
        /// Cancel variant: sets ORC.1 to "CA" and puts AccessionNumber in OBR.18 to OBR.20. It
        /// rewrites hl7.Messages in place and then sends them. A null hl7 returns null and sends
        /// nothing.
        /// </summary>
        public static string[] SendHL7Delete(IPNetSocket ips, string sip, string app, DICOMBase dib, HL7Item hl7, string AccessionNumber)
        {
            string[] results = null;

            List<string[]> hl7lines = new List<string[]>();

            if (hl7 != null)
            {
                Dictionary<string, string> changeval = new Dictionary<string, string>();
                changeval.Add("ORC.1", "CA");
                changeval.Add("OBR.18", AccessionNumber);
                changeval.Add("OBR.19", AccessionNumber);
                changeval.Add("OBR.20", AccessionNumber);


                for (int i = 0; i < hl7.Messages.Length; i++)
                {

                    hl7.Messages[i] = HL7ToXmlConverter.HL7ChangeVals(hl7.Messages[i], changeval);

                }
                hl7lines.Add(hl7.Messages);

                results = sendTOMod(ips, sip, hl7lines);


            }
           
            return results;

        }

        /// <summary>
        /// Sets appropriate ^ before given string
        /// </summary>
        /// <param name="str">string to make as tag</param>
        /// <returns></returns>
        public static string CWEStringToDICOM(string str)
        {
            // Prefixes a caret only when none is present: "Dog" becomes "^Dog", while "A^Dog" is
            // left as it is. A null argument throws.
            string ret = str;
            if (!ret.Contains("^"))
            {
                ret = "^" + ret;
            }
            return ret;
        }
        public static string StringToDICOM(string str)
        {
            // Replaces every space with a caret, so "Anna Maria" becomes "Anna^Maria".
            return str.Replace(" ", "^");
        }


        /// <summary>
        /// Prints every entry of taglist to the console and returns true whatever the tag or list
        /// contain.
        /// </summary>
        public static bool isValidTAGPosition(string tag, Dictionary<string, HL7Tag> taglist)
        {
            foreach (KeyValuePair<string, HL7Tag> kv in taglist)
            {
                HL7Tag hl7t = kv.Value;
                Console.WriteLine("Comment={0}, Tag={1}, Value={2}", hl7t.Comment, kv.Key, hl7t.TagValue);
            }
            return true;

        }

        /// <summary>
        /// clear dynamic tags
        /// </summary>
        /// <returns></returns>
        public bool ClearDynamicTagList()
        {
            _tagvallist.Clear();
            return true;
        }
        
        /// <summary>
        /// Add dynamic tag, 
        /// Note: if identical tag is entered, then first value remains
        /// else makes another tag
        /// </summary>
        /// <param name="Comment">tags comment</param>
        /// <param name="Tag">tag biefore save</param>
        /// <param name="Value">corresponding value</param>
        /// <returns>true if success</returns>
        public bool AddDynamicTags(string Comment, string Tag, string Value)
        {

            // The first value for a key wins. A repeat of the same Tag returns false and leaves
            // the stored value unchanged. Key comparison is case-sensitive.
            if (_tagvallist.ContainsKey(Tag))
            {
                return false;
            }
            else
            {
                _tagvallist[Tag] = new HL7Tag(Comment, Value);
                return true;
            }
        }

        /// <summary>
        /// ZenlarelService.HL7
        /// </summary>
        /// <param name="ips"></param>
        /// <param name="sip"></param>
        /// <param name="app"></param>
        /// <param name="dib"></param>
        /// <param name="hl7"></param>
        /// <param name="AccessionNumber">in two cases <empty> and <guid>n</param>
        /// <returns></returns>
        public static string[] SendHL7Data(IPNetSocket ips, string sip, string app, DICOMBase dib, HL7Item hl7, string AccessionNumber)
        {
            // Full send path. Build the fixed mapping, let dynamic tags override or extend it, and
            // apply it to every template line. Append lines for mapped segments the template
            // lacks, then send. The hl7 messages are rewritten in place.
            string[] results = null;

            List<string[]> hl7lines = new List<string[]>();
            // One control ID per call. It is written into MSH.9 and reused for the reply patch
            // after sending.
            string msgnr = getUniqueID(20);

            if (hl7 != null)
            {
                if (dib.EnableLog)
                    HL7ToXmlConverter.SaveXMLElements(dib.LogPath + "HL7Selected", hl7.Messages);

                string now = getDate(); // full YMDHMS
                Dictionary<string, string> changeval = new Dictionary<string, string>();
                changeval.Add("MSH.3", "TQA");
                changeval.Add("MSH.4", app.ToLower().Replace(".exe", ""));
                changeval.Add("MSH.5", app.ToLower().Replace(".exe", ""));
                changeval.Add("MSH.6", now);
                // Dynamic tags are merged into these fixed mappings before they are applied to the
                // existing messages and to the segments appended below.
                changeval.Add(MessageControlID, msgnr); // generate new every message
                changeval.Add("PV1.2", "U");
                changeval.Add("PV1.8", "Unknown");
                changeval.Add("PV1.19", getUniqueID(20));
                changeval.Add("PID.2", dib.ChipID + "^^^" + dib.ClinicPrefix);
                changeval.Add("PID.3", dib.PatientID + "^^^" + dib.ClinicPrefix);
                changeval.Add("PID.4",dib.Tatto+ "^^^" + dib.ClinicPrefix);
                changeval.Add("PID.5", StringToDICOM(dib.FirstName));
                changeval.Add("PID.11", StringToDICOM(dib.LastName) + "^^^^640639");
                changeval.Add("PID.7", dib.BornDate);
                changeval.Add("PID.8", dib.SEX +"^"+dib.Neutered); 
                changeval.Add("PID.9",StringToDICOM( dib.Owner));
                changeval.Add("PID.35",CWEStringToDICOM(dib.Species));
                changeval.Add("PID.36",CWEStringToDICOM(dib.Breed));


                changeval.Add("OBR.3", dib.PatientID + getUniqueID(20));
                changeval.Add("OBR.4", string.Format("{0}^{1}^{2}^^^{3}", "TQA1V", dib.Markings, "TQADK", dib.Weight)); // vecht, weight
                changeval.Add("OBR.6", now);
                changeval.Add("OBR.7", now);
                changeval.Add("OBR.16", "02422H^" + dib.RefPhysician);
                changeval.Add("OBR.18", AccessionNumber);
                changeval.Add("OBR.19", AccessionNumber);
                changeval.Add("OBR.20", AccessionNumber);
                changeval.Add("OBR.24", dib.Modalitet);
                changeval.Add("OBR.27.3", now);
                changeval.Add("OBR.31", string.Format("^{0}+RADIN++{1} RA071500792+RADIN++00RAIO","5046774", dib.ClinicPrefix));
                changeval.Add("OBR.44", dib.Exam);
                changeval.Add("ORC.1", "NW");
                changeval.Add("ORC.3.0", dib.ClinicPrefix);
                changeval.Add("ORC.3.1", "Clinic alias");
                changeval.Add("ORC.7.3", now);
                changeval.Add("ORC.12.0", "02422a"); //nvs.ecs-segment
                changeval.Add("ORC.12.1", "TalroZo");
                changeval.Add("ORC.18", dib.ApplicationsEntry);
                changeval.Add("ZDS.1.0", dib.StudyInstanceUID); // DCM4CHEE-KEY
                changeval.Add("ZDS.1.1", "talroZo");
                changeval.Add("ZDS.7", dib.ClinicPrefix); //use clinic alias id


                // Writes HL7DynMapping.log, overwriting it each call. For each dynamic tag it
                // records whether that tag would replace a fixed mapping or add a new key. It only
                // logs; changeval is not changed here.
                if (dib.EnableLog)
                try
                {
                    using (StreamWriter sw = new StreamWriter(dib.LogPath + "HL7DynMapping.log"))
                    {
                        foreach (KeyValuePair<string, HL7Tag> kv in dib._tagvallist)
                        {
                            HL7Tag hl7t = kv.Value;
                            sw.WriteLine("Comment={0}, Tag={1}, Value={2}", hl7t.Comment, kv.Key, hl7t.TagValue);

                            if (changeval.ContainsKey(kv.Key))
                            {
                                // already exists
                                sw.WriteLine("Overwrite\tComment={0}, Tag={1}, Value={2} with ={3}",
                                                                                         hl7t.Comment,
                                                                                         kv.Key,
                                                                                        changeval[kv.Key],

                                                                                         hl7t.TagValue);

                            }

                            else
                            {
                                sw.WriteLine("Add \tComment={0}, Tag={1}, Value={2}", hl7t.Comment, kv.Key, hl7t.TagValue);

                            }
                        }
                        

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: {0}", ex.Message);

                }




                // iterate dynamic taglist
                foreach (KeyValuePair<string, HL7Tag> kv in dib._tagvallist)
                {
                    HL7Tag hl7t = kv.Value;
                    if (dib.EnableLog)
                    Console.WriteLine("Comment={0}, Tag={1}, Value={2}", hl7t.Comment, kv.Key, hl7t.TagValue);
                    if (changeval.ContainsKey(kv.Key))
                    {
                        changeval[kv.Key] = hl7t.TagValue;

                    }
                    else
                    {
                        changeval.Add(kv.Key, hl7t.TagValue);
                    }
                }

                for (int i = 0; i < hl7.Messages.Length; i++)
                {
                    hl7.Messages[i] = HL7ToXmlConverter.HL7ChangeVals(hl7.Messages[i], changeval);

                }

                // The segment name is the text before the first '|', so "PID|1|..." gives "PID".
                // The list starts in template order.
                List<string> sections = new List<string>();
                for (int i = 0; i < hl7.Messages.Length; i++)
                {
                    sections.Add(hl7.Messages[i].Split('|')[0]);
                }
                int maxlineLen = 0; // maxlen of hl7.messages line => padding of empty lines.
                int messageCount = sections.Count;
                if(dib.EnableLog)
                {
                Console.WriteLine("hl7.Messages {0}", messageCount);
                Console.WriteLine("ver: {0}", "2014-11-20.1");
                }
                
                foreach (KeyValuePair<string, string> keys in changeval)
                {
                    if(dib.EnableLog)
                    Console.WriteLine("X1key: {0}, {1}", keys.Key, keys.Value);
                    // A key whose segment is missing, such as "ZDS.7" against a template without
                    // ZDS, is queued for a new line. Once a segment name is added, later keys for
                    // it pass this check and are not examined again.
                    if (!sections.Contains((keys.Key.Split('.'))[0]))
                    {

                        Console.WriteLine("Section not found: {0}, will create it", keys.Key);
                        if (isValidTAG(keys.Key))
                        {
                            if (dib.EnableLog)
                            Console.WriteLine("X1.Valid tag:{0}, {1}", keys.Key, keys.Value);
                            // For "ZDS.1.0", group 1 is "ZDS" and group 2 is "1". Only a numeric
                            // group 2 raises maxlineLen. That value sets the padding for every
                            // appended line, and it comes only from the first key met for each
                            // missing segment.
                            string sPattern = @"([a-zA-Z]{3,}).?([^\.]+)";
                            Regex r = new Regex(sPattern);
                            Match m = r.Match(keys.Key);
                            if (m.Success)
                            {

                                string segmentName = m.Groups[1].Value;
                                if (dib.EnableLog)
                                Console.WriteLine("s1 section= {0}", segmentName);

                                if (!sections.Contains(segmentName))
                                {
                                    sections.Add(segmentName);
                                }
                                // get tag strip
                                string striptag = m.Groups[2].Value;
                                int lenofTag = 0;
                                bool isInt = int.TryParse(striptag, out lenofTag);
                                if (isInt)
                                {
                                    maxlineLen = lenofTag > maxlineLen ? lenofTag : maxlineLen;
                                }

                            }

                            // strip in wordsequence
                            string[] words = Regex.Split(keys.Key, "\\W+");
                            foreach (string word in words)
                                Console.WriteLine("strip={0}", word);

                            MatchCollection matches = Regex.Matches(keys.Key.Replace(".", " "), "[a-z]?\\d+", RegexOptions.IgnoreCase);
                            foreach (Match match in matches)
                                Console.WriteLine("x.strip={0}", match.Value);

                        }


                    }

                }

                if(dib.EnableLog)
                Console.WriteLine("after hl7.Messages {0}<>{1}", messageCount, sections.Count);
                // New segments were found, so their lines are appended after the template lines,
                // in the order the keys were met. Each new line is then filled from the same
                // mapping.
                if (messageCount!= sections.Count)
                {
                    //// add missing sections lines 
                    List<string> newhl7 = new List<string>();
                    newhl7.AddRange(hl7.Messages);
                    for (int i = messageCount ; i < sections.Count; i++)
                    {
                        if(dib.EnableLog)
                        Console.WriteLine("Append new hl7 {0}",sections[i]);
                        string hl7str = makeemptyhl7(sections[i], maxlineLen, changeval);
                        newhl7.Add(HL7ToXmlConverter.HL7ChangeVals(hl7str, changeval));
                    }
                    hl7.Messages = newhl7.ToArray();
                }

                if(dib.EnableLog)
                HL7ToXmlConverter.SaveXMLElements(dib.LogPath + "HL7after", hl7.Messages);

                hl7lines.Add(hl7.Messages);

            }
            results = sendTOMod(ips, sip, hl7lines);
            // When the reply's last element is empty, the third element is replaced with an
            // "RC|!|" line carrying this call's control ID.
            if (results != null && results[results.Length - 1].Equals(string.Empty))
            {
                results[2] = "RC|!|" + msgnr + "|";
            }




            return results;

        }




        /// <summary>
        /// Returns the segment name followed by one filler field group for each of len + 5
        /// positions, then "A^Z|". For "ZDS" with len 7 that is "ZDS|", 11 copies of
        /// "zz^1^...^10|", and "A^Z|". HL7ChangeVals then overwrites the mapped fields. The loop
        /// only traces, and only when the static _EnableLog is set.
        /// </summary>
        static string makeemptyhl7(string tag, int len, Dictionary<string, string> vals)
        {
            string res = string.Empty;

            foreach (KeyValuePair<string, string> kv in vals)
            {
                if(_EnableLog)
                Console.WriteLine("make.empty: {0}, {1}", kv.Key, kv.Value);
                if (kv.Key.Substring(0, tag.Length).Equals(tag))
                {

                }
            }
            return tag + "|".PadRight(len + 5, '¤').Replace("¤", "zz^1^2^3^4^5^6^7^8^9^10|") + "A^Z|";
        }
        #region validate Tags

        /// <summary>
        /// validate email tag(string) for right format , xxx@xx.xx
        /// </summary>
        /// <param name="Email"> property of email tag</param>
        /// <returns>ok or false</returns>
        public static bool IsValidEmail(string Email)
        {
            String sPattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(sPattern);
            if (re.IsMatch(Email))
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }
        /// <summary>
        /// test for valid HL7 tag
        /// </summary>
        /// <param name="tag">tag to test</param>
        /// <returns>if valid (xxx.xxxx)</returns>
        public static bool isValidTAG(string tag)
        {
            bool valid = false;
            if (tag != null)
            {
               
                // The pattern is unanchored. Any string containing three letters followed by any
                // character matches, so "ZDS.7" and "PID.35" pass and "AB.1" fails. A null tag
                // returns false.
                if (System.Text.RegularExpressions.Regex.IsMatch(tag, @"([a-zA-Z]{3,}).(/[\w- ./?%&=]*)?"))
                    valid = true;
            }

            return valid;
        }
        /// <summary>
        /// validate Url tag (string) for right format
        /// </summary>
        /// <param name="url">property of url tag</param>
        /// <returns>ok or false</returns>
        public static bool isValidUrl(string url)
        {

            string regexUrl = @"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$";
            Regex objRegexUrl = new Regex(
                regexUrl,
                RegexOptions.IgnoreCase | RegexOptions.Compiled

                );


            return objRegexUrl.IsMatch(url);
        }
        
        #endregion
        /// <summary>
        /// log for testselection
        /// </summary>
        public static bool _EnableLog = false;


    }
}
