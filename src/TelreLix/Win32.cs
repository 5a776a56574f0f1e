using System;
using System.Runtime.InteropServices;

namespace TelreLix
{
    /// <summary>
    /// Device-notification declarations used by Form1 and BarcodeReaderForm.
    /// </summary>
    public static class Win32
    {
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        public static readonly Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", EntryPoint = "RegisterDeviceNotification", SetLastError = true)]
        static extern IntPtr NativeRegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, int Flags);

        /// <summary>
        /// Returns IntPtr.Zero on failure, also where user32 has no such function (not Windows),
        /// so the caller's failure report runs.
        /// </summary>
        public static IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, int Flags)
        {
            try { return NativeRegisterDeviceNotification(hRecipient, NotificationFilter, Flags); }
            catch (EntryPointNotFoundException) { return IntPtr.Zero; }
            catch (DllNotFoundException) { return IntPtr.Zero; }
        }

        /// <summary>The error code the last call above left (SetLastError).</summary>
        public static int GetLastError()
        {
            return Marshal.GetLastWin32Error();
        }
    }
}
