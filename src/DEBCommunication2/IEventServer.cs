using System.ServiceModel;
using DEBCommon2;

namespace DEBCommunication2
{
    /// <summary>
    /// The event server's duplex contract: a client subscribes with its credentials and filter,
    /// reports events, and hears back through ICallBack.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ICallBack))]
    public interface IEventServer
    {
        [OperationContract]
        bool IsServiceAlive();

        [OperationContract]
        CustomerInfo[] Subscribe(string username, string password, string customerId, string serviceName, Subscription subscription);

        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        void ReportEvent(string eventType, string data);

        [OperationContract]
        void ReportEventBytes(string eventType, byte[] data);

        [OperationContract]
        StatusInfo GetStatusInfo();
    }
}
