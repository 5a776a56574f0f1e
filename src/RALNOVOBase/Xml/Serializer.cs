using System.IO;
using System.Xml.Serialization;

namespace RALNOVOBase.Xml
{
    /// <summary>
    /// Reads and writes an object as an XML file through XmlSerializer. A missing file reads as
    /// default(T), which callers test with != null.
    /// </summary>
    public static class Serializer
    {
        public static T DeSerializeObjectXml<T>(string path)
        {
            if (!File.Exists(path))
                return default(T);
            XmlSerializer x = new XmlSerializer(typeof(T));
            using (StreamReader sr = new StreamReader(path))
                return (T)x.Deserialize(sr);
        }

        public static void SerializeObjectXml<T>(string path, T obj)
        {
            XmlSerializer x = new XmlSerializer(typeof(T));
            using (StreamWriter sw = new StreamWriter(path))
                x.Serialize(sw, obj);
        }
    }
}
