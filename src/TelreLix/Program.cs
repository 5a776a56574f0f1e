/*
 * Runs a BarcodeReaderForm as the main window until that form closes.
 */
using System;
using System.Windows.Forms;

namespace TelreLix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new BarcodeReaderForm());
        }
    }
}
