using System.ServiceModel;

namespace DEBCommunication2
{
    /// <summary>
    /// What the event server calls on a subscribed client.
    /// </summary>
    public interface ICallBack
    {
        /// <summary>
        /// Every call here is one-way. The server does not wait for the client, and an exception in
        /// the client never returns to the server as a fault.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Notify(string msg);

        [OperationContract(IsOneWay = true)]
        void ServiceAvailable(string customerId, string serviceName);

        [OperationContract(IsOneWay = true)]
        void ServiceUnavailable(string customerId, string serviceName);

        [OperationContract(IsOneWay = true)]
        void EventReported(string customerId, string serviceName, string eventType, string data);

        [OperationContract(IsOneWay = true)]
        void EventReportedBytes(string customerId, string serviceName, string eventType, byte[] data);

        [OperationContract(IsOneWay = true)]
        void ServicePointDetailsUsedElsewhere();
    }
}
