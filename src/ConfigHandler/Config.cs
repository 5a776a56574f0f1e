using System;
using System.IO;
using System.Xml.Serialization;

namespace ConfigHandler
{
    /// <summary>
    /// Handles serialization and deserialization of it's properties
    /// for Xml persistence.
    /// </summary>
    public class Config
    {
        public int ClientId { get; set; }

        public string User { get; set; }

        /// <summary>
        /// The password is stored in the file as plain text, exactly as it was set.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Serializes it's own properties to file (Config.xml)
        /// </summary>
        public void SerializeToXml()
        {
            XmlSerializer x = new XmlSerializer(typeof(Config));
            // The path is relative, so the file is written to the process's current working
            // directory. The writer is closed even if Serialize throws.
            TextWriter tw = new StreamWriter("Config.xml");
            try { x.Serialize(tw, this); }
            finally { tw.Close(); }
        }

        /// <summary>
        /// Deserialize from Config.xml file.
        /// </summary>
        /// <returns>Object is returned containing it's
        /// saved properties.</returns>
        public Config DeserializeFromXML()
        {
            // DeserializeFromXML returns a new Config read from the file and leaves this instance
            // unchanged. It throws if Config.xml does not exist in the working directory.
            Config cfg = new Config();

            XmlSerializer x = new XmlSerializer(cfg.GetType());
            TextReader tr = new StreamReader("Config.xml");
            try { cfg = (Config)x.Deserialize(tr); }
            finally { tr.Close(); }
            return cfg;
        }
    }
}
