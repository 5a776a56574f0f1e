/*
 * Reads XML message templates and DTD files embedded in this assembly as manifest resources, each
 * named by the namespace prefix plus its file name.
 */
using System;
using System.IO;
using System.Reflection;

namespace NSIdexxExchange
{
    public class IdexxV2Template
    {
        /// <summary>
        /// Returns the whole embedded template as a string, read fresh on each call.
        /// </summary>
        public string TCensusNotice()
        {
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("NSIdexxExchange.census_notice.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public string TCreateWorkRequest()
        {
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("NSIdexxExchange.create_work_request.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public string TDeleteWorkRequest()
        {
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("NSIdexxExchange.delete_work_request.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes each of the four DTDs into path only when that file is missing, so existing
        /// copies are left as they are. A resource name that is not found yields a null stream, and
        /// the StreamReader constructor then throws.
        /// </summary>
        public static void Create(string path)
        {
            string[] files = { "acknowledgement_20.dtd", "census_20.dtd", "work_request_20.dtd", "result_20.dtd" };
            foreach (string s in files)
            {
                if (!File.Exists(path + "\\" + s))
                {
                    using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(String.Format("NSIdexxExchange.{0}", s))))
                    using (StreamWriter sw = new StreamWriter(path + "\\" + s))
                    {
                        sw.Write(reader.ReadToEnd());
                    }
                }
            }
        }
    }
}
