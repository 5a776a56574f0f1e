namespace NordeTra.dk.zallevel.ws {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class VersionsValidateSoapClient : System.ServiceModel.ClientBase<VersionsValidateSoap>, VersionsValidateSoap {
        
        public VersionsValidateSoapClient() {
        }
        
        public VersionsValidateSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public VersionsValidateSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VersionsValidateSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VersionsValidateSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        HelloWorldResponse VersionsValidateSoap.HelloWorld(HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            HelloWorldRequest request = new HelloWorldRequest();
            request.Body = new HelloWorldRequestBody();
            return ((VersionsValidateSoap)(this)).HelloWorld(request).Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendVersionDocumentResponse VersionsValidateSoap.sendVersionDocument(sendVersionDocumentRequest request) {
            return base.Channel.sendVersionDocument(request);
        }
        
        public byte[] sendVersionDocument(string ClinicNumber, string UserId, string Password, string format, string fileID, string type, byte[] document) {
            sendVersionDocumentRequest request = new sendVersionDocumentRequest();
            request.Body = new sendVersionDocumentRequestBody();
            request.Body.ClinicNumber = ClinicNumber;
            request.Body.UserId = UserId;
            request.Body.Password = Password;
            request.Body.format = format;
            request.Body.fileID = fileID;
            request.Body.type = type;
            request.Body.document = document;
            return ((VersionsValidateSoap)(this)).sendVersionDocument(request).Body.sendVersionDocumentResult;
        }
    }
}
