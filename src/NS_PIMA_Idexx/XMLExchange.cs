namespace NS_PIMA_Idexx
{
    /// <summary>
    /// A received report file, serialized with XmlSerializer: its name and its bytes.
    /// </summary>
    public class XMLExchange
    {
        public string FileId;
        public byte[] buffer;
    }
}
