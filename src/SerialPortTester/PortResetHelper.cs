using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace SerialPortTester
{
    /// <summary>
    /// Resets a serial port before a SerialPort reopens it: clears the abort-on-error flag a
    /// previous user left in the port's settings and any error pending on it, since with that
    /// flag set every read and write on the port is aborted.
    /// </summary>
    public static class PortResetHelper
    {
        const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000;
        const uint OPEN_EXISTING = 3;
        const int fAbortOnError = 0x4000;

        public static void Execute(string portName)
        {
            // Share mode 0 opens the port exclusively, so this fails while any other handle holds
            // it. The \\.\ prefix is the device path form Win32 needs for names such as COM10.
            using (SafeFileHandle handle = CreateFile(@"\\.\" + portName, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                // Win32Exception with no arguments reports the last Win32 error, which
                // SetLastError = true keeps for it.
                if (handle.IsInvalid)
                    throw new IOException(portName + ": " + new Win32Exception().Message);
                DCB dcb = new DCB();
                // GetCommState reads the size from the struct, so it is set first. Here it is
                // 4+4+4 + 3×2 + 8×1 + 2 = 28 bytes.
                dcb.DCBlength = Marshal.SizeOf(dcb);
                if (!GetCommState(handle, ref dcb))
                    throw new IOException(portName + ": " + new Win32Exception().Message);
                // Clears only that bit. Every other setting is written back exactly as read.
                dcb.Flags &= ~fAbortOnError;
                if (!SetCommState(handle, ref dcb))
                    throw new IOException(portName + ": " + new Win32Exception().Message);
                int errors;
                // The result and the error bits are discarded. The call is only made so no error
                // is left pending when the port reopens.
                ClearCommError(handle, out errors, IntPtr.Zero);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        struct DCB
        {
            public int DCBlength;
            public int BaudRate;
            /// <summary>
            /// The native bit fields all share this one int.
            /// </summary>
            public int Flags;
            public short wReserved, XonLim, XoffLim;
            public byte ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
            public short wReserved1;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetCommState(SafeFileHandle hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommState(SafeFileHandle hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ClearCommError(SafeFileHandle hFile, out int lpErrors, IntPtr lpStat);
    }
}
