/*
 * Applies an XSLT stylesheet to an XML byte buffer and returns the output as UTF-8 bytes. Process
 * resolves the stylesheet under BasePath, optionally logs the input, wraps the buffer in a stream
 * and calls doTrans. doTrans loads the XML and runs XslTransform. On a usable xml result it calls
 * findResultType, which updates the public requisitionid and SubPath fields, so callers read those
 * fields after Process returns. doTrans reports errors through a Form1 that is never displayed and
 * saves them as log files in BasePath.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Data;

namespace ZenmeZa
{
    public class OnDoTranslate
    {

        #region Public member

        /// <summary>
        /// requisitionid and SubPath are set by findResultType and are not reset between calls, so
        /// a result without the matching table leaves the previous values in place.
        /// </summary>
        public string requisitionid = string.Empty;
        public string SubPath = string.Empty;
        public string FileExtension = string.Empty;
        public string BasePath = string.Empty;
        public string XSLFileName = string.Empty;
        #endregion

        private byte[] doTrans(Stream xmlfile, string xslfile)
        {
            // Ensures one trailing backslash: "C:\lab" becomes "C:\lab\", and an empty BasePath
            // becomes "\".
            string basepath = this.BasePath + (this.BasePath.EndsWith(@"\") ? "" : @"\");
            string a = string.Empty;
            string result = string.Empty;
            UTF8Encoding encoder = new UTF8Encoding();
            try
            {
                string directory = Directory.GetCurrentDirectory();
                FileInfo info = new FileInfo(xslfile);
                XmlTextReader reader = new XmlTextReader(xmlfile);
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver, the reader does not fetch external DTDs or entities named in
                // the document.
                reader.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                XslTransform transform = new XslTransform();
                transform.Load(info.FullName);

                MemoryStream output = new MemoryStream();
                transform.Transform(doc, null, output);
                // Preset to an error document, so a transform whose output fails the size check
                // still returns bytes. If an exception is thrown before this assignment, result
                // stays empty and zero bytes are returned, as when the stylesheet cannot be
                // loaded.
                result = string.Format("<?xml version='1.0'?><xml>fejl i {0}, i forhold til xml indhold</xml>".Replace('\'', '"'), xslfile);
                // Output of 20 bytes or fewer counts as a failed transform. The output starts with
                // the UTF-8 byte order mark the transform writes, and the reader decodes by it.
                if (output.Position > 20)
                {
                    output.Position = 0;
                    result = new StreamReader(output, Encoding.ASCII).ReadToEnd();
                    // Compares this object's raw field, which has no dot, ignoring case, so "XML"
                    // also qualifies.
                    if(FileExtension.Equals("xml", StringComparison.CurrentCultureIgnoreCase))
                        findResultType(output);
                }
                else
                {
                    string s = string.Format("Fejl i {0}, Vetvision lab xml er ikke konverteret korrekt", xslfile);
                    
                    // The form is never shown; it only gathers the message and the input XML and
                    // saves them to doTrans_err_100_<GUID>.log under BasePath.
                    Form1 f = new Form1(){Text = "doTrans #100"};
                    f.rtError.AppendText(s);
                    f.richTextBox1.AppendText(s);
                    f.richTextBox1.AppendText(doc.InnerXml);
                    f.richTextBox1.SaveFile(basepath + string.Concat("doTrans_err_100_", Guid.NewGuid().ToString(), ".log"));
                }
                Directory.SetCurrentDirectory(directory);
            }
            catch (Exception ex)
            {
                string s = Utf8ToUnicode(a);
                Stream stm = new MemoryStream(Encoding.Unicode.GetBytes(s));
                stm.Seek(0, SeekOrigin.Begin);
                
                // Exception text goes to the error box, and the main box's contents are saved as
                // doTrans_err_101_<GUID>.log. The returned bytes are whatever result held when the
                // exception was thrown.
                Form1 f = new Form1(){Text = "doTrans #101"};
                f.rtError.AppendText(xslfile + " ");
                f.rtError.AppendText(ex.ToString());
                f.richTextBox1.LoadFile(stm, RichTextBoxStreamType.UnicodePlainText);
                f.richTextBox1.SaveFile(basepath + "doTrans_err_101_" + Guid.NewGuid().ToString() + ".log");
                Console.WriteLine("doTrans_err_101_ {0}", ex.ToString());

            }
            return encoder.GetBytes(result);
        }


        /// <summary>
        /// Encodes to UTF-8, converts those bytes to UTF-16 and decodes them, so the returned text
        /// equals the text passed in.
        /// </summary>
        private string Utf8ToUnicode(string utf8)
        {
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.UTF8, Encoding.Unicode, Encoding.UTF8.GetBytes(utf8)));
        }

        /// <summary>
        /// DataSet.ReadXml infers tables from element names. When several rows exist, the last one
        /// wins: Result rows with ResultType "A" then "B" leave SubPath "B". A table lacking the
        /// named column throws, which ends in the catch of doTrans.
        /// </summary>
        private void findResultType(MemoryStream stm)
        {
            DataSet d = new DataSet();
            stm.Position = 0;
            // Disposing the reader also closes the MemoryStream; doTrans has already read its text
            // by then.
            using (StreamReader sr = new StreamReader(stm, Encoding.ASCII))
            {
                d.ReadXml(sr);
            }
            Console.WriteLine("Start try find ResultType");
            foreach (DataTable tbl in d.Tables)
            {
                Console.WriteLine("tbl:{0}", tbl.TableName);
                switch (tbl.TableName)
                {
                    case "patientinfo":
                        foreach (DataRow row in tbl.Rows)
                        {
                            requisitionid = string.Format("{0}", row["requisitionid"]);
                        }
                        break;
                    case "Result":
                        foreach (DataRow row in tbl.Rows)
                        {
                            Console.WriteLine("{0}, from: {1} tag: {2}", "x", row["ResultType"], row["assayname"]);
                            SubPath = row["ResultType"].ToString();
                        }
                        break;
                }
            }
        }


        #region Public methods

        /// <summary>
        /// Returns the transform's bytes. If this method itself throws, as with a null buffer, it
        /// shows a message box and returns null.
        /// </summary>
        public byte[] Process(byte[] buffer)
        {
            try 
            {
                string basepath = this.BasePath + (this.BasePath.EndsWith(@"\") ? "": @"\");
                string xslFile = basepath + XSLFileName;
                
                if (Directory.Exists(basepath + @"logs\"))
                {
                    using (StreamWriter sw = new StreamWriter(basepath + string.Format(@"logs\process{0}.txt", Guid.NewGuid())))
                    {
                        sw.WriteLine("file: {0}", xslFile);
                        sw.WriteLine("bytes = {0}", buffer.Length);
                        // ASCII decoding turns every byte above 127 into "?", so the log copy of
                        // non-ASCII input is lossy.
                        sw.Write(Encoding.ASCII.GetString(buffer));
                    }
                }

                
                FileInfo info = new FileInfo(xslFile);

                using (MemoryStream xout = new MemoryStream())
                {
                    xout.Write(buffer,0, buffer.Length);
                    xout.Position = 0;
                    return doTrans(xout, xslFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Process");
            }
            return null;    
        }

        #endregion
    }
}
