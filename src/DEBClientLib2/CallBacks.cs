/*
 * Receives the server's duplex callbacks and turns each into a .NET event. EventBusConnector
 * passes this object to its channel factory and forwards its own public events to the ones here,
 * so handlers added on the connector run from these methods. Each method raises its event only
 * when a handler exists, and otherwise drops the callback. Reentrant mode lets a handler make
 * outgoing calls to the server while a callback is still in progress.
 */
using System.ServiceModel;

namespace DEBClientLib2
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class CallBacks : DEBCommunication2.ICallBack
    {
        public event NotifyDel OnNotify;
        public event ServiceAvailableDel OnServiceAvailable;
        public event ServiceUnavailableDel OnServiceUnavailable;
        public event EventReportedDel OnEventReported;
        public event EventReportedBytesDel OnEventReportedBytes;
        public event LoginUsedAtOtherServicePointDel OnLoginUsedAtOtherServicePoint;

        public void Notify(string msg)
        {
            if (OnNotify != null)
            {
                OnNotify(msg);
            }
        }

        public void ServiceAvailable(string customerId, string serviceName)
        {
            if (OnServiceAvailable != null)
            {
                OnServiceAvailable(customerId, serviceName);
            }
        }

        public void ServiceUnavailable(string customerId, string serviceName)
        {
            if (OnServiceUnavailable != null)
            {
                OnServiceUnavailable(customerId, serviceName);
            }
        }

        public void EventReported(string customerId, string serviceName, string eventType, string data)
        {
            if (OnEventReported != null)
            {
                OnEventReported(customerId, serviceName, eventType, data);
            }
        }

        public void EventReportedBytes(string customerId, string serviceName, string eventType, byte[] data)
        {
            if (OnEventReportedBytes != null)
            {
                OnEventReportedBytes(customerId, serviceName, eventType, data);
            }
        }

        /// <summary>
        /// Raised under a different event name, OnLoginUsedAtOtherServicePoint, which the connector
        /// also uses to disconnect after a successful Subscribe.
        /// </summary>
        public void ServicePointDetailsUsedElsewhere()
        {
            if (OnLoginUsedAtOtherServicePoint != null)
            {
                OnLoginUsedAtOtherServicePoint();
            }
        }
    }
}
