/*
 * Holds one frame's number, payload text and checksum. Checksum stays -1 until set, and Data
 * starts empty.
 */
namespace Protocol
{
    public class ASTMDataFrame
    {
        public int FrameNumber { get; set; }

        private string _data = "";
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }

        private int _checksum = -1;
        public int Checksum
        {
            get { return _checksum; }
            set { _checksum = value; }
        }
    }
}
