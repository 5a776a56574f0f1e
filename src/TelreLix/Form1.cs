/*
 * Watches a barcode reader on COM1. The constructor opens the port and registers the window for
 * HID device-interface notifications; WndProc forwards device-change messages, arrival reopens
 * COM1, and removal closes it. Incoming serial text is read on the port's event thread and
 * appended to txtBarcode on the UI thread through Invoke. Port status and errors appear in
 * txtBarcode, and registration errors in label1.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace TelreLix
{
    public class Form1 : Form
    {
        /// <summary>
        /// Latest chunk from ReadExisting, handed from the serial event thread to readData.
        /// </summary>
        string RxString;
        /// <summary>
        /// A default SerialPort uses COM1 at 9600 baud, which is the port the constructor opens.
        /// </summary>
        SerialPort serialPort1 = new SerialPort();
        private TextBox txtBarcode = new TextBox();
        private Label label1 = new Label();

        public Form1()
        {
            txtBarcode.Dock = label1.Dock = DockStyle.Top;
            Controls.AddRange(new Control[] { txtBarcode, label1 });
            serialPort1.DataReceived += serialPort1_DataReceived;
            // Reading Handle here creates the window handle that RegisterDeviceNotification needs.
            RegisterHidNotification();

            // This first attempt fails silently; the check below retries only when COM1 is listed,
            // and it shows the outcome.
            try
            {
                if (serialPort1.IsOpen == false)
                {
                    serialPort1.Open();
                    txtBarcode.Text = @"COM1 is opened succesfully";
                }
            }
            catch(Exception e) { }

            string[] ports = SerialPort.GetPortNames();
            if (ports.Contains("COM1"))
            {
                try
                {
                    if (serialPort1.IsOpen == false)
                    {

                        serialPort1.Open();
                        txtBarcode.Text = @"COM1 is opened succesfully";
                    }
                }
                catch (Exception ce)
                {
                    txtBarcode.Text = @"Exception caught while trying to open COM1";
                }
            }
            else
            {
                txtBarcode.Text = @"COM1 not found";
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            // Messages with code 537 go to OnDeviceChange; every message still reaches the base
            // handler.
            if (msg == 537)
            {
                OnDeviceChange(ref m);
            }
            base.WndProc(ref m);
        }

        private void OnDeviceChange(ref Message msg)
        {
            int wp = (int)msg.WParam;
            if (wp == 32768) // DBT_DEVICEARRIVAL
            {

                if (SerialPort.GetPortNames().Contains("COM1"))
                {
                    // Only UnauthorizedAccessException is caught here; other open failures
                    // propagate out of WndProc.
                    try
                    {
                        if (!serialPort1.IsOpen)
                        {
                            serialPort1.Open();
                            txtBarcode.Text = @"COM1 is opened succesfully";
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        txtBarcode.Text = @"Exception caught while trying to open COM1";
                    }
                }
            }
            if (wp == 32772) // DBT_DEVICEREMOVECOMPLETE
            {
                // The port is closed and the removal text shown only once COM1 has left the port list.
                if (!SerialPort.GetPortNames().Contains("COM1"))
                {
                    try
                    {
                        serialPort1.Close();
                        txtBarcode.Text = @"Barcode Reader removed";

                    }
                    catch (Exception ex)
                    {
                        txtBarcode.Text = @"Exception: " + ex.Message;
                    }
                }
                else
                {
                    txtBarcode.Text = @"Weird, COM1 is still available";
                }
            }
        }

        private void RegisterHidNotification()
        {

            {
                // Built with its marshaled size and the HID interface class, then copied into
                // unmanaged memory and registered for this window.
                Win32.DEV_BROADCAST_DEVICEINTERFACE data = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
                IntPtr devNotificationHandle;
                int size = Marshal.SizeOf(data);
                data.dbcc_size = size;
                data.dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE;
                data.dbcc_reserved = 0;
                data.dbcc_classguid = Win32.GUID_DEVINTERFACE_HID;
                data.dbcc_name = 0;

                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(data, buffer, true);

                devNotificationHandle = Win32.RegisterDeviceNotification(Handle, buffer, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);

                // A zero handle means registration failed; the Win32 error code goes to label1.
                if (devNotificationHandle == IntPtr.Zero)
                {
                    label1.Text = Win32.GetLastError().ToString();
                }
            }
        }

         public void startSystem()
        {
            // Barcode reader is connected to COM1; a port already open keeps its name and stays open.
            if (!serialPort1.IsOpen)
                serialPort1.PortName = "COM1";
            // Unlike PortName, BaudRate is applied to an already open port too.
            serialPort1.BaudRate = 9600;

            try
            {
                if (!serialPort1.IsOpen)
                    serialPort1.Open();
            }
            catch (Exception ex)
            {
                txtBarcode.Text = "ERROR" + ex.Message + " - Please Ensure Barcode Reader is plugged in and restart";
            }

            // Typing is allowed only once the port is open.
            if (serialPort1.IsOpen)
            {
                txtBarcode.ReadOnly = false;
            }
        }
    

        private void readData(object sender, EventArgs e)
        {
            txtBarcode.AppendText(RxString);
            
        }

        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // DataReceived fires on a secondary thread, so the text is handed to the UI thread
            // with a blocking Invoke.
            RxString = serialPort1.ReadExisting();
            this.Invoke(new EventHandler(readData));
        }
       }
}
