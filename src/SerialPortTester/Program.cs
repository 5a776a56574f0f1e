namespace SerialPortTester {
    class Program {
        static void Main(string[] args) {

            // SerialPortFixer runs on COM1 before the port is opened.
            SerialPortFixer.Execute("COM1");

            // Disposing closes the port right after the write.
            using (System.IO.Ports.SerialPort ser = new System.IO.Ports.SerialPort("COM1")) {
                ser.Write("test");
            }
        }
    }
}
