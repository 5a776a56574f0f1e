namespace NordeTra.dk.evretro.GarveRel {
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://GarveRel/", ConfigurationName="NordeTra.dk.evretro.GarveRel.WSGarveRelSoap")]
    public interface WSGarveRelSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/About", ReplyAction="*")]
        AboutResponse About(AboutRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/preSendWR", ReplyAction="*")]
        preSendWRResponse preSendWR(preSendWRRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/SendWR", ReplyAction="*")]
        SendWRResponse SendWR(SendWRRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetWRResultByDate", ReplyAction="*")]
        GetWRResultByDateResponse GetWRResultByDate(GetWRResultByDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetWRResultFiles", ReplyAction="*")]
        GetWRResultFilesResponse GetWRResultFiles(GetWRResultFilesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetWRResult", ReplyAction="*")]
        GetWRResultResponse GetWRResult(GetWRResultRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/DeleteWR", ReplyAction="*")]
        DeleteWRResponse DeleteWR(DeleteWRRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/SendWRResultFiles", ReplyAction="*")]
        SendWRResultFilesResponse SendWRResultFiles(SendWRResultFilesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/SendWRResultFilesExternRef", ReplyAction="*")]
        SendWRResultFilesExternRefResponse SendWRResultFilesExternRef(SendWRResultFilesExternRefRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/SendWRResults", ReplyAction="*")]
        SendWRResultsResponse SendWRResults(SendWRResultsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetWR", ReplyAction="*")]
        GetWRResponse GetWR(GetWRRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/sendDocument", ReplyAction="*")]
        sendDocumentResponse sendDocument(sendDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/sendLoopDocument", ReplyAction="*")]
        sendLoopDocumentResponse sendLoopDocument(sendLoopDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetWRResultFile", ReplyAction="*")]
        GetWRResultFileResponse GetWRResultFile(GetWRResultFileRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetRawList", ReplyAction="*")]
        GetRawListResponse GetRawList(GetRawListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetRawFile", ReplyAction="*")]
        GetRawFileResponse GetRawFile(GetRawFileRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetTestWRResult", ReplyAction="*")]
        GetTestWRResultResponse GetTestWRResult(GetTestWRResultRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetLastError", ReplyAction="*")]
        GetLastErrorResponse GetLastError(GetLastErrorRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetTestMessagesXML", ReplyAction="*")]
        GetTestMessagesXMLResponse GetTestMessagesXML(GetTestMessagesXMLRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/GetTestUnitTest", ReplyAction="*")]
        GetTestUnitTestResponse GetTestUnitTest(GetTestUnitTestRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://GarveRel/AddTestUnitTest", ReplyAction="*")]
        int AddTestUnitTest(int i, int j);
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AboutRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="About", Namespace="http://GarveRel/", Order=0)]
        public AboutRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class AboutRequestBody {
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AboutResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AboutResponse", Namespace="http://GarveRel/", Order=0)]
        public AboutResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class AboutResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AboutResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class preSendWRRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="preSendWR", Namespace="http://GarveRel/", Order=0)]
        public preSendWRRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class preSendWRRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class preSendWRResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="preSendWRResponse", Namespace="http://GarveRel/", Order=0)]
        public preSendWRResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class preSendWRResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool preSendWRResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWR", Namespace="http://GarveRel/", Order=0)]
        public SendWRRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocation;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string requisition_id;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Messages message;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResponse", Namespace="http://GarveRel/", Order=0)]
        public SendWRResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SendWRResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultByDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultByDate", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultByDateRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultByDateRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.DateTime FromDateTime;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string EquipmentLocation;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string requisition_id;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string previousDocId;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultByDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultByDateResponse", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultByDateResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultByDateResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TopNode GetWRResultByDateResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultFilesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultFiles", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultFilesRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultFilesRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocation;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string requisition_id;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string previousDocId;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultFilesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultFilesResponse", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultFilesResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultFilesResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public FileNode GetWRResultFilesResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResult", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocation;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string requisition_id;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string previousDocId;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultResponse", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TopNode GetWRResultResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteWRRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteWR", Namespace="http://GarveRel/", Order=0)]
        public DeleteWRRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class DeleteWRRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocationn;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string requisition_id;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteWRResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteWRResponse", Namespace="http://GarveRel/", Order=0)]
        public DeleteWRResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class DeleteWRResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool DeleteWRResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultFilesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResultFiles", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultFilesRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultFilesRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocationn;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string DataType;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Patientinfo pInfo;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public byte[] document;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultFilesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResultFilesResponse", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultFilesResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultFilesResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SendWRResultFilesResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultFilesExternRefRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResultFilesExternRef", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultFilesExternRefRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultFilesExternRefRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocationn;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string DataType;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Patientinfo pInfo;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public byte[] document;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultFilesExternRefResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResultFilesExternRefResponse", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultFilesExternRefResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultFilesExternRefResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SendWRResultFilesExternRefResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResults", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultsRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultsRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocationn;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string DataType;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string requisitionid;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public byte[] document;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendWRResultsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendWRResultsResponse", Namespace="http://GarveRel/", Order=0)]
        public SendWRResultsResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class SendWRResultsResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SendWRResultsResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWR", Namespace="http://GarveRel/", Order=0)]
        public GetWRRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string EquipmentLocation;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResponse", Namespace="http://GarveRel/", Order=0)]
        public GetWRResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Messages[] GetWRResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class sendDocumentRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="sendDocument", Namespace="http://GarveRel/", Order=0)]
        public sendDocumentRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class sendDocumentRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string senderClientId;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public long senderSystemId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string format;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string fileID;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string type;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public byte[] document;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class sendDocumentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="sendDocumentResponse", Namespace="http://GarveRel/", Order=0)]
        public sendDocumentResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class sendDocumentResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] sendDocumentResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class sendLoopDocumentRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="sendLoopDocument", Namespace="http://GarveRel/", Order=0)]
        public sendLoopDocumentRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class sendLoopDocumentRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] document;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class sendLoopDocumentResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="sendLoopDocumentResponse", Namespace="http://GarveRel/", Order=0)]
        public sendLoopDocumentResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class sendLoopDocumentResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] sendLoopDocumentResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultFile", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultFileRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultFileRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNumber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string requisitionid;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetWRResultFileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetWRResultFileResponse", Namespace="http://GarveRel/", Order=0)]
        public GetWRResultFileResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetWRResultFileResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetWRResultFileResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRawListRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRawList", Namespace="http://GarveRel/", Order=0)]
        public GetRawListRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetRawListRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string regid;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRawListResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRawListResponse", Namespace="http://GarveRel/", Order=0)]
        public GetRawListResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetRawListResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetRawListResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRawFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRawFile", Namespace="http://GarveRel/", Order=0)]
        public GetRawFileRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetRawFileRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid userId;
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid docId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRawFileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRawFileResponse", Namespace="http://GarveRel/", Order=0)]
        public GetRawFileResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetRawFileResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetRawFileResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestWRResultRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestWRResult", Namespace="http://GarveRel/", Order=0)]
        public GetTestWRResultRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestWRResultRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string UID;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string VD;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string studyid;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestWRResultResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestWRResultResponse", Namespace="http://GarveRel/", Order=0)]
        public GetTestWRResultResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestWRResultResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetTestWRResultResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLastErrorRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLastError", Namespace="http://GarveRel/", Order=0)]
        public GetLastErrorRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetLastErrorRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ClinicNunber;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string UserId;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Password;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLastErrorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLastErrorResponse", Namespace="http://GarveRel/", Order=0)]
        public GetLastErrorResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetLastErrorResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetLastErrorResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestMessagesXMLRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestMessagesXML", Namespace="http://GarveRel/", Order=0)]
        public GetTestMessagesXMLRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestMessagesXMLRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string UID;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string VD;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestMessagesXMLResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestMessagesXMLResponse", Namespace="http://GarveRel/", Order=0)]
        public GetTestMessagesXMLResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestMessagesXMLResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Messages GetTestMessagesXMLResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestUnitTestRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestUnitTest", Namespace="http://GarveRel/", Order=0)]
        public GetTestUnitTestRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestUnitTestRequestBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string UID;
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string VD;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetTestUnitTestResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetTestUnitTestResponse", Namespace="http://GarveRel/", Order=0)]
        public GetTestUnitTestResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://GarveRel/")]
    public partial class GetTestUnitTestResponseBody {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public TopNode GetTestUnitTestResult;
    }
}
