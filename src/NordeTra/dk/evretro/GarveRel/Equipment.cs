namespace NordeTra.dk.evretro.GarveRel {
    using System.Runtime.Serialization;
    using System;

    /// <summary>
    /// One analyser entry of a work request (Messages.Equipments): the animal's data and the services asked for,
    /// read by the plug-in that gets the request (tables equipment and service).
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Equipment", Namespace="http://tempuri.org/WSLabLink/WSGarveRel")]
    [System.SerializableAttribute()]
    public class Equipment : object, System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// This field is excluded from binary serialization and holds only what
        /// DataContractSerializer collected.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// This property keeps elements this contract does not know, so re-serialising an equipment
        /// entry writes them back.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        /// <summary>
        /// With EmitDefaultValue=false, a null member is left out of the XML instead of being
        /// written empty. Order fixes the elements as gender, species, breed, services.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string gender { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string species { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string breed { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public Service[] services { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="Service", Namespace="http://tempuri.org/WSLabLink/WSGarveRel")]
    [System.SerializableAttribute()]
    public class Service : object {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string service_cd { get; set; }
    }

    /// <summary>
    /// A service note carried with Patientinfo; nothing reads its content here.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceMessage", Namespace="http://tempuri.org/WSLabLink/WSGarveRel")]
    [System.SerializableAttribute()]
    public class ServiceMessage : object, System.Runtime.Serialization.IExtensibleDataObject {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
    }
}
