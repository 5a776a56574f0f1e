using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using RALNOVOBase.Xml;
using ZenmeZa;
using NordeTra.dk.evretro.GarveRel;
using TQANETRemotableObjects;

namespace NordeTra
{
    /// <summary>
    /// The service's body, run on its own thread by TQATraceService (as a service or inside the settings window): reads
    /// config.xml beside the exe, starts each configured plug-in, sends its results to the cloud web service, hands the
    /// cloud's work requests to it, and hosts the remotable object for the remote client.
    /// </summary>
    public static class ServiceObjClass
    {
        public static bool _debug;
        public static Form MainForm;
        private static Config config;
        private static ManualResetEvent configLoaded = new ManualResetEvent(false);
        private static List<ILABProvider> providers = new List<ILABProvider>();
        private static System.Threading.Timer cronTimer;
        private static TcpChannel ipcChannel;

        public static void ThreadStart()
        {
            // config.xml and the plug-in DLLs are both looked up beside this assembly, not in the
            // working directory.
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            config = Serializer.DeSerializeObjectXml<Config>(Path.Combine(folder, "config.xml"));
            // The path is set after loading, because it is not read from the file itself.
            config.FileName = Path.Combine(folder, "config.xml");
            configLoaded.Set();
            Console.WriteLine("Config: {0}, {1} providers, debug={2}", config.FileName, config.LABProviders.Count, _debug);

            // The remote client's store, on the port of the internal address "host:port;" (a leading '-' turns it off).
            if (!config.InternIPCiPAddress.StartsWith("-"))
            {
                string[] address = config.InternIPCiPAddress.Split(';')[0].Split(':');
                IDictionary props = new Hashtable { { "port", int.Parse(address[1]) }, { "bindTo", address[0] } };
                ipcChannel = new TcpChannel(props, null, null);
                ChannelServices.RegisterChannel(ipcChannel, false);
                // Singleton means every remote call is served by one shared TQARemotableObject
                // instance.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(TQARemotableObject), "IPCHelloWorld.soap", WellKnownObjectMode.Singleton);
                Console.WriteLine("Remoting: tcp://{0}/IPCHelloWorld.soap", config.InternIPCiPAddress.Split(';')[0]);
            }

            List<object> plugins = new List<object>();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                // A DLL whose types only partly load still offers the types that did load; the
                // missing ones come back null and are skipped below. Any other load error skips
                // the whole file.
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (Exception) { continue; }
                foreach (Type type in types)
                {
                    if (type == null || !type.IsPublic || !type.IsClass || type.IsAbstract) continue;
                    try
                    {
                        // A failure is logged per type, so one bad class does not stop the scan.
                        object p = ToolsClass.GetPlugin<ILABProvider>(new List<object>(), type, file);
                        if (p != null) plugins.Add(p);
                    }
                    catch (Exception e) { Console.WriteLine("Plugin {0}: {1}", type, e.Message); }
                }
            }

            foreach (LABProvider lp in config.LABProviders)
            {
                // A plug-in that does not implement ILABProvider is reached through Wrapper. The
                // first plug-in whose name matches the configured name wins.
                object found = plugins.Find(o => (o as ILABProvider ?? new Wrapper(o)).GetPluginName() == lp.Name);
                if (found == null)
                {
                    Console.WriteLine("No plugin named {0} for {1}", lp.Name, lp.Alias);
                    continue;
                }
                // Each configured provider gets a new instance, which needs a parameterless
                // constructor, so two entries naming the same plug-in do not share state.
                object instance = Activator.CreateInstance(found.GetType());
                ILABProvider plugin = instance as ILABProvider ?? new Wrapper(instance);
                plugin.DataObject = lp;
                plugin.Alias = lp.Alias;
                // Handlers are attached before StartExe, so results raised while starting are
                // already forwarded.
                plugin.EquipmentReceive += new EquipmentEvent(plugin_EquipmentReceive);
                plugin.EquipmentReceiveFile += new EquipmentEvent(plugin_EquipmentReceiveFile);
                // The plug-in is added before StartExe, so STOP also stops a plug-in whose start
                // threw.
                providers.Add(plugin);
                Console.WriteLine("Start plugin {0} as {1}", lp.Name, lp.Alias);
                try { plugin.StartExe(); }
                catch (Exception e)
                {
                    Console.WriteLine("StartExe {0}: {1}", lp.Alias, e.Message);
                    Logger.Default.Error(e);
                }
            }

