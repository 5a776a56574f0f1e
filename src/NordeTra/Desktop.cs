using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace NordeTra {
    public static class Desktop
    {
        private const uint DESKTOP_SWITCHDESKTOP = 0x0100;

        [DllImport("user32.dll", EntryPoint = "OpenDesktop", CharSet = CharSet.Auto)]
        private static extern IntPtr OpenDesktop(String lpszDesktop, uint dwFlags, bool fInherit, uint dwDesiredAccess);

        [DllImport("user32.dll", EntryPoint = "SwitchDesktop")]
        private static extern bool SwitchDesktop(IntPtr hDesktop);

        [DllImport("user32.dll", EntryPoint = "CloseDesktop")]
        private static extern bool CloseDesktop(IntPtr hDesktop);

        /// <summary>
        /// Returns true when SwitchDesktop to the default desktop fails, which happens while the
        /// workstation is locked or a secure desktop is showing. A failed OpenDesktop returns
        /// false, so an error reads as unlocked.
        /// </summary>
        public static bool IsLocked()
        {
            // The access mask is a 32-bit DWORD.
            IntPtr desktop = OpenDesktop("Default", 0, false, DESKTOP_SWITCHDESKTOP);

            if (IntPtr.Zero == desktop) // Error
                return false;
            else
            {
                bool switched = SwitchDesktop(desktop);
                CloseDesktop(desktop);
                return !switched;
            }
        }
    }
}
