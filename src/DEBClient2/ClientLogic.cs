/*
 * Wraps one EventBusConnector for the console client. It fills in the host point, timeouts,
 * credentials and subscription text, wires the connector's events to handlers that print to the
 * console, and forwards the report, status and unsubscribe calls. Setup must run in order.
 * ConnectionConfig creates the host point that the IP setters and IPSettings read. SignUpForEvents
 * and DefaultEvents must both come before CreateProxy, because a successful connection raises
 * OnConnectionEstablished, and the handler here then calls Subscribe with the stored credential
 * and subscription. The same handler path runs again after each automatic reconnect.
 */
using System;
using System.Linq;
using System.Text;
using DEBClientLib2;
using DEBCommon2;

namespace DEBClient2
{
    public class ClientLogic
    {
        /// <summary>
        /// The single connector owned by this instance; every setter and forwarder below acts on
        /// it.
        /// </summary>
        DEBClientLib2.EventBusConnector _eventBus;
        DEBClientLib2.EventReportedDel _OnNotConnected;
        /// <summary>
        /// When false, a notice that the login is used at another service point disconnects and
        /// ends the process. When true, the handler here only prints, and the connector's own
        /// handling stays in place.
        /// </summary>
        public bool ReconnectScenario { get; set; }
        /// <summary>
        /// Customer part of the subscription pattern that DefaultEvents builds; a change affects
        /// only the next DefaultEvents call.
        /// </summary>
        public string FilterCustomer = "*";

        public ClientLogic()
        {
            _eventBus = new DEBClientLib2.EventBusConnector();
            // The connector creates its credential lazily with empty values, so the '*' wildcard
            // is replaced only if the credential already carries a non-empty customer id.
            if (_eventBus.Credential.CustomerId != null && _eventBus.Credential.CustomerId.Length > 0)
            {
                this.FilterCustomer = _eventBus.Credential.CustomerId;
            }
        }
        /// <summary>
        /// Overrides the connector's constructor defaults (for example, the send timeout of 60 s
        /// becomes 10 s) and creates the host point. None of this takes effect until the next
        /// CreateProxy, which builds the binding and endpoint from these values.
        /// </summary>
        public void ConnectionConfig()
        {
            _eventBus.EventBusHostPoint = new EventBusHostPoint();
            _eventBus.EventBusHostPoint.Scheme = "net.tcp";
            _eventBus.EventBusHostPoint.Machine = "localhost";
            _eventBus.EventBusHostPoint.Port = "8181";
            _eventBus.EventBusHostPoint.Path = "EventServer";
            _eventBus.ReconnectIntervalMilliSec = 20 * 1000;
            _eventBus.InactivityTimeoutMilliSec = 5 * 1000;
            _eventBus.SendTimeoutMilliSec = 10 * 1000;
        }
        /// <summary>
        /// Reads the host point directly, so it throws NullReferenceException until
        /// ConnectionConfig has created one.
        /// </summary>
        public string IPSettings
        {
            get
            {
                return string.Format("{0}:{1}", _eventBus.EventBusHostPoint.Machine, _eventBus.EventBusHostPoint.Port);
            }
        }
        /// <summary>
        /// Scales the ConnectionConfig base values rather than the current ones, so calls do not
        /// compound. For example, inc 3 gives Reconnect=60000, Inactivity=15000, Send=30000, and a
        /// second call with 3 gives the same values. Only a later CreateProxy uses the new
        /// timeouts, and an existing reconnect timer keeps the interval it was created with.
        /// </summary>
        public string IncreaseTimeouts(int inc)
        {
            _eventBus.ReconnectIntervalMilliSec = 20 * 1000 * inc;
            _eventBus.InactivityTimeoutMilliSec = 5 * 1000 * inc;
            _eventBus.SendTimeoutMilliSec = 10 * 1000 * inc;
             return string.Format("Reconnect={0}, Inactivity={1}, Send={2}",  _eventBus.ReconnectIntervalMilliSec,
            _eventBus.InactivityTimeoutMilliSec , _eventBus.SendTimeoutMilliSec)  ;
        }

        /// <summary>
        /// Like SetIPAddress, this needs the host point from ConnectionConfig and takes effect at
        /// the next CreateProxy.
        /// </summary>
        public void SetIPPort(string Port)
        {
            _eventBus.EventBusHostPoint.Port = Port;
        }
        public void SetIPAddress(string IPAddress)
        {
            _eventBus.EventBusHostPoint.Machine = IPAddress;
        }

        /// <summary>
        /// The credential setters only store values. Subscribe reads them once a connection is
        /// established, so they must be set before CreateProxy.
        /// </summary>
        public void SetUsername(string username)
        {
            _eventBus.Credential.Username = username;
        }

        public string GetUsername()
        {
            return _eventBus.Credential.Username;
        }

        public void SetPassword(string password)
        {
            _eventBus.Credential.Password = password;
        }

