using System;
using System.Collections.Generic;

namespace ZenmeZa
{
    /// <summary>
    /// Shared by the three equipment events. EventArgs carries no payload, so data travels through
    /// sender or the provider's own members.
    /// </summary>
    public delegate void EquipmentEvent(object sender, EventArgs e);

    /// <summary>
    /// The contract every instrument plug-in implements; the service loads the implementers and drives them through it.
    /// </summary>
    public interface ILABProvider
    {
        object DataObject { get; set; }
        string Alias { get; set; }
        string LabEquipmentName { get; set; }
        string Login { get; set; }
        string Password { get; set; }
        string Url { get; set; }
        DataTrans Trans { get; set; }
        /// <summary>
        /// The defaults are read-only here. Callers can read them but cannot replace them through
        /// this interface.
        /// </summary>
        PortInfo DefaultPortInfo { get; }
        List<OnDoTranslate> DefaultTranslates { get; }
        int ObjectStatus { get; }

        bool getRunIsNeverCalled();
        /// <summary>
        /// Takes another provider of the same contract.
        /// </summary>
        void Setup(ILABProvider p);
        bool SendMessage(byte[] bytes);
        int LicenseType();
        bool Install();
        void Hide(bool show);
        bool StartExe();
        bool Start();
        void DoSomethingForTest(object stateInfo);
        bool SendSimulation();
        bool ReConnect();
        bool Stop();
        string GetAliasName();
        string GetPluginName();
        string GetPluginDescription();

        event EquipmentEvent EquipmentReceive;
        event EquipmentEvent EquipmentTickAlive;
        event EquipmentEvent EquipmentReceiveFile;
    }
}
