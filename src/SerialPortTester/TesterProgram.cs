/*
 * Resets COM1 through PortResetHelper, then opens the port and writes the text test.
 */
using System.IO.Ports;

namespace SerialPortTester
{
    class TesterProgram
    {
        static void Main(string[] args)
        {
            string portName = "COM1";
            PortResetHelper.Execute(portName);
            using (SerialPort port = new SerialPort(portName))
            {
                port.Open();
                port.Write("test");
            }
        }
    }
}
