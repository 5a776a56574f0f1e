using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace NordeTra
{
    public class ExternalProcess
    {
        /// <summary>
        /// Service control manager access rights. The GENERIC values here are the mapped SCM
        /// rights, not the generic bits in ACCESS_MASK.
        /// </summary>
        [Flags]
        private enum SCM_ACCESS : uint
        {
            /// <summary>
            /// Required to connect to the service control manager.
            /// </summary>
            SC_MANAGER_CONNECT = 0x00001,

            /// <summary>
            /// Required to call the CreateService function to create a service 
            /// object and add it to the database.
            /// </summary>
            SC_MANAGER_CREATE_SERVICE = 0x00002,

            /// <summary>
            /// Required to call the EnumServicesStatusEx function to list the 
            /// services that are in the database.
            /// </summary>
            SC_MANAGER_ENUMERATE_SERVICE = 0x00004,

            /// <summary>
            /// Required to call the LockServiceDatabase function to acquire a 
            /// lock on the database.
            /// </summary>
            SC_MANAGER_LOCK = 0x00008,

            /// <summary>
            /// Required to call the QueryServiceLockStatus function to retrieve 
            /// the lock status information for the database.
            /// </summary>
            SC_MANAGER_QUERY_LOCK_STATUS = 0x00010,

            /// <summary>
            /// Required to call the NotifyBootConfigStatus function.
            /// </summary>
            SC_MANAGER_MODIFY_BOOT_CONFIG = 0x00020,

            /// <summary>
            /// Included in SC_MANAGER_ALL_ACCESS
            /// </summary>
            SC_MANAGER_ALL_ACCESS = 0xF003F,

            GENERIC_READ = 0x20014,

            GENERIC_WRITE = 0x20022,

            GENERIC_EXECUTE = 0x20009,

            GENERIC_ALL = 0xF003F
        }

        /// <summary>
        /// Per-service access rights. SERVICE_NO_CHANGE is a sentinel for configuration calls, not
        /// a right, so it must not be OR-ed with the others.
        /// </summary>
        [Flags]
        private enum SERVICE_ACCESS : uint
        {
            /// <summary>
            /// Do not change the service type.
            /// </summary>
            SERVICE_NO_CHANGE = 0xFFFFFFFF,

            /// <summary>
            /// Required to call the QueryServiceConfig and 
            /// QueryServiceConfig2 functions to query the service configuration.
            /// </summary>
            SERVICE_QUERY_CONFIG = 0x00001,

            /// <summary>
            /// Required to call the ChangeServiceConfig or ChangeServiceConfig2 function 
            /// to change the service configuration. Because this grants the caller 
            /// the right to change the executable file that the system runs, 
            /// it should be granted only to administrators. 
            /// </summary>
            SERVICE_CHANGE_CONFIG = 0x00002,

            /// <summary>
            /// Required to call the QueryServiceStatusEx function to ask the service 
            /// control manager about the status of the service.
            /// </summary>
            SERVICE_QUERY_STATUS = 0x00004,

            /// <summary>
            /// Required to call the EnumDependentServices function to enumerate 
            /// all the services dependent on the service.
            /// </summary>
            SERVICE_ENUMERATE_DEPENDENTS = 0x00008,

            /// <summary>
            /// Required to call the StartService function to start the service.
            /// </summary>
            SERVICE_START = 0x00010,

            /// <summary>
            /// Required to call the ControlService function to stop the service.
            /// </summary>
            SERVICE_STOP = 0x00020,

            /// <summary>
            /// Required to call the ControlService function to 
            /// pause or continue the service.
            /// </summary>
            SERVICE_PAUSE_CONTINUE = 0x00040,

            /// <summary>
            /// Required to call the ControlService function to ask the 
            /// service to report its status immediately.
            /// </summary>
            SERVICE_INTERROGATE = 0x00080,

            /// <summary>
            /// Required to call the ControlService function to specify a user-defined control code.
            /// </summary>
            SERVICE_USER_DEFINED_CONTROL = 0x00100,

            STANDARD_RIGHTS_REQUIRED = 0xF0000,

            /// <summary>
            /// Includes STANDARD_RIGHTS_REQUIRED in addition to all access rights in this table.
            /// </summary>
            SERVICE_ALL_ACCESS = 0xF01FF,
        }

        /// <summary>
        /// The DESKTOP_ and WINSTA_ values share low bits, such as 0x1 for DESKTOP_READOBJECTS and
        /// WINSTA_ENUMDESKTOPS. Combine only flags meant for the same object type.
        /// </summary>
        [Flags]
        enum ACCESS_MASK : uint
        {
            DELETE = 0x00010000,
            READ_CONTROL = 0x00020000,
            WRITE_DAC = 0x00040000,
            WRITE_OWNER = 0x00080000,
            SYNCHRONIZE = 0x00100000,
            STANDARD_RIGHTS_REQUIRED = 0x000F0000,
            STANDARD_RIGHTS_READ = 0x00020000,
            STANDARD_RIGHTS_WRITE = 0x00020000,
            STANDARD_RIGHTS_EXECUTE = 0x00020000,
            STANDARD_RIGHTS_ALL = 0x001F0000,
            SPECIFIC_RIGHTS_ALL = 0x0000FFFF,
            ACCESS_SYSTEM_SECURITY = 0x01000000,
            MAXIMUM_ALLOWED = 0x02000000,
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            GENERIC_EXECUTE = 0x20000000,
            GENERIC_ALL = 0x10000000,
            DESKTOP_READOBJECTS = 0x00000001,
            DESKTOP_CREATEWINDOW = 0x00000002,
            DESKTOP_CREATEMENU = 0x00000004,
            DESKTOP_HOOKCONTROL = 0x00000008,
            DESKTOP_JOURNALRECORD = 0x00000010,
            DESKTOP_JOURNALPLAYBACK = 0x00000020,
            DESKTOP_ENUMERATE = 0x00000040,
            DESKTOP_WRITEOBJECTS = 0x00000080,
            DESKTOP_SWITCHDESKTOP = 0x00000100,
            WINSTA_ENUMDESKTOPS = 0x00000001,
            WINSTA_READATTRIBUTES = 0x00000002,
            WINSTA_ACCESSCLIPBOARD = 0x00000004,
            WINSTA_CREATEDESKTOP = 0x00000008,
            WINSTA_WRITEATTRIBUTES = 0x00000010,
            WINSTA_ACCESSGLOBALATOMS = 0x00000020,
            WINSTA_EXITWINDOWS = 0x00000040,
            WINSTA_ENUMERATE = 0x00000100,
            WINSTA_READSCREEN = 0x00000200,
            /// <summary>
            /// 0x37F combines every WINSTA_ flag listed above:
            /// 0x1+0x2+0x4+0x8+0x10+0x20+0x40+0x100+0x200.
            /// </summary>
            WINSTA_ALL_ACCESS = 0x0000037F
        }

        const Int32 READ_CONTROL = 0x00020000;
        const Int32 WRITE_DAC = 0x00040000;

        const Int32 DESKTOP_WRITEOBJECTS = 0x00000080;
        const Int32 DESKTOP_READOBJECTS = 0x00000001;

        [DllImport("user32.dll", SetLastError = true)]
        extern static bool SetThreadDesktop(IntPtr hDesktop);

        [DllImport("user32.dll", SetLastError = true)]
        extern static IntPtr OpenDesktop(String lpszDesktop, UInt32 dwFlags, bool fInherit, UInt32 dwDesiredAccess);

        [DllImport("user32.dll", SetLastError = true)]
        extern static IntPtr GetProcessWindowStation();

        [DllImport("user32.dll", SetLastError = true)]
        extern static IntPtr OpenWindowStation(String lpszWinSta, bool fInherit, ACCESS_MASK dwDesiredAccess);

        [DllImport("user32.dll", SetLastError = true)]
        extern static IntPtr SetProcessWindowStation(IntPtr hWinsta);


        /// <summary>
        /// The path of the last call. Each call's thread is handed its own path, so two quick calls
        /// each launch theirs.
        /// </summary>
        string sFilePath = "";

        /// <summary>
        /// Returns true as soon as the thread is started, not when the launch succeeds. Results
        /// appear only on the console.
        /// </summary>
        public bool StartProcess(string filePath)
        {
            sFilePath = filePath;
            Thread thr = new Thread(() => Thread_StartProcess(filePath));
            thr.Start();

            return true;
        }
        /// <summary>
        /// The window station must be set for the process before the desktop is opened by name,
        /// because OpenDesktop looks for the desktop in the current window station. The thread
        /// desktop must be set before Process.Start so that the child gets winsta0 and the default
        /// desktop.
        /// </summary>
        void Thread_StartProcess(string filePath)
        {
            // The original station handle is only logged and never restored, so the whole process
            // stays on winsta0 afterwards.
            IntPtr hSavedStation = GetProcessWindowStation();
            // GetLastWin32Error is meaningful only when the preceding call failed; after a success
            // it may hold an old value.
            Console.WriteLine("GetProcessWindowStation Lasterror= " + Marshal.GetLastWin32Error().ToString());
            Console.WriteLine("GetProcessWindowStation hwinstaSave= " + hSavedStation.ToString());

            IntPtr hWindowStation = OpenWindowStation("winsta0",
                                                      false,
                                                      ACCESS_MASK.WINSTA_ALL_ACCESS);
            Console.WriteLine("OpenWindowStation lasterror = " + Marshal.GetLastWin32Error().ToString());
            Console.WriteLine("OpenWindowStation hwinsta= " + hWindowStation.ToString());

            // Returns nonzero on success despite the IntPtr declaration. A zero handle from
            // OpenWindowStation makes this call fail.
            IntPtr stationSet = SetProcessWindowStation(hWindowStation);
            Console.WriteLine("SetProcessWindowStation lasterror = " + Marshal.GetLastWin32Error().ToString());
            Console.WriteLine("SetProcessWindowStation hwinsta2= " + stationSet.ToString());
            // The flags add up to 0x20000 | 0x40000 | 0x80 | 0x1 = 0x60081.
            uint flags = READ_CONTROL | WRITE_DAC | DESKTOP_WRITEOBJECTS | DESKTOP_READOBJECTS;
            IntPtr hDesktop = OpenDesktop("default", 0, true,flags );
            Console.WriteLine("OpenDesktop lasterror = " + Marshal.GetLastWin32Error().ToString());
            Console.WriteLine("OpenDesktop hdesk= " + hDesktop.ToString());

            // SetThreadDesktop fails if this thread already owns windows or hooks, which is why a
            // fresh thread is used.
            bool desktopSet = SetThreadDesktop(hDesktop);
            Console.WriteLine("SetThreadDesktop lasterror = " + Marshal.GetLastWin32Error().ToString());
            Console.WriteLine("SetThreadDesktop Success= " + desktopSet.ToString());

            try
            {
                Process extProcess = new Process();
                extProcess.StartInfo.FileName = filePath;
                extProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Start returns false when an existing process is reused, for example when a
                // document opens in an application that is already running.
                if (extProcess.Start())
                {
                    Console.WriteLine("Process started ");
                }
                else
                {
                    Console.WriteLine("Not started!");
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("Start {0} failed. Error: {1}", filePath, e.Message);
            }
        }
        private Process extProcess;





    }


}