        public void SetCustomerID(string customerId)
        {
            _eventBus.Credential.CustomerId = customerId;
        }

        public string GetCustomerID()
        {
            return _eventBus.Credential.CustomerId;
        }

        public void SetServiceName(string serviceName)
        {
            _eventBus.Credential.ServiceName = serviceName;
        }

        public string GetServiceName()
        {
            return _eventBus.Credential.ServiceName;
        }

        /// <summary>
        /// Builds a fresh subscription with one entry. A filter without a dot is widened to three
        /// parts: '*' gives '*.*.*' and 'A' gives 'A.*.*'. A filter that contains a dot is used as
        /// typed. Each entry ends in CRLF before it goes to SubscriptionHandler.AddEntry.
        /// </summary>
        public void DefaultEvents()
        {
            DEBCommon2.SubscriptionHandler sh = new DEBCommon2.SubscriptionHandler();
            _eventBus.Subscription = new Subscription();
            string subscriptionText = string.Format("{0}.{1}.{2}\r\n",FilterCustomer,"*","*");
            if (FilterCustomer.Contains("."))
            {
                subscriptionText = string.Format("{0}\r\n", FilterCustomer );
            }

            sh.AddEntry(_eventBus.Subscription, subscriptionText);
            Console.WriteLine("Do default: {0}", subscriptionText);
        }
        /// <summary>
        /// Replaces any earlier subscription with a single fixed entry, without the CRLF ending
        /// that DefaultEvents adds.
        /// </summary>
        public void TerminalEvents()
        {
            DEBCommon2.SubscriptionHandler sh = new DEBCommon2.SubscriptionHandler();
            _eventBus.Subscription = new Subscription();
            string subscriptionText = "cu1.user1.TQATerminal";
            sh.AddEntry(_eventBus.Subscription, subscriptionText);

        }
        /// <summary>
        /// Success raises OnConnectionEstablished, whose handler here subscribes, so exceptions
        /// from Subscribe reach this caller.
        /// </summary>
        public void CreateProxy()
        {
            _eventBus.CreateProxy();
        }

        public void Unsubscribe()
        {
            _eventBus.Unsubscribe();
        }

        /// <summary>
        /// default knytning til DEBClientLib2.EventBusConnector
        /// </summary>
        public void SignUpForEvents()
        {
				
            // Each call adds another copy of every handler, so a second call prints each notice
            // twice and subscribes twice per connection. It must run before CreateProxy, or the
            // handler that calls Subscribe is not yet attached when the connection opens.
            _eventBus.OnConnectionEstablished += new ConnectionEstablishedDel(_eventBus_OnConnectionEstablished);
            _eventBus.OnReconnect += new ReconnectDel(_eventBus_OnReconnect);
            _eventBus.OnServerNotFound += new ServerNotFound(_eventBus_OnServerNotFound);
            _eventBus.OnEventReported += new EventReportedDel(_eventBus_OnEventReported);
            _eventBus.OnEventReportedBytes += new EventReportedBytesDel(_eventBus_OnEventReportedBytes);
            _eventBus.OnLoginUsedAtOtherServicePoint += new LoginUsedAtOtherServicePointDel(_eventBus_OnLoginUsedAtOtherServicePoint);
            _eventBus.OnNotifyCallBack += new NotifyDel(_eventBus_OnNotifyCallBack);
            _eventBus.OnServiceAvailable += new ServiceAvailableDel(_eventBus_OnServiceAvailable);
            _eventBus.OnServiceUnavailable += new ServiceUnavailableDel(_eventBus_OnServiceUnavailable);
            _eventBus.OnSubscriptionSuccess += new SubscriptionSuccessDel(_eventBus_OnSubscriptionSuccess);
            _eventBus.OnUnsubscribedSuccess += new UnsubscribedSuccessDel(_eventBus_OnUnsubscribed);
            Console.WriteLine("Current ip settings: {0}", IPSettings);
        }
        /// <summary>
        /// default knytning til DEBClientLib2.EventBusConnector med tillaeg af 'callback'
        /// </summary>
        /// <param name="callback"></param>
        public void SignUpForEvents(DEBClientLib2.EventReportedDel callback)
        {
            // The default handlers are added first, so for each reported event the console print
            // runs before callback.
            SignUpForEvents();
            _eventBus.OnEventReported += callback;
        }
        /// <summary>
        /// default knytning til DEBClientLib2.EventBusConnector med tillaeg af 'callback'
        /// </summary>
        /// <param name="eventCallback"></param>
        /// <param name="eventNotConnected"></param>
        public void SignUpForEvents(DEBClientLib2.EventReportedDel eventCallback, DEBClientLib2.EventReportedDel eventNotConnected)
        {
            SignUpForEvents(eventCallback);
            _OnNotConnected += eventNotConnected;
        }
        /// <summary>
        /// Null arguments are replaced by '_blank' before sending. Returns the connector's
        /// ErrorCode: 0 means sent, 1 means the channel is Closed (as after Disconnect), 2 means a
        /// faulted-channel exception, and 4 means any other exception, including a call made before
        /// any proxy exists.
        /// </summary>
        public int ReportEvent(string eventType, string data)
        {
            if (eventType == null) eventType = "_blank";
            if (data == null) data = "_blank";
            _eventBus.ReportEvent(eventType, data);
            return _eventBus.ErrorCode;
        }

