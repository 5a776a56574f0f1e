/*
 * Wraps an arbitrary plugin object behind ILABProvider and forwards most calls to it by
 * reflection, looking up a public method, property or field by name each time. The object
 * constructor stores the plugin, gives the wrapper a fresh Guid and takes its name from the last
 * dot-separated part of the plugin's type name. Each forwarded call catches any exception, writes
 * it to the console and falls back to a default result, so a plugin that lacks a member behaves
 * like one returning that default. Setup copies the plugin and Guid from another Wrapper, so two
 * wrappers can drive the same plugin. Settings such as login, URL and tick interval live only in
 * the wrapper's own fields and are not passed to the plugin.
 */
using System;
using System.Data;
using System.Web;
using System.Management;
using System.Windows.Forms;
using System.ServiceModel;
using System.Collections.Generic;
using ZenmeZa;
using NordeTra;
using NordeTra.dk.evretro.GarveRel;
using System.ServiceModel.Configuration;
using System.Reflection;

namespace NordeTra
{
    public class Wrapper : ILABProvider
    {
        /// <summary>
        /// The wrapped plugin. It is null after the parameterless constructor; then every
        /// forwarding member skips reflection and returns its default.
        /// </summary>
        private object _obj;
        /// <summary>
        /// Identity shown in the logs and in GetPluginDescription. The object constructor sets it
        /// and Setup copies it; otherwise it stays Guid.Empty.
        /// </summary>
        private Guid guid;
        private object _dataObject;
        private int _tickSeconds;
        private DataTrans _trans;
        /// <summary>
        /// Returned by GetPluginName. It keeps this value until the object constructor replaces it
        /// with the plugin type's short name.
        /// </summary>
        private string _defaultName = "WrapperBaseLink";
        /// <summary>
        /// The Alias getter returns this field. The plugin's own Alias is read only to be printed.
        /// </summary>
        private string _alias = string.Empty;
        private string _labEquipmentName = string.Empty;
        private string _login = string.Empty;
        private string _password = string.Empty;
        private string _url = string.Empty;
        private string _folder = string.Empty;
        private Guid _guid;
        private int idx;
        private bool runIsNeverCalled = true;
        private List<OnDoTranslate> translates = new List<OnDoTranslate>();
        private Random rnd = new Random();
        private string _getPluginDescription = "Wrapper";

        /// <summary>
        /// Leaves _obj null, so the wrapper runs on its own defaults until Setup copies a plugin
        /// in.
        /// </summary>
        public Wrapper()
            {
            }
            
            /// <summary>
            /// Accepts only another Wrapper as a source; any other ILABProvider is logged and
            /// leaves this wrapper unchanged. Only the plugin reference and Guid are copied, so
            /// alias, data object and settings stay this wrapper's own.
            /// </summary>
            public void Setup(ILABProvider p)
            {
                Wrapper obj = p as Wrapper; 
                if (obj != null)
                {
                    Console.WriteLine("Wrapper setup call: {0}", p.GetType());
                    _obj = obj._obj;
                    guid = obj.guid;
                }
                else
                {
                    Console.WriteLine("non.Wrapper setup call: {0}", p.GetType());
                }
            }

            /// <summary>
            /// Keeps the plugin and lists its public methods, properties and fields on the console.
            /// The Guid is set before the try, so a failure such as a null obj making GetType throw
            /// still leaves a wrapper with an identity.
            /// </summary>
            public Wrapper(object obj)
            {
                
                guid = Guid.NewGuid(); 
                try
                {
                    _obj = obj;

                    // Example: a plugin of type Lab.Devices.Reader splits into Lab, Devices and
                    // Reader, so _defaultName becomes Reader.
                    string[] sp = _obj.GetType().ToString().Split('.');
                    _defaultName = sp[sp.Length-1];
                    Console.WriteLine("Method= {0}, {1}", "START", _defaultName);

                    MethodInfo[] methodInfos = _obj.GetType().GetMethods();
                    foreach (MethodInfo mi in methodInfos)
                    {
                        Console.WriteLine("\tMethod= {0}", mi.Name);
                    }

                    PropertyInfo[] propInfos = _obj.GetType().GetProperties();
                    foreach (PropertyInfo pi in propInfos)
                    {
                        Console.WriteLine("\tProp= {0}", pi.Name);
                    }

                    FieldInfo[] fieldInfos = _obj.GetType().GetFields();
                    foreach (FieldInfo fi in fieldInfos)
                    {
                        Console.WriteLine("\tField= {0}", fi.Name);
                    }
                    Console.WriteLine("Method= {0}", "END");
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0}, error Wrapper(): {1}", GetType(), e.Message);
                }
            }
            