            CronJob job = new CronJob();
            job.doCommand += new EventHandler(job_doCommand);
            // The first poll runs after 2 s and then every 5 s on a thread-pool thread. A poll
            // that runs longer than 5 s overlaps the next one.
            cronTimer = new System.Threading.Timer(new TimerCallback(job.DoSomething), null, 2000, 5000);
        }

        public static Config getConfig()
        {
            configLoaded.WaitOne();
            return config;
        }

        public static void STOP()
        {
            // The timer is disposed first so no new poll starts while the providers stop.
            if (cronTimer != null) cronTimer.Dispose();
            foreach (ILABProvider p in providers) p.Stop();
            providers.Clear();
            if (ipcChannel != null)
            {
                ipcChannel.StopListening(null);
                ChannelServices.UnregisterChannel(ipcChannel);
                ipcChannel = null;
            }
        }

        private static WSGarveRelSoapClient Cloud()
        {
            // A new client is built for every call, pointed at the configured URL.
            WSGarveRelSoapClient cloud = new WSGarveRelSoapClient { Endpoint = { Address = new EndpointAddress(config.WebserviceURL) } };
            // An https URL (as quick config writes for a cloud host) takes TLS.
            if (cloud.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps) ((BasicHttpBinding)cloud.Endpoint.Binding).Security.Mode = BasicHttpSecurityMode.Transport;
            return cloud;
        }

        static void plugin_EquipmentReceive(object sender, EventArgs e)
        {
            ILABProvider p = (ILABProvider)sender;
            DataTrans t = p.Trans;
            // With the web service disabled, results are dropped, not queued.
            if (!config.WebserviceEnabled) return;
            try
            {
                // Uploads use the upload credentials, while polling in job_doCommand uses
                // WebserviceUserId and WebservicePassword.
                bool ok = Cloud().SendWRResults(config.WebserviceClientId, config.WebserviceUploadUserId, config.WebserviceUploadPassword, p.Alias, t.SubPath, t.requisitionid, t.Bytes);
                Console.WriteLine("SendWRResults {0}, {1}: {2}", p.Alias, t.SubPath, ok);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendWRResults {0}: {1}", p.Alias, ex.Message);
                Logger.Default.Error(ex);
            }
        }

        static void plugin_EquipmentReceiveFile(object sender, EventArgs e)
        {
            ILABProvider p = (ILABProvider)sender;
            DataTrans t = p.Trans;
            if (!config.WebserviceEnabled) return;
            try
            {
                // Every file upload gets a new GuId.
                Patientinfo pInfo = new Patientinfo { requisitionid = t.requisitionid, GuId = Guid.NewGuid() };
                // A file result carries the file's path in FileName (Bytes is null).
                bool ok = Cloud().SendWRResultFiles(config.WebserviceClientId, config.WebserviceUploadUserId, config.WebserviceUploadPassword, p.Alias, t.FileExtension, pInfo, File.ReadAllBytes(t.FileName));
                Console.WriteLine("SendWRResultFiles {0}, {1}: {2}", p.Alias, t.FileName, ok);
            }
            catch (Exception ex)
            {
                Console.WriteLine("SendWRResultFiles {0}: {1}", p.Alias, ex.Message);
                Logger.Default.Error(ex);
            }
        }

        /// <summary>
        /// Fetches each provider's work requests from the cloud, hands each to its plug-in as XML, then deletes it there.
        /// </summary>
        static void job_doCommand(object sender, EventArgs e)
        {
            if (!config.WebserviceEnabled) return;
            // The loop runs over a snapshot, so STOP clearing the list during a poll does not
            // break the loop.
            foreach (ILABProvider p in providers.ToArray())
            {
                try
                {
                    WSGarveRelSoapClient cloud = Cloud();
                    Messages[] wrs = cloud.GetWR(config.WebserviceClientId, config.WebserviceUserId, config.WebservicePassword, p.Alias);
                    // A null reply counts as no work.
                    foreach (Messages m in wrs ?? new Messages[0])
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // The plug-in receives the request as DataContract XML of Messages.
                            new DataContractSerializer(typeof(Messages)).WriteObject(ms, m);
                            Console.WriteLine("SendMessage {0}: {1}", p.Alias, m.requisition_id);
                            p.SendMessage(ms.ToArray());
                        }
                        // A request is deleted only after SendMessage returns. If SendMessage
                        // throws, the request stays in the cloud and is fetched again on the next
                        // poll. That provider's remaining requests are also skipped until then.
                        cloud.DeleteWR(config.WebserviceClientId, config.WebserviceUserId, config.WebservicePassword, p.Alias, m.requisition_id);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GetWR {0}: {1}", p.Alias, ex.Message);
                    Logger.Default.Error(ex);
                }
            }
        }
    }
}
