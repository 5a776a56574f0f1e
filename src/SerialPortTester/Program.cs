namespace SerialPortTester {
    class Program {
        static void Main(string[] args) {

            // PortResetHelper runs on COM1 before the port is opened.
            PortResetHelper.Execute("COM1");

            // Disposing closes the port right after the write.
            using (System.IO.Ports.SerialPort ser = new System.IO.Ports.SerialPort("COM1")) {
                ser.Open();
                ser.Write("test");
            }
        }
    }
}
