/*
 * Holds an equipment address, empty by default, and a port number.
 */
namespace ZenmeZa
{
    public class PortInfo
    {
        public int LabPort;
        public string LabEqAddress = string.Empty;
    }
}
