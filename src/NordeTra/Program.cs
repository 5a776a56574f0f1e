/*
 * Starts the program in one of several modes chosen by command-line switches: an interactive form,
 * Windows service install or uninstall, a quick reconfiguration, stopping other running copies,
 * or, when no switch matches, running as a Windows service. Main first scans for the form
 * switches, then dispatches the remaining dash- or slash-prefixed switches. doConfig stops the
 * service, rewrites config.xml beside the executable from the switch values, optionally registers
 * the client with the cloud web service, and then starts the service again. The install, uninstall
 * and config actions each write their progress to a log file named after the executable path.
 * TraceInstaller is the RunInstaller-marked class used by installer tooling; it registers the
 * service to run as LocalSystem with manual start and turns on desktop interaction at commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ServiceProcess;
using System.IO;
using System.Diagnostics;
using Utilities.WindowsServices;
using System.Management;
using System.Configuration.Install;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using ZenmeZa;
using RALNOVOBase.Xml;
using RALNOVOBase;
using System.ComponentModel;
using Utilities;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.Net;
using System.IO.Ports;
using NordeTra.dk.evretro.GarveRel;

namespace NordeTra
{
    static class Program
    {
        /// <summary>
        /// Declares the Win32 AllocConsole function, which gives the process a new console window.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool AllocConsole();

        /// <summary>
        /// Decides the run mode from the command line. Recognised switches are handled in-process
        /// and set Done. With no recognised switch, the executable runs as the Windows service.
        /// </summary>
        static void Main()
        {
            // Index 0 holds the executable path, so both loops start at 1.
            string[] args = Environment.GetCommandLineArgs();
            
            bool Done= false;
            for (int i = 1; i < args.Length; i++)
            {
                // The comparisons are exact and case-insensitive, so "-UI" matches. "/ui" does not
                // match, and it is also ignored by the switch below.
                if (string.Compare(args[i], "-ui", true) == 0) Done = true;
                if (string.Compare(args[i], "-debug", true) == 0) Done = true;
                if (string.Compare(args[i], "-install", true) == 0) Done = true;
                if (string.Compare(args[i], "-setup", true) == 0) Done = true;
            }
            
            
            // Any form switch wins over every other switch. The form runs, and Main returns
            // without running the service.
            if (Done)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
                return;
            }

            Done = false;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("-") || args[i].StartsWith("/"))
                {
                    // The first character is dropped whether it is '-' or '/', and the rest is
                    // lowercased. Because "-install" was already taken by the form check above,
                    // this install case is reached only through "/install", "-i" or "/i".
                    switch (args[i].Substring(1).ToLower())
                    {
                        case "install":
                        case "i":
                            MyServiceInstaller s = new MyServiceInstaller();
                            // The log sits next to the executable, for example
                            // "NordeTra.exe_i.log". It is recreated on each run, and the using
                            // block closes it even if installation throws.
                            using (StreamWriter sw = new StreamWriter(Assembly.GetExecutingAssembly().Location + "_i.log"))
                            {
                                sw.WriteLine("Path: {0}", Assembly.GetExecutingAssembly().Location);
                                try
                                {
                                    s.InstallService(Assembly.GetExecutingAssembly().Location, TQATraceService.LocalServiceName, TQATraceService.LocalServiceName);
                                }
                                catch (Exception e)
                                {
                                    // An install failure is only written to the log, and Done is
                                    // still set, so the program exits without running as a
                                    // service.
                                    sw.WriteLine("error:{0}", e.Message);
                                }
                            }
                            
                            Done = true;
                            break;
                        case "uninstall":
                        case "u":
                            MyServiceInstaller u = new MyServiceInstaller();
                            using (StreamWriter sw = new StreamWriter(Assembly.GetExecutingAssembly().Location + "_u.log"))
                            {
                                sw.WriteLine("Path: {0}", Assembly.GetExecutingAssembly().Location);
                                ServiceController sc = null;
                                try
                                {
                                    // The service must be stopped before it is removed. Any error
                                    // here, such as the service not existing, is logged, and the
                                    // uninstall below is still attempted.
                                    sc = new ServiceController(TQATraceService.LocalServiceName);
                                    if (sc.Status == ServiceControllerStatus.Running)
                                    {
                                        // If the service has not stopped within 13 seconds,
                                        // WaitForStatus throws a timeout exception. That exception
                                        // lands in the catch below.
                                        TimeSpan timeout = TimeSpan.FromMilliseconds(13000);
                                        sc.Stop();
                                        sc.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                                        sw.WriteLine("");
                                        sw.WriteLine("Stop: {0} statue for {1}", sc.Status, TQATraceService.LocalServiceName);
                                        sw.WriteLine("");
                                    }
                                }
                                catch (Exception e)
                                {
                                    sw.WriteLine("Stop.Error: {0}", e.Message);
                                }
                               
                                
                                try
                                {
                                    u.UnInstallService(TQATraceService.LocalServiceName);
                                }
                                catch (Exception e)
                                {
                                    sw.WriteLine("error:{0}", e.Message);
                                }
                            }
                            
                            
                            Done = true;
                            break;
                        case "config":
                        case "c":
                            // doConfig gets the current index, so it scans from the config switch
                            // onwards. Earlier arguments are ignored, and the config switch itself
                            // has no colon, so it is skipped there.
                            doConfig(i, args);
                            Done = true;
                            break;
                        case "quit":
                        case "q":
                            {
                                // For an executable "NordeTra.exe", this checks
                                // "NordeTra.exe.config" in the same folder.
                                string filename = Assembly.GetExecutingAssembly().Location + ".config";
                                if (File.Exists(filename))
                                {
                                    FileInfo fi = new FileInfo(filename);
                                    Console.WriteLine("OK: {0}", fi.Name);
                                    Serializer.DeSerializeObjectXml<Config>(fi.DirectoryName + @"\config.xml");
                                }
                                Process current = Process.GetCurrentProcess();
                                Console.WriteLine("Do quit: {0}, {1}", current.ProcessName, current.TotalProcessorTime);
                                // Processes are matched by process name, so any running copy of
                                // this executable is found, whatever its mode.
                                foreach (Process p in Process.GetProcessesByName(current.ProcessName))
                                {
                                    Console.WriteLine("List quit: {0}", p.TotalProcessorTime);
                                    // The running process picks out its own entry by its process id.
                                    // Every other process with the same name is killed, including a
                                    // running service instance.
                                    if (current.Id != p.Id)
                                    {
                                        Console.WriteLine("Now quit: {0}", current.TotalProcessorTime);
                                        p.Kill();
                                    }

                                }

                                Done = true;
                                break;
                            }


                        default:
                            break;

                    }
                }
            }

            if (!Done)
            {
                
                // This is reached only when no switch above set Done.
                ServiceBase[] ServicesToRun = 
					new ServiceBase[] { new TQATraceService() };

                try
                {
                    ServiceBase.Run(ServicesToRun);
                }
                catch (Exception e)
                {
                    // When ServiceBase.Run throws, the error is logged and printed. The user may
                    // then choose to open the interactive form.
                    Logger.Default.Error(e);
                    Console.WriteLine("Error: {0}", e.ToString());
                    if (MessageBox.Show("Start in debug mode", "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new MainForm());
                    }
                }


            }
        }

        /// <summary>
        /// Applies "-key:value" switches to config.xml and restarts the service around the change.
        /// Defaults apply to every key not given. Progress goes to "&lt;exe&gt;_c.log", and the
        /// password is always logged as "****".
        /// </summary>
        static void doConfig(int i, string[] args)
        {
            using (StreamWriter sw = new StreamWriter(Assembly.GetExecutingAssembly().Location + "_c.log"))
            {
                string client = "DemoClient";
                string webserver = "demo-client.example";
                string pwpost = "DemoPost";
                // The derived password goes to the cloud over TLS; only this machine's own loopback keeps plain HTTP.
                string scheme = "https";
                string path = "/lab";
                string location = "1";

                string provider_remove = "";
                string provider_copy = "";
                bool client_assigned = false;
                string ip_test = "";
                for (int x = i; x < args.Length; x++)
                {
                    if (args[x].StartsWith("-") || args[x].StartsWith("/"))
                    {
                        string p = args[x].Substring(1);
                        // The key is matched in lowercase, but each value is cut from the
                        // original-case text at the same colon position. For example,
                        // "-client:Acme" gives index 6, key "client" and value "Acme". A switch
                        // without a colon, or with the colon first, is ignored.
                        string lowerOption = args[x].Substring(1).ToLower();
                        int index = lowerOption.IndexOf(":");
                        if (index > 0)
                        {
                            string key = lowerOption.Substring(0, index);
                            switch (key)
                            {
                                case "client":
                                    client = p.Substring(index + 1);
                                    break;
                                case "cloud":
                                    webserver = p.Substring(index + 1);
                                    // test
                                    try
                                    {
                                        scheme = new Uri("http://" + webserver).IsLoopback ? "http" : "https";
                                        WebRequest webRequest = WebRequest.Create(string.Format("{1}://{0}", webserver, scheme));
                                        webRequest.Credentials = CredentialCache.DefaultCredentials;

                                        // A successful GET on the site root marks the cloud as
                                        // reachable. That enables the web service registration
                                        // later on. On failure, the exception message becomes the
                                        // status text that is logged.
                                        WebResponse webResponse = webRequest.GetResponse();
                                        Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);
                                        StreamReader srdr = new StreamReader(webResponse.GetResponseStream());
                                        ip_test = srdr.ReadToEnd();
                                        // Only the fixed text "cloud ok" is kept for the log, not
                                        // the response body.
                                        ip_test = "cloud ok";
                                        Console.WriteLine(ip_test);
                                        srdr.Close();
                                        webResponse.Close();
                                        client_assigned = true;
                                    }
                                    catch (Exception e)
                                    {
                                        ip_test = e.Message;
                                    }                                    
                                    break;
                                case "pwpost":
                                    pwpost = p.Substring(index + 1);
                                    break;
                                case "location":
                                    location = p.Substring(index + 1);
                                    break;
                                case "path":
                                    {
                                        path = p.Substring(index + 1);
                                        // The path always starts with '/' and has no trailing '/'.
                                        // For example, "lab/" becomes "/lab", so the URLs built
                                        // later read "host/lab/...".
                                        if (!path.StartsWith("/")) { path = "/" + path; }
                                        if (path.EndsWith("/")) { path = path.Substring(0, path.Length - 1); }
                                        break;
                                    }
                                case "remove":
                                    {
                                        provider_remove = p.Substring(index + 1);
                                        break;
                                    }
                                case "copy":
                                    {
                                        provider_copy = p.Substring(index + 1);
                                        // The copy option must be exactly "source;target".
                                        // Anything with another number of parts clears it, which
                                        // disables copying.
                                        if (provider_copy.Split(new char[] {';'}).Length != 2) provider_copy = "";
                                        break;
                                    }
                                default:
                                    break;

                            }
                        }
                    }
                }

                sw.WriteLine("{0}",DateTime.Now);
                sw.WriteLine("");
                sw.WriteLine("syntax: NordeTra.exe -c -client:userid -cloud:cloud.example -path:/lab -location:1 -pwpost:DemoPost");
                sw.WriteLine("");
                sw.WriteLine("Provider options:");
                sw.WriteLine("-remove:xxx;ssss -copy:xyz;abc");
                // Available serial port names are listed in the log so they can be used in later
                // configuration.
                string[] ports = SerialPort.GetPortNames();
                if ( ports.Length > 0)
			    {
                    sw.WriteLine("");
                    sw.WriteLine("COM Ports:");
                    foreach (string port in ports)
                    {
                        sw.WriteLine("Port: {0}", port);
                    }
                    sw.WriteLine("");
			    }

                sw.WriteLine("Path: {0}", Assembly.GetExecutingAssembly().CodeBase);
                // Nothing is changed unless the executable's .config file exists. Otherwise only
                // the message in the else branch is logged.
                string filename = Assembly.GetExecutingAssembly().Location + ".config";
                if (File.Exists(filename))
                {
                    
                    FileInfo fi = new FileInfo(filename);
                    sw.WriteLine("OK: {0}", fi.Name);
                    ServiceController sc = null;
                    try
                    {
                        // sc is assigned before Status is read. If the service is missing, the
                        // exception is logged as a warning, sc stays non-null, and the restart
                        // block below then logs its own warning.
                        sc = new ServiceController(TQATraceService.LocalServiceName);
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            sc.Stop();
                            sc.WaitForStatus(ServiceControllerStatus.Stopped);
                            sw.WriteLine("");
                            sw.WriteLine("OK Stop: {0}", TQATraceService.LocalServiceName);
                            sw.WriteLine("");
                        }
                    }
                    catch (Exception e)
                    {
                        sw.WriteLine("Warning: {0}", e.Message);
                    }

                    // Settings are changed only when config.xml exists beside the executable.
                    // Without it, the service is still restarted, but no file is written.
                    if (File.Exists(fi.DirectoryName + @"\config.xml"))
                    {
                        sw.WriteLine("OK: {0}", "config.xml");
                        sw.WriteLine("\tClient: {0}", client);
                        sw.WriteLine("\tCLOUD: {0}, {1}", webserver, ip_test);
                        sw.WriteLine("");
                        sw.WriteLine("\tPath: {0}", path);
                        sw.WriteLine("\tpwpost: {0}", "****");
                        Config config = Serializer.DeSerializeObjectXml<Config>(fi.DirectoryName + @"\config.xml");
                        config.EnabledLog = true;
                        config.WebserviceURL = string.Format("{2}://{0}{1}/wsgarverel.asmx", webserver, path, scheme);
                        string urlcloud_labconfig = string.Format("{2}://{0}{1}/WSLabConfig.asmx", webserver, path, scheme);
                        string urlcloud = string.Format("{2}://{0}{1}/default.aspx", webserver, path, scheme);
                        // For example, client "Acme" with location "1" gives "GARVERELAcme-1".
                        config.LABLinkName = string.Format("GARVEREL{0}-{1}", client, location);

                        config.WebserviceClientId = client;
                        // Credentials come from the client name. For client "Acme" and pwpost
                        // "DemoPost", the user id is "AcmeLab" and the password is "AcmeDemoPost".
                        // The upload account reuses both values.
                        config.WebserviceUserId = client + "Lab";
                        config.WebservicePassword = string.Format("{0}{1}", client, pwpost);
                        config.WebserviceUploadUserId = config.WebserviceUserId;
                        config.WebserviceUploadPassword = config.WebservicePassword;
                        // The event address takes the form "host:4711:socket", for example
                        // "cloud.example:4711:socket".
                        config.EventIPAddress = string.Format("{0}:4711:socket", webserver);

                        // select/remove
                        LABProvider[] labproviders = config.LABProviders.ToArray();
                        // The loop walks a snapshot array, so removing and adding entries in
                        // config.LABProviders during the loop does not disturb it. A provider
                        // removed in this pass can still serve as the copy source.
                        for (int x = 0; x < labproviders.Length; x++)
                        {

                            LABProvider provider = labproviders[x];
                            // An empty remove option splits into one empty string, so it matches
                            // only a provider whose alias is empty.
                            if (provider_remove.Split(new char[] { ';' }).Where(s => s == provider.Alias).Count() > 0)   config.LABProviders.Remove(provider);

                            // Only the source alias is copied, and only while no provider has the new alias yet.
                            if (provider_copy != "" && provider_copy.Split(new char[] { ';' })[0] == provider.Alias
                                && !config.LABProviders.Any(q => q.Alias == provider_copy.Split(new char[] { ';' })[1]))
                            {
                                LABProvider newprovider = new LABProvider();
                                // The copy starts with an empty Guid and is hidden. Its base path
                                // gets the new alias added, so a source BasePath "C:\lab\" with
                                // alias "xyz" becomes "C:\lab\xyz\".
                                newprovider.ID = Guid.Empty;
                                newprovider.LabEqAddress = provider.LabEqAddress;
                                newprovider.LabPort = provider.LabPort;
                                newprovider.Name = provider.Name;
                                newprovider.Alias = provider_copy.Split(new char[] { ';' })[1];
                                newprovider.BasePath = provider.BasePath + newprovider.Alias + "\\";
                                newprovider.Visible = false;
                                newprovider.LogPath = provider.LogPath;
                                newprovider.EnabledLog= provider.EnabledLog;                                

                                // One new translation entry is made for each source entry. Each
                                // new entry has only the new base path and the XSL name
                                // "data\<alias>.xsl", and no other field of the source entry is
                                // carried over.
                                foreach (OnDoTranslate translate in provider.TranslateDocs)
                                {
                                    OnDoTranslate newTranslate = new OnDoTranslate();
                                    newTranslate.BasePath = provider.BasePath + newprovider.Alias + "\\";
                                    newTranslate.XSLFileName = @"data\" + newprovider.Alias + ".xsl";
                                    newprovider.TranslateDocs.Add(newTranslate);
                                }


                                config.LABProviders.Add(newprovider);
                            }

                        }




                        // The file is written before the cloud call, so a failed registration
                        // leaves the local settings saved.
                        Serializer.SerializeObjectXml<Config>(fi.DirectoryName + @"\config.xml", config);


                        // Registration runs only when the -cloud probe succeeded in this run.
                        if (client_assigned)
                        {
                            // do config new
                            try
                            {
                                sw.WriteLine("");
                                sw.WriteLine("Sanimalis user settings");
                                sw.WriteLine("\tconfig URL: {0}", urlcloud_labconfig);
                                sw.WriteLine("\tworklist URL: {0}", config.WebserviceURL);
                                sw.WriteLine("\tClientId: {0}", config.WebserviceClientId);
                                sw.WriteLine("\tUserId: {0}", config.WebserviceUserId);
                                sw.WriteLine("\tPassword: {0}", "****");

                                // The client is built with its default binding, and only the
                                // endpoint address is replaced by the configured worklist URL.
                                WSGarveRelSoapClient cloudprovider = new WSGarveRelSoapClient
                                {
                                    Endpoint =
                                    {
                                        Address = new EndpointAddress(config.WebserviceURL)
                                    }
                                };
                                // For HTTPS, the binding is switched to transport security. If the
                                // binding is not a BasicHttpBinding, the cast throws and the catch
                                // logs the cloud error.
                                if (scheme == "https") ((BasicHttpBinding)cloudprovider.Endpoint.Binding).Security.Mode = BasicHttpSecurityMode.Transport;

                                cloudprovider.preSendWR(config.WebserviceClientId, config.WebserviceUserId, config.WebservicePassword);
                            }
                            catch (Exception e)
                            {
                                // On failure, the log points to the cloud's default.aspx page,
                                // where the same user settings can be made by hand.
                                sw.WriteLine("Cloud error on, Sanimalis user config: {0}, do it from web {1}", e.Message, urlcloud);
                            }
                                
                        }
                    }

                    // The service is started again only if it is now stopped. This covers both a
                    // service stopped above and one that was not running before.
                    if (sc != null)
                    {
                        try
                        {
                            if (sc.Status == ServiceControllerStatus.Stopped)
                            {
                                sc.Start();
                                sc.WaitForStatus(ServiceControllerStatus.Running);
                                sw.WriteLine("");
                                sw.WriteLine("OK Start: {0}", TQATraceService.LocalServiceName);
                                sw.WriteLine("");
                            }
                        }
                        catch (Exception e)
                        {
                            sw.WriteLine("Warning: {0}", e.Message);
                        }

                    }
                }
                else
                {

                    sw.WriteLine("Main configfile not found: {0}, quick config is skiped", filename);
                }
            }
        }

    }

    /// <summary>
    /// RunInstaller(true) marks this class for installer tooling. It registers the service "NS
    /// LabLink" to run as LocalSystem with manual start.
    /// </summary>
    [RunInstaller(true)]
    public class TraceInstaller : Installer
  {
  private ServiceProcessInstaller processInstaller;
  private ServiceInstaller serviceInstaller;
  /// <summary>
  /// This holds only the service name, which Commit uses to find the service through WMI.
  /// </summary>
  private ServiceController   serviceController;

  private System.ComponentModel.IContainer components;

  public TraceInstaller()
  {
  InitializeComponent();
  serviceController = new ServiceController();

  processInstaller = new ServiceProcessInstaller();
  serviceInstaller = new ServiceInstaller();

  // Set identity of service
  processInstaller.Account = ServiceAccount.LocalSystem;
  // Manual start initially
  serviceInstaller.StartType = ServiceStartMode.Manual;
  // The service displayed name
  serviceInstaller.ServiceName = "NS LabLink";
  serviceController.ServiceName = serviceInstaller.ServiceName;
  // Add installers to collection
  Installers.Add(serviceInstaller);
  // Both installers are added to the Installers collection, so both run when the assembly is
  // installed.
  Installers.Add(processInstaller);
  }

  /// <summary>
  /// After the install is committed, WMI Win32_Service.Change sets DesktopInteract to true for the
  /// named service, and then the base commit runs. A WMI failure here throws out of Commit.
  /// </summary>
  public override void Commit(System.Collections.IDictionary savedState) 
  {
  // Set interactive flag
  ConnectionOptions coOptions = new ConnectionOptions();
  coOptions.Impersonation = ImpersonationLevel.Impersonate;
  ManagementScope mgmtScope = new ManagementScope(@"root\CIMV2", coOptions);
  mgmtScope.Connect();
  ManagementObject wmiService = new ManagementObject("Win32_Service.Name='" + serviceController.ServiceName + "'");

  // Set service to interact
  ManagementBaseObject inParam = wmiService.GetMethodParameters("Change");
  inParam["DesktopInteract"] = true;
  
  // Apply new setting
  wmiService.InvokeMethod("Change", inParam, null);

  // Continue with the commit
  base.Commit(savedState);
  }
  /// <summary>
  /// This disposes the designer container created in InitializeComponent, then the base installer.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
  if( disposing )
  {
  if(components != null)
  {
  components.Dispose();
  }
  }
  base.Dispose( disposing );
  }

  #region Component Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
  this.components = new System.ComponentModel.Container();
  }
  #endregion
  }

    /// <summary>
    /// It has no members beyond a public parameterless constructor.
    /// </summary>
    internal class WrapperClass
    {
        public WrapperClass() { }
    }


}
