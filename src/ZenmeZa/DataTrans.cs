/*
 * Mutable payload passed out through a provider's Trans property, holding bytes, name, subpath,
 * extension, requisition id and time stamp.
 */
using System;

namespace ZenmeZa
{
    public class DataTrans
    {
        public string requisitionid { get; set; }

        private string _fileExtension = string.Empty;
        /// <summary>
        /// Adds a leading dot on read: "xml" becomes ".xml", ".pdf" stays as set, and an empty
        /// value stays empty.
        /// </summary>
        public string FileExtension
        {
            get
            {
                string s = _fileExtension;
                if (_fileExtension.Length > 0 && !_fileExtension.StartsWith("."))
                    s = "." + s;

                return s;
            }
            set { _fileExtension = value; }
        }

        public DateTime TimeStamp = DateTime.Now;
        public string FileName = string.Empty;
        public string SubPath = string.Empty;

        /// <summary>
        /// Starts as a 1024-byte buffer until a value is assigned.
        /// </summary>
        private byte[] _bytes = new byte[1024];

        public byte[] Bytes
        {
            get { return _bytes; }
            set { _bytes = value; }
        }
    }
}
