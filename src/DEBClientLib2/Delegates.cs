using DEBCommon2;

namespace DEBClientLib2
{
    public delegate void NotifyDel(string msg);
    public delegate void ServiceAvailableDel(string customerId, string serviceName);
    public delegate void ServiceUnavailableDel(string customerId, string serviceName);
    /// <summary>
    /// EventReportedDel and EventReportedBytesDel take the same first three arguments. Only the
    /// payload differs: text in one, raw bytes in the other.
    /// </summary>
    public delegate void EventReportedDel(string customerId, string serviceName, string eventType, string data);
    public delegate void EventReportedBytesDel(string customerId, string serviceName, string eventType, byte[] data);
    public delegate void LoginUsedAtOtherServicePointDel();
    public delegate void SubscriptionSuccessDel(CustomerInfo[] customerInfo);
    public delegate void ServerNotFound();
    public delegate void ReconnectDel();
    public delegate void ConnectionEstablishedDel();
    public delegate void SubscriptionFailedDel();
    public delegate void UnsubscribedSuccessDel();
    public delegate void UnsubscribedFailedDel();
    public delegate void DisconnectedDel();
}
