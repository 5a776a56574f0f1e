namespace NordeTra.dk.evretro.GarveRel {
    using System.Runtime.Serialization;
    using System;

    [System.SerializableAttribute()]
    public partial class Messages : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string From_application_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClinicNunberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClinicLocationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabLinkLocationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabLinkIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupplierLinkIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string requisition_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string message_typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string message_sub_typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Doctor doctorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Client clientField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Patientinfo patientinfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Equipment[] EquipmentsField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                if ((this.IDField.Equals(value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
       }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string From_application_id {
            get {
                return this.From_application_idField;
            }
            set {
                if ((object.ReferenceEquals(this.From_application_idField, value) != true)) {
                    this.From_application_idField = value;
                    this.RaisePropertyChanged("From_application_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Country {
            get {
                return this.CountryField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryField, value) != true)) {
                    this.CountryField = value;
                    this.RaisePropertyChanged("Country");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ClinicNunber {
            get {
                return this.ClinicNunberField;
            }
            set {
                if ((object.ReferenceEquals(this.ClinicNunberField, value) != true)) {
                    this.ClinicNunberField = value;
                    this.RaisePropertyChanged("ClinicNunber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ClinicLocation {
            get {
                return this.ClinicLocationField;
            }
            set {
                if ((object.ReferenceEquals(this.ClinicLocationField, value) != true)) {
                    this.ClinicLocationField = value;
                    this.RaisePropertyChanged("ClinicLocation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string LabLinkLocation {
            get {
                return this.LabLinkLocationField;
            }
            set {
                if ((object.ReferenceEquals(this.LabLinkLocationField, value) != true)) {
                    this.LabLinkLocationField = value;
                    this.RaisePropertyChanged("LabLinkLocation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string LabLinkID {
            get {
                return this.LabLinkIDField;
            }
            set {
                if ((object.ReferenceEquals(this.LabLinkIDField, value) != true)) {
                    this.LabLinkIDField = value;
                    this.RaisePropertyChanged("LabLinkID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string SupplierLinkID {
            get {
                return this.SupplierLinkIDField;
            }
            set {
                if ((object.ReferenceEquals(this.SupplierLinkIDField, value) != true)) {
                    this.SupplierLinkIDField = value;
                    this.RaisePropertyChanged("SupplierLinkID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string requisition_id {
            get {
                return this.requisition_idField;
            }
            set {
                if ((object.ReferenceEquals(this.requisition_idField, value) != true)) {
                    this.requisition_idField = value;
                    this.RaisePropertyChanged("requisition_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string message_type {
            get {
                return this.message_typeField;
            }
            set {
                if ((object.ReferenceEquals(this.message_typeField, value) != true)) {
                    this.message_typeField = value;
                    this.RaisePropertyChanged("message_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string message_sub_type {
            get {
                return this.message_sub_typeField;
            }
            set {
                if ((object.ReferenceEquals(this.message_sub_typeField, value) != true)) {
                    this.message_sub_typeField = value;
                    this.RaisePropertyChanged("message_sub_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public Doctor doctor {
            get {
                return this.doctorField;
            }
            set {
                if ((object.ReferenceEquals(this.doctorField, value) != true)) {
                    this.doctorField = value;
                    this.RaisePropertyChanged("doctor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public Client client {
            get {
                return this.clientField;
            }
            set {
                if ((object.ReferenceEquals(this.clientField, value) != true)) {
                    this.clientField = value;
                    this.RaisePropertyChanged("client");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public Patientinfo patientinfo {
            get {
                return this.patientinfoField;
            }
            set {
                if ((object.ReferenceEquals(this.patientinfoField, value) != true)) {
                    this.patientinfoField = value;
                    this.RaisePropertyChanged("patientinfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public Equipment[] Equipments {
            get {
                return this.EquipmentsField;
            }
            set {
                if ((object.ReferenceEquals(this.EquipmentsField, value) != true)) {
                    this.EquipmentsField = value;
                    this.RaisePropertyChanged("Equipments");
                }
            }
        }
       
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Doctor", Namespace="http://tempuri.org/WSLabLink/WSGarveRel")]
    [System.SerializableAttribute()]
    public class Doctor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string first_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string last_nameField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string first_name {
            get {
                return this.first_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.first_nameField, value) != true)) {
                    this.first_nameField = value;
                    this.RaisePropertyChanged("first_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string last_name {
            get {
                return this.last_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.last_nameField, value) != true)) {
                    this.last_nameField = value;
                    this.RaisePropertyChanged("last_name");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Client", Namespace="http://tempuri.org/WSLabLink/WSGarveRel")]
    [System.SerializableAttribute()]
    public class Client : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string client_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string first_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string last_nameField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string client_id {
            get {
                return this.client_idField;
            }
            set {
                if ((object.ReferenceEquals(this.client_idField, value) != true)) {
                    this.client_idField = value;
                    this.RaisePropertyChanged("client_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string first_name {
            get {
                return this.first_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.first_nameField, value) != true)) {
                    this.first_nameField = value;
                    this.RaisePropertyChanged("first_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string last_name {
            get {
                return this.last_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.last_nameField, value) != true)) {
                    this.last_nameField = value;
                    this.RaisePropertyChanged("last_name");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    public partial class Patientinfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ServiceMessage serviceMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string messagetypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dilutionField;

        private System.Guid GuIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RecivedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string patientidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string patientnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string diagnosticsetidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string requisitionidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string datetimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string weightField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string resultstypeField;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public ServiceMessage serviceMessage {
            get {
                return this.serviceMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.serviceMessageField, value) != true)) {
                    this.serviceMessageField = value;
                    this.RaisePropertyChanged("serviceMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string messagetype {
            get {
                return this.messagetypeField;
            }
            set {
                if ((object.ReferenceEquals(this.messagetypeField, value) != true)) {
                    this.messagetypeField = value;
                    this.RaisePropertyChanged("messagetype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string dilution {
            get {
                return this.dilutionField;
            }
            set {
                if ((object.ReferenceEquals(this.dilutionField, value) != true)) {
                    this.dilutionField = value;
                    this.RaisePropertyChanged("dilution");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public System.Guid GuId
        {
            get { return this.GuIdField; }
            set {
                if ((this.GuIdField.Equals(value) != true)) {
                    this.GuIdField = value;
                    this.RaisePropertyChanged("GuId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string RecivedDate {
            get {
                return this.RecivedDateField;
            }
            set {
                if ((object.ReferenceEquals(this.RecivedDateField, value) != true)) {
                    this.RecivedDateField = value;
                    this.RaisePropertyChanged("RecivedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string patientid {
            get {
                return this.patientidField;
            }
            set {
                if ((object.ReferenceEquals(this.patientidField, value) != true)) {
                    this.patientidField = value;
                    this.RaisePropertyChanged("patientid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string patientname {
            get {
                return this.patientnameField;
            }
            set {
                if ((object.ReferenceEquals(this.patientnameField, value) != true)) {
                    this.patientnameField = value;
                    this.RaisePropertyChanged("patientname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string diagnosticsetid {
            get {
                return this.diagnosticsetidField;
            }
            set {
                if ((object.ReferenceEquals(this.diagnosticsetidField, value) != true)) {
                    this.diagnosticsetidField = value;
                    this.RaisePropertyChanged("diagnosticsetid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string requisitionid {
            get {
                return this.requisitionidField;
            }
            set {
                if ((object.ReferenceEquals(this.requisitionidField, value) != true)) {
                    this.requisitionidField = value;
                    this.RaisePropertyChanged("requisitionid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string datetime {
            get {
                return this.datetimeField;
            }
            set {
                if ((object.ReferenceEquals(this.datetimeField, value) != true)) {
                    this.datetimeField = value;
                    this.RaisePropertyChanged("datetime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string weight {
            get {
                return this.weightField;
            }
            set {
                if ((object.ReferenceEquals(this.weightField, value) != true)) {
                    this.weightField = value;
                    this.RaisePropertyChanged("weight");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string resultstype {
            get {
                return this.resultstypeField;
            }
            set {
                if ((object.ReferenceEquals(this.resultstypeField, value) != true)) {
                    this.resultstypeField = value;
                    this.RaisePropertyChanged("resultstype");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