            /// <summary>
            /// Calls the plugin's ProviderType by name. A missing method (Invoke on a null
            /// MethodInfo), several overloads making the name ambiguous, or a result that is not an
            /// int all end in the catch, and the result is 0.
            /// </summary>
            public virtual int ProviderType()
            {
                int idx = 0; 
                if (null != _obj)
                {
                    String pluginMethodName = "ProviderType";
                    try { idx=(int)_obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null); }
                    catch (Exception e){ Console.WriteLine("ProviderType wrapper error: {0}", e.Message); }
                }
                return idx;
            }

            public object DataObject
            {
                get { return _dataObject; }
                // The value is stored first, so the getter returns it even when forwarding fails.
                // Forwarding needs both a plugin and a non-null value; a null value is stored here
                // but the plugin's DataObject is left as it was.
                set
                {
                    try
                    {
                        _dataObject = value;
                        if (null != _obj && null != _dataObject)
                        {
                            // A value that is not a LABProvider makes provider null. The plugin's
                            // DataObject is then set to null, not to the value.
                            LABProvider provider = _dataObject as LABProvider;
                            if(null != provider) { Console.WriteLine("PATH.CHECK {0}", provider.BasePath); }
                            
                            // Only a public instance property with a setter is used. A field or
                            // read-only property named DataObject is skipped without a message.
                            PropertyInfo property = _obj.GetType().GetProperty("DataObject", BindingFlags.Public | BindingFlags.Instance);
                            if (null != property && property.CanWrite)
                            {
                                Console.WriteLine("PATH.CHECK set");
                                // If the plugin property's type cannot hold a LABProvider,
                                // SetValue throws; the catch logs it and the stored _dataObject is
                                // kept.
                                property.SetValue(_obj, provider, null);
                            }
                        }
                    }
                    catch (Exception e) { Console.WriteLine("{0}, error DataObject: {1}", GetType(), e.Message); }
                }
            }
            
            public string Alias
            {
                get
                {
                    // The plugin's Alias is only printed. The getter returns _alias, so a plugin
                    // that changes its own alias does not change what is returned here.
                    if (null != _obj)
                    {
                        try
                        {
                            PropertyInfo property = _obj.GetType().GetProperty("Alias", BindingFlags.Public | BindingFlags.Instance);
                            if (null != property && property.CanRead)
                            {
                                Console.WriteLine("Get.Alias: {0}", property.GetValue(_obj, null));
                            }
                        }
                        catch (Exception e) { Console.WriteLine("{0} error get.Alias: {1}", GetType(), e.Message); }
                    }
                    return _alias;
                }
                set
                {
                    // The local field is updated before forwarding, so a plugin without a writable
                    // Alias still leaves the wrapper reporting the new value.
                    _alias = value;
                    if (null != _obj)
                    {
                        try
                        {
                            Console.WriteLine("Set.Alias: {0}", value);
                            PropertyInfo property = _obj.GetType().GetProperty("Alias", BindingFlags.Public | BindingFlags.Instance);
                            if (null != property && property.CanWrite)
                            {
                                property.SetValue(_obj, value, new object[] { });
                            }
                        }
                        catch (Exception e) { Console.WriteLine("{0} error set.Alias: {1}", GetType(), e.Message); }
                    }
                }
            }

            public int TickSeconds
            {
                get { return _tickSeconds; }
                set { _tickSeconds = value; }
            }

            public string LabEquipmentName
            {
                get { return _labEquipmentName; }
                set { _labEquipmentName = value; }
            }

            public string Login
            {
                get { return _login;}
                set { _login = value; }
            }

            public string Password
            {
                get { return _password; }
                set { _password = value; }
            }

            public string Url
            {
                get { return _url; }
                set { _url = value; }
            }

            public DataTrans Trans { get { return _trans; } set { _trans = value; } }

            /// <summary>
            /// Defaults to true when there is no plugin or the call fails, unlike the int
            /// forwarders, which default to 0.
            /// </summary>
            public bool getRunIsNeverCalled()
            {
                bool rnc = true;
                if (null != _obj)
                {
                    String pluginMethodName = "getRunIsNeverCalled";
                    try { rnc = (bool)_obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null); }
                    catch (Exception e) { Console.WriteLine("getRunIsNeverCalled wrapper error: {0}", e.Message); }
                }

                return rnc;
            }
            
            /// <summary>
            /// Same forwarding as ProviderType: 0 when there is no plugin or the call fails.
            /// </summary>
            public virtual int LicenseType()
            {
                int idx = 0;
                if (null != _obj)
                {
                    String pluginMethodName = "LicenseType";
                    try { idx=(int)_obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null); }
                    catch (Exception e){ Console.WriteLine("LicenseType wrapper error: {0}", e.Message); }
                }
                return idx;
            }
            
            /// <summary>
            /// Does not reach the plugin; the result is true for any input, including null.
            /// </summary>
            public bool SendMessage(byte[] bytes)
            {
                return true;
            }  
            
            /// <summary>
            /// The result is true whether the plugin's Install ran, threw or was absent; failures
            /// only reach the console. If the plugin also declares Install(Assembly), looking up
            /// Install by name alone is ambiguous and throws, and the catch logs that.
            /// </summary>
            public bool Install()
            {
                if(null != _obj)
                {
                    try{
                        String pluginMethodName = "Install";
                        _obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null);
                    }
                    catch (Exception e){
                        Console.WriteLine("install() wraper error: {0}", e.Message);
                    }
                }
                return true;
            }

            /// <summary>
            /// Selects the plugin's Install overload that takes exactly one Assembly and casts its
            /// result to ILABProvider. The result is null when there is no plugin, the method is
            /// missing, it throws, or it returns something that is not an ILABProvider (the cast
            /// throws into the catch).
            /// </summary>
            private ILABProvider Install(Assembly asm)
            {
                ILABProvider p = null;
                if (null != _obj)
                {
                    try
                    {
                        String pluginMethodName = "Install";
                        p = (ILABProvider)_obj.GetType().GetMethod(pluginMethodName, new Type[] { typeof(Assembly) }).Invoke(_obj, new object[] { asm });
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Install(asm) wrapper error: {0}", e.Message);
                    }
                }
                return p;
            }

            public void Hide(bool show) { }

            /// <summary>
            /// Logs the wrapper's identity, then forwards StartExe. The result is true whatever the
            /// plugin does.
            /// </summary>
            public bool StartExe()
            { 
                Console.WriteLine("#STARTExe() wrapper {0}, {1}, {2}, {3}", GetType(), _defaultName, guid, _obj);

                if(null != _obj)
                {
                    try
                    {
                        String pluginMethodName = "StartExe";
                        _obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null);
                    }
                    catch (Exception e){ Console.WriteLine("#startExe() wrapper error: {0}", e.Message); }
                }
                return true;
            }
            
            /// <summary>
            /// Same pattern as StartExe, forwarding the plugin's Start; true in every case.
            /// </summary>
            public bool Start()
            {
                Console.WriteLine("#START() wrapper {0}, {1}, {2}, {3}", GetType(), _defaultName, guid, _obj);
                
                if(null != _obj)
                {
                    try
                    {
                        String pluginMethodName = "Start";
                        _obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null);
                    }
                    catch (Exception e){ Console.WriteLine("#start() wrapper error: {0}", e.Message); }
                }
                return true;
            }
            
            /// <summary>
            /// Not forwarded to the plugin; it returns false unless a derived class overrides it.
            /// </summary>
            public virtual bool onEvent(string msg)
            {
                Console.WriteLine("onEvent.string {0}", GetType());
                return false;
            }
            
            /// <summary>
            /// Matches the plugin's onEvent overload taking byte[] by exact signature, so an
            /// onEvent(string) on the plugin does not make the lookup ambiguous. The result is true
            /// when there is no plugin or the call fails, the opposite of the string overload's
            /// false.
            /// </summary>
            public virtual bool onEvent(byte[] xmlData)
            {
                Console.WriteLine("onEvent.bytes {0}", GetType());
                bool rc = true;
                
                if (null != _obj)
                {
                    String pluginMethodName = "onEvent";
                    try { rc = (bool)_obj.GetType().GetMethod(pluginMethodName, new Type[]{ typeof(byte[]) }).Invoke(_obj, new object[] { xmlData }); }
                    catch (Exception e) { Console.WriteLine("onEvent wrapper error: {0}", e.Message); }
                }
                
                return rc;
            }
            
            /// <summary>
            /// Raises EquipmentReceive with the caller's sender and args, and returns whether any
            /// handler was attached.
            /// </summary>
            public bool doEquipmentReceive(object sender, EventArgs args)
            {
                if (EquipmentReceive != null)
                {
                    EquipmentReceive(sender, args);
                    return true;
                }
                
                return false;
            }
            
            /// <summary>
            /// Handlers receive this wrapper as sender and null args. The result is false when
            /// nothing is subscribed.
            /// </summary>
            public bool SendSimulation()
            {
                if (EquipmentReceive != null)
                {
                    EquipmentReceive(this, null);
                    return true;
                }
                
                return false;
            }

            public void DoSomethingForTest(object stateInfo) { }

            public bool ReConnect() { return true; }
            
            public bool Stop() { return true; }
            
            public PortInfo DefaultPortInfo
            {
                get
                {
                    PortInfo portInfo = new PortInfo();
                    
                    if (null != _obj)
                    {
                        try{
                            FieldInfo portInfoField = _obj.GetType().GetField("DefaultPortInfo", BindingFlags.Public | BindingFlags.Instance);
                            if (null != portInfoField)
                            {
                                foreach (FieldInfo fi in portInfoField.FieldType.GetFields())
                                {
                                    Console.WriteLine("_ipx:{0}: {1}, {2}", portInfoField.FieldType, fi.Name, fi.GetValue(portInfoField.GetValue(_obj)));
                                    // GetField returns null when PortInfo has no public field of
                                    // that name. The NullReferenceException then ends both passes
                                    // in the shared catch, keeping the fields copied so far.
                                    portInfo.GetType().GetField(fi.Name).SetValue(portInfo, fi.GetValue(portInfoField.GetValue(_obj)));
                                }
                            }
                            
                            if (null != _obj)
                            {
                                Console.WriteLine("1.DefaultPortInfo");
                                PropertyInfo portInfoProperty = _obj.GetType().GetProperty("DefaultPortInfo", BindingFlags.Public | BindingFlags.Instance);
                                if (null != portInfoProperty && portInfoProperty.CanRead)
                                {
                                    Console.WriteLine("2.DefaultPortInfo");
                                    // A null plugin value makes pluginPortInfo.GetType() throw. The catch then
                                    // returns the still empty PortInfo.
                                    object pluginPortInfo = portInfoProperty.GetValue(_obj, null);
                                    
                                    foreach (PropertyInfo pa in pluginPortInfo.GetType().GetProperties())
                                    {
                                        Console.WriteLine("_ipq:{0}, {1}", pa.Name, "");
                                    }
                                    
                                    foreach (FieldInfo fi in pluginPortInfo.GetType().GetFields())
                                    {
                                        Console.WriteLine("_ipy:{0}: {1}, {2}", pluginPortInfo.GetType(), fi.Name, fi.GetValue(pluginPortInfo));
                                        portInfo.GetType().GetField(fi.Name).SetValue(portInfo, fi.GetValue(pluginPortInfo));
                                    }
                                }
                            }
                        }
                        catch (Exception e) { Console.WriteLine("DefaultPortInfo error: {0}", e.Message); }
                    }
                    else
                    {
                        portInfo.LabEqAddress = "127.0.0.1"; portInfo.LabPort = 1270;
                    }
                    return portInfo;
                }
            }

            /// <summary>
            /// Returns a new one-element list holding a default OnDoTranslate on every read; the
            /// plugin is not consulted.
            /// </summary>
            public List<OnDoTranslate> DefaultTranslates
            {
                get{ return new List<OnDoTranslate>{ new OnDoTranslate() }; }
            }

            /// <summary>
            /// Forwards to the plugin's GetAliasName and gives an empty string when there is no
            /// plugin or the call fails. A non-string return throws in the cast and also gives
            /// empty; a null return passes through as null.
            /// </summary>
            public string GetAliasName()
            {
                string aliasName = "";
                if (null != _obj)
                {
                    String pluginMethodName = "GetAliasName";
                    try { aliasName = (string)_obj.GetType().GetMethod(pluginMethodName).Invoke(_obj, null); }
                    catch (Exception e) { Console.WriteLine("ProviderType wrapper error: {0}", e.Message); }
                }
                return aliasName;
            }
            
            public string GetPluginName() { return _defaultName; }
            
            /// <summary>
            /// Example: for a plugin of type Lab.Devices.Reader this gives "Wrapper, Reader, "
            /// followed by the instance Guid.
            /// </summary>
            public string GetPluginDescription()
            { 
                return string.Format("{0}, {1}, {2}", _getPluginDescription, _defaultName, guid);
            }

            /// <summary>
            /// Raised only by doEquipmentReceive and SendSimulation.
            /// </summary>
            public event EquipmentEvent EquipmentReceive;

            /// <summary>
            /// Fixed at 1 for every wrapper; it is not read from the plugin.
            /// </summary>
            public int ObjectStatus
            {
                get { return 1; }
            }

            public event EquipmentEvent EquipmentTickAlive;

            public event EquipmentEvent EquipmentReceiveFile;

            public event EquipmentEvent onStartTask;
    }
}
