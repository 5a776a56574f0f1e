/*
 * Replays a byte stream from a text file that holds one decimal byte value per line. A missing
 * line, or one that fails to parse, yields 0.
 */
using System;
using System.IO;

namespace Protocol
{
    public class DumpStream : IByteStream
    {
        private TextReader _reader = null;

        public DumpStream(string path)
        {
            _reader = new StreamReader(path);
        }
        
        public byte NextByte()
        {
            byte b;
            
            try
            {
                b = Byte.Parse(_reader.ReadLine());
            }
            catch
            {
                return 0;
            }
            
            return b;
        }
    }
}
