/*
 * Resets COM1 through PortResetHelper, then opens the port and writes "test"; the using block
 * closes the port.
 */
using System.IO.Ports;

namespace SerialPortTester
{
    class Program2
    {
        static void Main(string[] args)
        {
            PortResetHelper.Execute("COM1");
            
            using (var serialport = new SerialPort("COM1"))
            {
                serialport.Open();
                serialport.Write("test");
            }
        }
    }
}
