/*
 * Entry point: calls PortResetHelper.Execute for COM1, then opens COM1 with default settings,
 * writes "test" and disposes the port.
 */
using System.Windows.Forms;
using System.ServiceProcess;
using System.IO.Ports;

namespace SerialPortTester
{
    class PortWriteTester
    {
        static void Main(string[] args)
        {
            PortResetHelper.Execute("COM1");
            using (SerialPort serialPort = new SerialPort("COM1"))
            {

                serialPort.Open();
                serialPort.Write("test");

            }
        }
    }
}
