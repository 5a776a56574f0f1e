/*
 * Installs and removes Windows services in two ways: by calling the Service Control Manager
 * directly through advapi32 P/Invoke, or by running the installer classes built into a service
 * executable through AssemblyInstaller. The instance InstallService opens the manager, registers
 * an auto-start, own-process service, then starts it, and reports success only if the start call
 * succeeds. UnInstallService opens the manager, opens the named service with delete access and
 * deletes it. Both instance methods close every handle they opened before returning.
 */
using System;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace Utilities.WindowsServices
{
    /// <summary>
    /// Summary description for MyServiceInstaller.
    /// </summary>
    public class MyServiceInstaller
    {
        #region Win32Service API Library

        /// <summary>
        /// The same call releases both manager and service handles; each branch below closes the
        /// service handle first and the manager handle last.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle")]
        public static extern void CloseServiceHandle(IntPtr SCHANDLE);

        [DllImport("advapi32.dll", EntryPoint = "CreateService")]
        public static extern IntPtr CreateService(IntPtr SC_HANDLE, string lpSvcName, string lpDisplayName,
            int dwDesiredAccess, int dwServiceType, int dwStartType, int dwErrorControl, string lpPathName,
            string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword);

        [DllImport("advapi32.dll", EntryPoint = "DeleteService")]
        public static extern int DeleteService(IntPtr SVHANDLE);

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager")]
        public static extern IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int scParameter);

        /// <summary>
        /// The third argument is the desired access mask for the returned handle; UnInstallService
        /// passes DELETE there.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenService", SetLastError = true)]
        public static extern IntPtr OpenService(IntPtr SCHANDLE, string lpSvcName, int dwNumServiceArgs);

        /// <summary>
        /// Returns nonzero on success; zero arguments with a null vector starts the service with no
        /// arguments.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "StartService")]
        public static extern int StartService(IntPtr SVHANDLE, int dwNumServiceArgs, string lpServiceArgVectors);

        #endregion

        #region Members

        #endregion

        #region Functions

        /// <summary>
        /// Install the windows service found at svcPath using the service name of svcName 
        /// and the description of svcDispName.
        /// </summary>
        public bool InstallService(string svcPath, string svcName, string svcDispName)
        {
            int SC_MANAGER_CREATE_SERVICE = 0x0002;
            int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
            int SERVICE_ERROR_NORMAL = 0x00000001;
            int STANDARD_RIGHTS_REQUIRED = 0xF0000;
            int SERVICE_QUERY_CONFIG = 0x0001;
            int SERVICE_CHANGE_CONFIG = 0x0002;
            int SERVICE_QUERY_STATUS = 0x0004;
            int SERVICE_ENUMERATE_DEPENDENTS = 0x0008;
            int SERVICE_START = 0x0010;
            int SERVICE_STOP = 0x0020;
            int SERVICE_PAUSE_CONTINUE = 0x0040;
            int SERVICE_INTERROGATE = 0x0080;
            int SERVICE_USER_DEFINED_CONTROL = 0x0100;
            // SERVICE_ALL_ACCESS is the OR of the standard required rights and every specific
            // service right above; it must include SERVICE_START, because the handle CreateService
            // returns is passed straight to StartService.
            int SERVICE_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SERVICE_QUERY_CONFIG 
                | SERVICE_CHANGE_CONFIG | SERVICE_QUERY_STATUS | SERVICE_ENUMERATE_DEPENDENTS
                | SERVICE_START | SERVICE_STOP | SERVICE_PAUSE_CONTINUE | SERVICE_INTERROGATE
                | SERVICE_USER_DEFINED_CONTROL);

            int SERVICE_AUTO_START = 0x00000002;

            try
            {
                // Null machine and database names select the local machine's active services
                // database; only the create right is requested because CreateService is the only
                // call made on this handle.
                IntPtr sc_handle = MyServiceInstaller.OpenSCManager(null, null, SC_MANAGER_CREATE_SERVICE);

                if (sc_handle != IntPtr.Zero)
                {
                    // Null load-order group, dependencies, account and password register the
                    // service with no dependencies, running under the LocalSystem account.
                    IntPtr sv_handle = MyServiceInstaller.CreateService(sc_handle, svcName,
                        svcDispName,SERVICE_ALL_ACCESS, SERVICE_WIN32_OWN_PROCESS,
                        SERVICE_AUTO_START, SERVICE_ERROR_NORMAL, svcPath, null, IntPtr.Zero, null, null, null);
                    // A zero handle means registration failed, for example because a service with
                    // this name already exists; nothing is started in that case.
                    if (sv_handle == IntPtr.Zero)
                    {
                        MyServiceInstaller.CloseServiceHandle(sc_handle);
                        return false;
                    }
                    else // service installed. Now start the service
                    {
                        // The service handle is closed whatever StartService returns, so each path
                        // below only has the manager handle left to close.
                        int i = MyServiceInstaller.StartService(sv_handle, 0, null);
                        MyServiceInstaller.CloseServiceHandle(sv_handle);
                        // The service is registered but did not start; false is returned and the
                        // registration is left in place.
                        if(i==0)
                        {
                            MyServiceInstaller.CloseServiceHandle(sc_handle);
                            return false;
                        }
                        MyServiceInstaller.CloseServiceHandle(sc_handle);
                        return true;
                    }
                }
            }catch(Exception e)
            {
                throw e;
            }
            // Reached only when OpenSCManager returned a zero handle, for example when the process
            // lacks the rights to create services.
            return false;
        }

        /// <summary>
        /// UnInstall the windows service with the service name of svcName.
        /// </summary>
        public bool UnInstallService(string svcName)
        {
            int GENERIC_WRITE = 0x40000000;
            // Only write access is requested on the manager; the DELETE right is requested on the
            // service handle itself.
            IntPtr sc_hndl = MyServiceInstaller.OpenSCManager(null, null, GENERIC_WRITE);

            if (sc_hndl != IntPtr.Zero)
            {
                int DELETE = 0x10000;
                IntPtr svc_hndl = MyServiceInstaller.OpenService(sc_hndl, svcName, DELETE);

                if (svc_hndl == IntPtr.Zero)
                {
                    MyServiceInstaller.CloseServiceHandle(sc_hndl);
                    return false;
                }

                // DeleteService only marks the service for deletion; Windows removes it once it
                // has stopped and all open handles to it are closed.
                int i = MyServiceInstaller.DeleteService(svc_hndl);
                MyServiceInstaller.CloseServiceHandle(svc_hndl);

                if (i != 0)
                {
                    MyServiceInstaller.CloseServiceHandle(sc_hndl);
                    return true;
                }
                else
                    MyServiceInstaller.CloseServiceHandle(sc_hndl);
            }
            return false;
        }

        /// <summary>
        /// Install the windows service found at ExeFilename. (the service is made by InstallUtil.exe).
        /// </summary>
        public static void InstallService(string ExeFilename)
        {
            AssemblyInstaller AssemblyInstaller1 = new
                AssemblyInstaller(ExeFilename, null);
            // Gives this installation a fresh InstallContext instead of reusing an existing one.
            AssemblyInstaller1.UseNewContext = true;
            AssemblyInstaller1.Install(null);
            // Install alone leaves the installation uncommitted, so Commit must follow it for the
            // installers' commit actions to run.
            AssemblyInstaller1.Commit(null);
        }

        /// <summary>
        /// UnInstall the windows service found at ExeFilename (the service installed by InstallUtil.exe).
        /// </summary>
        public static void UninstallService(string ExeFilename)
        {
            AssemblyInstaller AssemblyInstaller1 = new AssemblyInstaller(
                ExeFilename, null);
            AssemblyInstaller1.UseNewContext = true;
            // Uninstall takes no saved state and needs no Commit step afterwards.
            AssemblyInstaller1.Uninstall(null);
        }
        #endregion
    }
}
