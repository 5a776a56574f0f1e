/*
 * Resets COM1 through PortResetHelper, then opens it, writes the string "test" once and closes it.
 */
using System.IO.Ports;

namespace SerialPortTester
{
    class SerialPortWriter
    {
        static void Main(string[] args)
        {
            PortResetHelper.Execute("COM1");
            using (SerialPort port = new SerialPort("COM1"))
            {
                port.Open();
                port.Write("test");
            }
        }
    }
}
