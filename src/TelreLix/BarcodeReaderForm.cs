/*
 * Shows text from a barcode reader on COM1 in a text box, and reopens or closes the port as HID
 * devices come and go. The constructor lays out the controls, subscribes to DataReceived,
 * registers the window for device-interface notifications and tries to open the port. WndProc then
 * routes WM_DEVICECHANGE to OnDeviceChange, which checks the system's port list before opening or
 * closing. Received text passes from the serial port's worker thread to the UI thread through
 * RxString and Invoke.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelreLix
{
    public class BarcodeReaderForm : Form
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        /// <summary>
        /// Created with SerialPort's default name, COM1. startSystem later sets 9600 baud.
        /// </summary>
        SerialPort serialPort1 = new SerialPort();
        string RxString;
        TextBox txtBarcode = new TextBox();
        Label label1 = new Label();

        public BarcodeReaderForm()
        {
            txtBarcode.Dock = label1.Dock = DockStyle.Top;
            Controls.AddRange(new Control[] { txtBarcode, label1 });
            serialPort1.DataReceived += serialPort1_DataReceived;
            // Reads this.Handle, so the window handle is created here, inside the constructor.
            RegisterHidNotification();

            // This first attempt fails silently when the port is absent; the port-list check below
            // then sets the status text.
            if (!serialPort1.IsOpen)
                try
                {
                    serialPort1.Open();
                    txtBarcode.Text = "COM1 is opened succesfully";
                }
                catch (Exception)
                {
                }

            if (SerialPort.GetPortNames().Contains("COM1"))
            {
                try
                {
                    if (!serialPort1.IsOpen)
                    {
                        serialPort1.Open();
                        txtBarcode.Text = "COM1 is opened succesfully";
                    }
                }
                catch (Exception)
                {
                    txtBarcode.Text = "Exception caught while trying to open COM1";
                }
            }
            else
            {
                txtBarcode.Text = "COM1 not found";
            }
        }

        [System.Security.Permissions.PermissionSetAttribute(
            System.Security.Permissions.SecurityAction.Demand,
            Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_DEVICECHANGE:
                    this.OnDeviceChange(ref m);
                    break;
            }

            // Every message, device changes included, still reaches the base handler.
            base.WndProc(ref m);
        }

        private void OnDeviceChange(ref Message msg)
        {
            // WParam carries the event type, and any other device-change event is ignored.
            int value = (int)msg.WParam;
            if (value == DBT_DEVICEARRIVAL)
            {
                // Arrival fires for any registered device, so COM1 is looked up before opening, and a
                // port already open is left as it is.
                if (SerialPort.GetPortNames().Contains("COM1"))
                {
                    try
                    {
                        if (!serialPort1.IsOpen)
                        {
                            serialPort1.Open();
                            txtBarcode.Text = "COM1 is opened succesfully";
                        }
                    }

                    catch (UnauthorizedAccessException)
                    {
                        txtBarcode.Text = "Exception caught while trying to open COM1";
                    }
                }
            }
            else if (value == DBT_DEVICEREMOVECOMPLETE)
            {
                // The port is closed and removal reported only when COM1 has actually left the port list.
                if (!(SerialPort.GetPortNames().Contains("COM1")))
                {
                    try
                    {
                        serialPort1.Close();
                        txtBarcode.Text = "Barcode Reader removed";
                    }

                    catch (Exception exc)
                    {
                        txtBarcode.Text = "Exception: " + exc.Message;
                    }
                }
                else // if still available
                {
                    txtBarcode.Text = "Weird, COM1 is still available";
                }

            }
        }

        /// <summary>
        /// Builds a DEV_BROADCAST_DEVICEINTERFACE filter for the HID interface class and registers
        /// the form's window for its arrival and removal messages. dbcc_size must equal the
        /// marshalled size. On failure, the error code is shown in label1.
        /// </summary>
        private void RegisterHidNotification()
        {
            var dbi = new Win32.DEV_BROADCAST_DEVICEINTERFACE();

            int size = Marshal.SizeOf(dbi);
            dbi.dbcc_size = size;
            dbi.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            dbi.dbcc_reserved = 0;
            dbi.dbcc_classguid = Win32.GUID_DEVINTERFACE_HID;
            dbi.dbcc_name = 0;

            IntPtr buffer = Marshal.AllocHGlobal(size);
            // Copies the struct into unmanaged memory, the form RegisterDeviceNotification takes.
            Marshal.StructureToPtr(dbi, buffer, true);

            IntPtr deviceNotificationHandle = Win32.RegisterDeviceNotification(this.Handle, buffer, DEVICE_NOTIFY_WINDOW_HANDLE);
            if (deviceNotificationHandle == IntPtr.Zero)
            {
                label1.Text = Win32.GetLastError().ToString();
            }
        }

        /// <summary>
        /// PortName cannot be changed while the port is open, so a port already open keeps its name
        /// and stays open; Open throws if the port is absent; the text box becomes writable only once
        /// the port is open.
        /// </summary>
        public void startSystem()
        {
            if (!serialPort1.IsOpen)
                serialPort1.PortName = "COM1";
            serialPort1.BaudRate = 9600;

            try
            {
                if (!serialPort1.IsOpen)
                    serialPort1.Open();
            }
            catch (Exception exc)
            {
                txtBarcode.Text = "ERROR" + exc.Message + " - Please Ensure Barcode Reader is plugged in and restart";
            }

            if (serialPort1.IsOpen)
            {
                txtBarcode.ReadOnly = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and appends the last chunk that was read.
        /// </summary>
        private void readData(Object sender, EventArgs e)
        {
            txtBarcode.AppendText(RxString);
        }

        /// <summary>
        /// Raised on a worker thread. ReadExisting takes whatever is buffered, and the synchronous
        /// Invoke keeps this handler waiting until the UI thread has appended the text.
        /// </summary>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            RxString = serialPort1.ReadExisting();

            this.Invoke(new EventHandler(readData));
        }
    }
}
