namespace NordeTra.dk.evretro.GarveRel {
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class TopNode : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Studie[] _StudiesField;
        
        private int _AntalStudierField;

        private int _AntalTjekkedeStudierField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public Studie[] _Studies {
            get {
                return this._StudiesField;
            }
            set {
                this._StudiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int _AntalStudier {
            get {
                return this._AntalStudierField;
            }
            set {
                this._AntalStudierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int _AntalTjekkedeStudier {
            get {
                return this._AntalTjekkedeStudierField;
            }
            set {
                this._AntalTjekkedeStudierField = value;
            }
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class FileNode : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Fil[] _FilesField;
        
        private int _AntalFilerField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public Fil[] _Files {
            get {
                return this._FilesField;
            }
            set {
                this._FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int _AntalFiler {
            get {
                return this._AntalFilerField;
            }
            set {
                this._AntalFilerField = value;
            }
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class Studie : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string _GUIDField;
        
        private System.DateTime _DatetimeField;
        
        private string _DataTypeField;
        
        private int _SizeField;
        
        private Patientinfo[] _PatientinfoField;
        
        private string _WorkListIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _GUID {
            get {
                return this._GUIDField;
            }
            set {
                this._GUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public System.DateTime _Datetime {
            get {
                return this._DatetimeField;
            }
            set {
                this._DatetimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _DataType {
            get {
                return this._DataTypeField;
            }
            set {
                this._DataTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public int _Size {
            get {
                return this._SizeField;
            }
            set {
                this._SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Patientinfo[] _Patientinfo {
            get {
                return this._PatientinfoField;
            }
            set {
                this._PatientinfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string _WorkListID {
            get {
                return this._WorkListIDField;
            }
            set {
                this._WorkListIDField = value;
            }
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class Patientinfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private string _CPRField;
        
        private string _FirstNameField;
        
        private string _SurnameField;

        private string _SexField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _CPR {
            get {
                return this._CPRField;
            }
            set {
                this._CPRField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _FirstName {
            get {
                return this._FirstNameField;
            }
            set {
                this._FirstNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _Surname {
            get {
                return this._SurnameField;
            }
            set {
                this._SurnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string _Sex {
            get {
                return this._SexField;
            }
            set {
                this._SexField = value;
            }
        }        
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class Fil : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string _GUIDField;
        
        private System.DateTime _DatetimeField;
        
        private string _DatatypeField;
        
        private int _SizeField;
        
        private Patientinfo[] _PatientinfoField;
        
        private string _WorkListIDField;

        private string _SenderIDField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _GUID {
            get {
                return this._GUIDField;
            }
            set {
                this._GUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public System.DateTime _Datetime {
            get {
                return this._DatetimeField;
            }
            set {
                this._DatetimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _Datatype {
            get {
                return this._DatatypeField;
            }
            set {
                this._DatatypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public int _Size {
            get {
                return this._SizeField;
            }
            set {
                this._SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Patientinfo[] _Patientinfo {
            get {
                return this._PatientinfoField;
            }
            set {
                this._PatientinfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string _WorkListID {
            get {
                return this._WorkListIDField;
            }
            set {
                this._WorkListIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string _SenderID {
            get {
                return this._SenderIDField;
            }
            set {
                this._SenderIDField = value;
            }
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class Messages : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private string _EquipmentLocationField;
        
        private string _requisition_idField;
        
        private System.DateTime _SpecimenCollectionDateTimeField;
        
        private string _PriorityField;
        
        private string _PlacerNumberField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _EquipmentLocation {
            get {
                return this._EquipmentLocationField;
            }
            set {
                this._EquipmentLocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _requisition_id {
            get {
                return this._requisition_idField;
            }
            set {
                this._requisition_idField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime SpecimenCollectionDateTime {
            get {
                return this._SpecimenCollectionDateTimeField;
            }
            set {
                this._SpecimenCollectionDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string _Priority {
            get {
                return this._PriorityField;
            }
            set {
                this._PriorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string _PlacerNumber {
            get {
                return this._PlacerNumberField;
            }
            set {
                this._PlacerNumberField = value;
            }
        }
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WSGarveRelSoapClient : System.ServiceModel.ClientBase<WSGarveRelSoap>, WSGarveRelSoap {
        
        public WSGarveRelSoapClient() {
        }
        
        public WSGarveRelSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WSGarveRelSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSGarveRelSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSGarveRelSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AboutResponse WSGarveRelSoap.About(AboutRequest request) {
            return base.Channel.About(request);
        }
        
        public string About() {
            AboutRequest request = new AboutRequest();
            request.Body = new AboutRequestBody();
            return ((WSGarveRelSoap)(this)).About(request).Body.AboutResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        preSendWRResponse WSGarveRelSoap.preSendWR(preSendWRRequest request) {
            return base.Channel.preSendWR(request);
        }
        
        public bool preSendWR(string ClinicNunber, string UserId, string Password) {
            preSendWRRequest request = new preSendWRRequest();
            request.Body = new preSendWRRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            return ((WSGarveRelSoap)(this)).preSendWR(request).Body.preSendWRResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendWRResponse WSGarveRelSoap.SendWR(SendWRRequest request) {
            return base.Channel.SendWR(request);
        }
        
        public bool SendWR(string ClinicNunber, string UserId, string Password, string EquipmentLocation, string requisition_id, Messages message) {
            SendWRRequest request = new SendWRRequest();
            request.Body = new SendWRRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocation = EquipmentLocation;
            request.Body.requisition_id = requisition_id;
            request.Body.message = message;
            return ((WSGarveRelSoap)(this)).SendWR(request).Body.SendWRResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWRResultByDateResponse WSGarveRelSoap.GetWRResultByDate(GetWRResultByDateRequest request) {
            return base.Channel.GetWRResultByDate(request);
        }
        
        public TopNode GetWRResultByDate(string ClinicNunber, string UserId, string Password, System.DateTime FromDateTime, string EquipmentLocation, string requisition_id, string previousDocId) {
            GetWRResultByDateRequest request = new GetWRResultByDateRequest();
            request.Body = new GetWRResultByDateRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.FromDateTime = FromDateTime;
            request.Body.EquipmentLocation = EquipmentLocation;
            request.Body.requisition_id = requisition_id;
            request.Body.previousDocId = previousDocId;
            return ((WSGarveRelSoap)(this)).GetWRResultByDate(request).Body.GetWRResultByDateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWRResultFilesResponse WSGarveRelSoap.GetWRResultFiles(GetWRResultFilesRequest request) {
            return base.Channel.GetWRResultFiles(request);
        }
        
        public FileNode GetWRResultFiles(string ClinicNunber, string UserId, string Password, string EquipmentLocation, string requisition_id, string previousDocId) {
            GetWRResultFilesRequest request = new GetWRResultFilesRequest();
            request.Body = new GetWRResultFilesRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocation = EquipmentLocation;
            request.Body.requisition_id = requisition_id;
            request.Body.previousDocId = previousDocId;
            return ((WSGarveRelSoap)(this)).GetWRResultFiles(request).Body.GetWRResultFilesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWRResultResponse WSGarveRelSoap.GetWRResult(GetWRResultRequest request) {
            return base.Channel.GetWRResult(request);
        }
        
        public TopNode GetWRResult(string ClinicNunber, string UserId, string Password, string EquipmentLocation, string requisition_id, string previousDocId) {
            GetWRResultRequest request = new GetWRResultRequest();
            request.Body = new GetWRResultRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocation = EquipmentLocation;
            request.Body.requisition_id = requisition_id;
            request.Body.previousDocId = previousDocId;
            return ((WSGarveRelSoap)(this)).GetWRResult(request).Body.GetWRResultResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteWRResponse WSGarveRelSoap.DeleteWR(DeleteWRRequest request) {
            return base.Channel.DeleteWR(request);
        }
        
        public bool DeleteWR(string ClinicNunber, string UserId, string Password, string EquipmentLocationn, string requisition_id) {
            DeleteWRRequest request = new DeleteWRRequest();
            request.Body = new DeleteWRRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocationn = EquipmentLocationn;
            request.Body.requisition_id = requisition_id;
            return ((WSGarveRelSoap)(this)).DeleteWR(request).Body.DeleteWRResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendWRResultFilesResponse WSGarveRelSoap.SendWRResultFiles(SendWRResultFilesRequest request) {
            return base.Channel.SendWRResultFiles(request);
        }
        
        public bool SendWRResultFiles(string ClinicNunber, string UserId, string Password, string EquipmentLocationn, string DataType, Patientinfo pInfo, byte[] document) {
            SendWRResultFilesRequest request = new SendWRResultFilesRequest();
            request.Body = new SendWRResultFilesRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocationn = EquipmentLocationn;
            request.Body.DataType = DataType;
            request.Body.pInfo = pInfo;
            request.Body.document = document;
            return ((WSGarveRelSoap)(this)).SendWRResultFiles(request).Body.SendWRResultFilesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendWRResultFilesExternRefResponse WSGarveRelSoap.SendWRResultFilesExternRef(SendWRResultFilesExternRefRequest request) {
            return base.Channel.SendWRResultFilesExternRef(request);
        }
        
        public bool SendWRResultFilesExternRef(string ClinicNunber, string UserId, string Password, string EquipmentLocationn, string DataType, Patientinfo pInfo, byte[] document) {
            SendWRResultFilesExternRefRequest request = new SendWRResultFilesExternRefRequest();
            request.Body = new SendWRResultFilesExternRefRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocationn = EquipmentLocationn;
            request.Body.DataType = DataType;
            request.Body.pInfo = pInfo;
            request.Body.document = document;
            return ((WSGarveRelSoap)(this)).SendWRResultFilesExternRef(request).Body.SendWRResultFilesExternRefResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendWRResultsResponse WSGarveRelSoap.SendWRResults(SendWRResultsRequest request) {
            return base.Channel.SendWRResults(request);
        }
        
        public bool SendWRResults(string ClinicNunber, string UserId, string Password, string EquipmentLocationn, string DataType, string requisitionid, byte[] document) {
            SendWRResultsRequest request = new SendWRResultsRequest();
            request.Body = new SendWRResultsRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocationn = EquipmentLocationn;
            request.Body.DataType = DataType;
            request.Body.requisitionid = requisitionid;
            request.Body.document = document;
            return ((WSGarveRelSoap)(this)).SendWRResults(request).Body.SendWRResultsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWRResponse WSGarveRelSoap.GetWR(GetWRRequest request) {
            return base.Channel.GetWR(request);
        }
        
        public Messages[] GetWR(string ClinicNunber, string UserId, string Password, string EquipmentLocation) {
            GetWRRequest request = new GetWRRequest();
            request.Body = new GetWRRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.EquipmentLocation = EquipmentLocation;
            return ((WSGarveRelSoap)(this)).GetWR(request).Body.GetWRResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendDocumentResponse WSGarveRelSoap.sendDocument(sendDocumentRequest request) {
            return base.Channel.sendDocument(request);
        }
        
        public byte[] sendDocument(string senderClientId, long senderSystemId, string format, string fileID, string type, byte[] document) {
            sendDocumentRequest request = new sendDocumentRequest();
            request.Body = new sendDocumentRequestBody();
            request.Body.senderClientId = senderClientId;
            request.Body.senderSystemId = senderSystemId;
            request.Body.format = format;
            request.Body.fileID = fileID;
            request.Body.type = type;
            request.Body.document = document;
            return ((WSGarveRelSoap)(this)).sendDocument(request).Body.sendDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendLoopDocumentResponse WSGarveRelSoap.sendLoopDocument(sendLoopDocumentRequest request) {
            return base.Channel.sendLoopDocument(request);
        }
        
        public byte[] sendLoopDocument(byte[] document) {
            sendLoopDocumentRequest request = new sendLoopDocumentRequest();
            request.Body = new sendLoopDocumentRequestBody();
            request.Body.document = document;
            return ((WSGarveRelSoap)(this)).sendLoopDocument(request).Body.sendLoopDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWRResultFileResponse WSGarveRelSoap.GetWRResultFile(GetWRResultFileRequest request) {
            return base.Channel.GetWRResultFile(request);
        }
        
        public byte[] GetWRResultFile(string ClinicNumber, string UserId, string Password, string requisitionid) {
            GetWRResultFileRequest request = new GetWRResultFileRequest();
            request.Body = new GetWRResultFileRequestBody();
            request.Body.ClinicNumber = ClinicNumber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.requisitionid = requisitionid;
            return ((WSGarveRelSoap)(this)).GetWRResultFile(request).Body.GetWRResultFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRawListResponse WSGarveRelSoap.GetRawList(GetRawListRequest request) {
            return base.Channel.GetRawList(request);
        }
        
        public byte[] GetRawList(string regid, string table) {
            GetRawListRequest request = new GetRawListRequest();
            request.Body = new GetRawListRequestBody();
            request.Body.regid = regid;
            request.Body.table = table;
            return ((WSGarveRelSoap)(this)).GetRawList(request).Body.GetRawListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRawFileResponse WSGarveRelSoap.GetRawFile(GetRawFileRequest request) {
            return base.Channel.GetRawFile(request);
        }
        
        public byte[] GetRawFile(System.Guid userId, System.Guid docId, string table) {
            GetRawFileRequest request = new GetRawFileRequest();
            request.Body = new GetRawFileRequestBody();
            request.Body.userId = userId;
            request.Body.docId = docId;
            request.Body.table = table;
            return ((WSGarveRelSoap)(this)).GetRawFile(request).Body.GetRawFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTestWRResultResponse WSGarveRelSoap.GetTestWRResult(GetTestWRResultRequest request) {
            return base.Channel.GetTestWRResult(request);
        }
        
        public byte[] GetTestWRResult(string UID, string VD, string studyid) {
            GetTestWRResultRequest request = new GetTestWRResultRequest();
            request.Body = new GetTestWRResultRequestBody();
            request.Body.UID = UID;
            request.Body.VD = VD;
            request.Body.studyid = studyid;
            return ((WSGarveRelSoap)(this)).GetTestWRResult(request).Body.GetTestWRResultResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLastErrorResponse WSGarveRelSoap.GetLastError(GetLastErrorRequest request) {
            return base.Channel.GetLastError(request);
        }
        
        public string GetLastError(string ClinicNunber, string UserId, string Password) {
            GetLastErrorRequest request = new GetLastErrorRequest();
            request.Body = new GetLastErrorRequestBody();
            request.Body.ClinicNunber = ClinicNunber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            return ((WSGarveRelSoap)(this)).GetLastError(request).Body.GetLastErrorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTestMessagesXMLResponse WSGarveRelSoap.GetTestMessagesXML(GetTestMessagesXMLRequest request) {
            return base.Channel.GetTestMessagesXML(request);
        }
        
        public Messages GetTestMessagesXML(string UID, string VD) {
            GetTestMessagesXMLRequest request = new GetTestMessagesXMLRequest();
            request.Body = new GetTestMessagesXMLRequestBody();
            request.Body.UID = UID;
            request.Body.VD = VD;
            return ((WSGarveRelSoap)(this)).GetTestMessagesXML(request).Body.GetTestMessagesXMLResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTestUnitTestResponse WSGarveRelSoap.GetTestUnitTest(GetTestUnitTestRequest request) {
            return base.Channel.GetTestUnitTest(request);
        }
        
        public TopNode GetTestUnitTest(string UID, string VD) {
            GetTestUnitTestRequest request = new GetTestUnitTestRequest();
            request.Body = new GetTestUnitTestRequestBody();
            request.Body.UID = UID;
            request.Body.VD = VD;
            return ((WSGarveRelSoap)(this)).GetTestUnitTest(request).Body.GetTestUnitTestResult;
        }
        
        public int AddTestUnitTest(int i, int j) {
            return base.Channel.AddTestUnitTest(i, j);
        }
    }
}