        /// <summary>
        /// The connector swallows send failures, so the result is 0 whatever happens.
        /// </summary>
        public int ReportEventBytes(string eventType, byte[] data)
        {
            _eventBus.ReportEventBytes(eventType, data);
            return 0;
        }
        public DEBCommon2.StatusInfo GetStatusInfo()
        {
            return _eventBus.GetStatusInfo();
        }

        /// <summary>
        /// Prints the error instead of letting it propagate, for example when no proxy exists yet
        /// or the channel has already been aborted.
        /// </summary>
        public void SafeUnsubscribe()
        {
            try
            {
                _eventBus.Unsubscribe();
            }
            catch (Exception e)
            {
                Console.WriteLine("err:{0}",e.Message);
            }
        }

        /// <summary>
        /// Environment.Exit ends the process with code 0 right after disconnecting, so no code
        /// after a call to this runs.
        /// </summary>
        public void ExitApplication()
        {
            _eventBus.Disconnect();
            System.Environment.Exit(0);
        }

        void _eventBus_OnUnsubscribed()
        {
            Console.WriteLine("{ OnUnsubscribed }");
        }

        /// <summary>
        /// Lists each customer id from the server's reply, followed by that customer's service
        /// names.
        /// </summary>
        void _eventBus_OnSubscriptionSuccess(CustomerInfo[] customerInfo)
        {
            Console.WriteLine("{ OnSubscriptionSuccess }");
            if (customerInfo != null)
            {

                foreach (CustomerInfo ci in customerInfo)
                {
                    Console.WriteLine("\t{ customerId " + ci.customerId + " }");
                    foreach (string s in ci.serviceNames)
                    {
                        Console.WriteLine("\t\t{ serviceName " + s + " }");
                    }
                }
            }
            else
            {
                Console.WriteLine("{ Couldn't subscribe }");
            }
        }

        void _eventBus_OnServiceUnavailable(string customerId, string serviceName)
        {
            Console.WriteLine("{ OnServiceUnavailable }");
            Console.WriteLine("\t{ customerId " + customerId + ", serviceName " + serviceName + " }");
        }

        void _eventBus_OnServiceAvailable(string customerId, string serviceName)
        {
            Console.WriteLine("{ OnServiceAvailable }");
            Console.WriteLine("\t{ customerId " + customerId + ", serviceName " + serviceName + " }");
        }

        /// <summary>
        /// Only the notice is printed; the message text is ignored.
        /// </summary>
        void _eventBus_OnNotifyCallBack(string msg)
        {
            Console.WriteLine("{ OnNotifyCallBack }");
        }

        /// <summary>
        /// Calls Disconnect and then ExitApplication, which disconnects again before exiting. With
        /// ReconnectScenario true it only prints. In that case the connector's own handler, added
        /// after a successful Subscribe and invoked after this one, still disconnects.
        /// </summary>
        void _eventBus_OnLoginUsedAtOtherServicePoint()
        {
            Console.WriteLine("{ OnLoginUsedAtOtherServicePoint }");
            if (!ReconnectScenario)
            {
                _eventBus.Disconnect();
                ExitApplication();
            }
        }

        void _eventBus_OnEventReported(string customerId, string serviceName, string eventType, string data)
        {
            Console.WriteLine("{ OnEventReported }");
            Console.WriteLine("\t{ customerId " + customerId + ", serviceName " + serviceName + ", eventType " + eventType + ", data " + data + " }");
        }

        void _eventBus_OnEventReportedBytes(string customerId, string serviceName, string eventType, byte[] data)
        {
            Console.WriteLine("{ OnEventReportedBytes }");
            // ASCII decoding turns each byte above 127 into '?'.
            Console.WriteLine("\t{ customerId " + customerId + ", serviceName " + serviceName + ", eventType " + eventType + ", data " + System.Text.Encoding.ASCII.GetString(data) + " }");
        }

        void _eventBus_OnServerNotFound()
        {
            Console.WriteLine("{ OnServerNotFound }");
        }

        void _eventBus_OnReconnect()
        {
            Console.WriteLine("{ OnReconnect }");
        }

        /// <summary>
        /// Runs after every successful CreateProxy, including those from the reconnect timer, so
        /// the subscription is sent again on each reconnect.
        /// </summary>
        void _eventBus_OnConnectionEstablished()
        {
            Console.WriteLine("{ OnConnectionEstablished }");
            _eventBus.Subscribe();
        }
    }
}
