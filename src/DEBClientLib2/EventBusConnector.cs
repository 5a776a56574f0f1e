/*
 * Client side of a duplex net.tcp connection to the event server. CreateProxy builds the binding
 * and channel from the host point and timeouts, probes the server, and on success raises
 * OnConnectionEstablished; Subscribe then sends the credential and subscription. Server callbacks
 * arrive through the CallBacks instance and surface as this class's events. If the channel faults,
 * proxy_Faulted disconnects and starts a timer that retries CreateProxy every
 * ReconnectIntervalMilliSec until one attempt succeeds. Proxy and _factory are shared by the
 * methods and replaced on each CreateProxy. Disconnect aborts them but leaves Proxy pointing at
 * the closed channel.
 */
using System;
using System.Linq;
using System.ServiceModel;
using DEBClientLib2;
using DEBCommon2;
using DEBCommunication2;
using System.Timers;

namespace DEBClientLib2
{
    public class EventBusConnector
    {
        /// <summary>
        /// Created once and reused for every channel factory, so handlers added through the
        /// forwarding events survive reconnects.
        /// </summary>
        CallBacks _myCallbacks = new CallBacks();
        private Credential _credential;
        private int _errorCode;
        private DuplexChannelFactory<DEBCommunication2.IEventServer> _factory;
        /// <summary>
        /// Created at the first fault using the interval in effect at that moment; later changes to
        /// the interval do not reach it.
        /// </summary>
        private System.Timers.Timer _reconnectTimer;

        public Credential Credential
        {
            get
            {
                if (_credential == null)
                    _credential = new Credential();
                return _credential;
            }
        }

        public EventBusHostPoint EventBusHostPoint
        {
            get;
            set;
        }

        public Subscription Subscription
        {
            get;
            set;
        }

        public double ReconnectIntervalMilliSec
        {
            get;
            set;
        }

        public double InactivityTimeoutMilliSec
        {
            get;
            set;
        }

        public double SendTimeoutMilliSec
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by ReportEvent: 0 means sent, 1 channel Closed, 2 faulted-channel exception, 4
        /// any other exception.
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
        }

        #region Events
        /// <summary>
        /// Forwards to the process-wide Log, so a handler added through any connector receives
        /// entries from all of them.
        /// </summary>
        public event LogEventHandler OnLogCleared
        {
            add { Log.Instance.OnLogCleared += value; }
            remove { Log.Instance.OnLogCleared -= value; }
        }

        public event LogEntryEventHandler OnEntryAdded
        {
            add { Log.Instance.OnEntryAdded += value; }
            remove { Log.Instance.OnEntryAdded -= value; }

        }

        /// <summary>
        /// These forwarding events store handlers on the CallBacks object, not on this class.
        /// </summary>
        public event NotifyDel OnNotifyCallBack
        {
            add { _myCallbacks.OnNotify += value; }
            remove { _myCallbacks.OnNotify -= value; }
        }

        public event ServiceAvailableDel OnServiceAvailable
        {
            add { _myCallbacks.OnServiceAvailable += value; }
            remove { _myCallbacks.OnServiceAvailable -= value; }
        }

        public event ServiceUnavailableDel OnServiceUnavailable
        {
            add { _myCallbacks.OnServiceUnavailable += value; }
            remove { _myCallbacks.OnServiceUnavailable -= value; }
        }

        public event EventReportedDel OnEventReported
        {
            add { _myCallbacks.OnEventReported += value; }
            remove { _myCallbacks.OnEventReported -= value; }
        }

        public event EventReportedBytesDel OnEventReportedBytes
        {
            add { _myCallbacks.OnEventReportedBytes += value; }
            remove { _myCallbacks.OnEventReportedBytes -= value; }
        }

        public event LoginUsedAtOtherServicePointDel OnLoginUsedAtOtherServicePoint
        {
            add { _myCallbacks.OnLoginUsedAtOtherServicePoint += value; }
            remove { _myCallbacks.OnLoginUsedAtOtherServicePoint -= value; }
        }

        /// <summary>
        /// Raised by this class itself rather than by server callbacks.
        /// </summary>
        public event ServerNotFound OnServerNotFound;
        public event ReconnectDel OnReconnect;
        public event ConnectionEstablishedDel OnConnectionEstablished;
        public event SubscriptionSuccessDel OnSubscriptionSuccess;
        public event SubscriptionFailedDel OnSubscriptionFailed;
        public event UnsubscribedSuccessDel OnUnsubscribedSuccess;
        public event UnsubscribedFailedDel OnUnsubscribedFailed;
        public event DisconnectedDel OnDisconnected;
        #endregion

        private IEventServer Proxy { get; set; }

        /// <summary>
        /// The host point and subscription stay null until a caller sets them, and CreateProxy
        /// fails without a host point.
        /// </summary>
        public EventBusConnector()
        {
            this.InactivityTimeoutMilliSec = 5000;
            this.SendTimeoutMilliSec = 60000;
            this.ReconnectIntervalMilliSec = 20000;
            Log.Instance.AddEntry(LogType.Information, "EventBusConnector >> Default values loaded");
        }

        /// <summary>
        /// Creates a proxy if the EventServer is running
        /// </summary>
        /// <returns>true if successful, else false</returns>
        public bool CreateProxy()
        {
            try
            {
                // Security is off. ReceiveTimeout is maximal so that an idle channel waiting for
                // callbacks is not closed for lack of incoming messages. The reliable session's
                // inactivity timeout, by contrast, makes a silent connection fault, and that fault
                // starts the reconnect cycle.
                NetTcpBinding binding = new NetTcpBinding();
                binding.Security.Mode = SecurityMode.None;
                binding.ReceiveTimeout = TimeSpan.MaxValue;
                binding.ReliableSession.InactivityTimeout = TimeSpan.FromMilliseconds(this.InactivityTimeoutMilliSec);
                binding.ReliableSession.Enabled = true;
                binding.SendTimeout = TimeSpan.FromMilliseconds(this.SendTimeoutMilliSec);
                // A null host point, or a null Address because some part is empty, throws here and
                // is reported as server not found.
                _factory = new DuplexChannelFactory<IEventServer>(_myCallbacks, binding, new EndpointAddress(EventBusHostPoint.Address));
                Proxy = _factory.CreateChannel();
                // CreateChannel does not contact the server. This first call opens the channel and
                // throws if the server cannot be reached, which sends control to the catch.
                Proxy.IsServiceAlive();

                ICommunicationObject communicationObject = Proxy as ICommunicationObject;
                // Each attempt creates a new channel, so the fault handler is attached once per
                // channel.
                if (communicationObject != null)
                    communicationObject.Faulted += new EventHandler(proxy_Faulted);
                else
                    Log.Instance.AddEntry(LogType.Information, "EventBusConnector >> Could not cast communicationObject");
                // Stops retrying once a connection succeeds, whether it came from the timer or a
                // direct call.
                if (_reconnectTimer != null)
                    _reconnectTimer.Stop();
            }
            catch (Exception)
            {
                if (OnServerNotFound != null)
                    OnServerNotFound();
                Log.Instance.AddEntry(LogType.Information, "EventBusConnector >> Could not find the server");
                return false;
            }
            // This sits outside the try, so exceptions thrown by handlers, such as a failing
            // Subscribe, propagate to the caller instead of producing false.
            if (OnConnectionEstablished != null)
                OnConnectionEstablished();
            Log.Instance.AddEntry(LogType.Information, "EventBusConnector >> Connection established");
            return true;
        }

        /// <summary>
        /// Abort drops the factory at once, so the following Close has nothing left to wait for.
        /// Nulling the field lets a repeated call skip this block.
        /// </summary>
        private void AbortProxy()
        {
            if (_factory != null)
            {
                _factory.Abort();
                _factory.Close();
                _factory = null;
            }
        }

        /// <summary>
        /// Disconnects from the EventServer
        /// </summary>
        public void Disconnect()
        {
            // Any pending reconnect timer is stopped first so that a retry cannot reopen the
            // channel while it is being torn down. Proxy itself is kept, so later calls see a
            // Closed channel.
            ICommunicationObject communicationObject = Proxy as ICommunicationObject;
            if (_reconnectTimer != null)
                _reconnectTimer.Stop();
            if (communicationObject != null)
            {
                communicationObject.Abort();
                communicationObject.Close();
            }
            AbortProxy();
            if (OnDisconnected != null)
                OnDisconnected();
            Log.Instance.AddEntry(LogType.Information, "Disconnected");
        }

        /// <summary>
        /// Runs when the channel faults. It removes the internal login handler so that the
        /// Subscribe after reconnecting re-adds exactly one; delegate equality on target and method
        /// lets the new delegate match the stored one. It then disconnects, raises OnReconnect and
        /// starts the retry timer, which repeats until CreateProxy succeeds.
        /// </summary>
        private void proxy_Faulted(object sender, EventArgs e)
        {
            Log.Instance.AddEntry(LogType.Information, "Connection faulted!");
            this.OnLoginUsedAtOtherServicePoint -= new LoginUsedAtOtherServicePointDel(_EventBusConnector_OnLoginUsedAtOtherServicePoint);
            Disconnect();
            if (OnReconnect != null)
                OnReconnect();


            if (_reconnectTimer == null)
            {
                _reconnectTimer = new System.Timers.Timer(ReconnectIntervalMilliSec);
                _reconnectTimer.Elapsed += new ElapsedEventHandler(_reconnectTimer_Elapsed);
            }
            _reconnectTimer.Start();
            Log.Instance.AddEntry(LogType.Information, "Reconnecting ...");
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so CreateProxy and every handler it raises run off
        /// the caller's thread.
        /// </summary>
        private void _reconnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (CreateProxy())
                _reconnectTimer.Stop();
        }

        /// <summary>
        /// Subscribes to userName and password on customerId with serviceName
        /// </summary>
        /// <exception cref="System.ServiceModel.EndpointNotFoundException">
        /// If the server is not running. 
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// If the authentication couldn't be made. 
        /// 
        /// The userName exists and are available, the password is wrong or the user is already logged in.
        /// The customerId does not exist.
        /// The serviceName does not exist in the given customerId.
        /// </exception>
        public void Subscribe()
        {
            try
            {
                CustomerInfo[] customerInfo = null;
                // Sends the Subscription set beforehand. A null reply counts as failure and raises
                // OnSubscriptionFailed instead of throwing.
                customerInfo = Proxy.Subscribe(this.Credential.Username, this.Credential.Password, this.Credential.CustomerId, this.Credential.ServiceName, Subscription);

                if (customerInfo != null)
                {
                    if (OnSubscriptionSuccess != null)
                        OnSubscriptionSuccess(customerInfo);
                    // Adds the handler that disconnects when the login is used elsewhere.
                    // proxy_Faulted and Unsubscribe each remove one, balancing one successful
                    // subscribe.
                    this.OnLoginUsedAtOtherServicePoint += new LoginUsedAtOtherServicePointDel(_EventBusConnector_OnLoginUsedAtOtherServicePoint);
                    Log.Instance.AddEntry(LogType.Information,
                        "Subscribed successfully" +
                        "\n\tcustomer ID: " + this.Credential.CustomerId +
                        "\n\tusername: " + this.Credential.Username + "" +
                        "\n\tservice name: " + this.Credential.ServiceName);
                }
                else
                {
                    if (OnSubscriptionFailed != null)
                        OnSubscriptionFailed();
                }
            }
            catch (EndpointNotFoundException ef)
            {
                throw ef;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void _EventBusConnector_OnLoginUsedAtOtherServicePoint()
        {
            Disconnect();
        }

        /// <summary>
        /// Unsubscribe from the CustomerId and ServiceName that was given in the Subscribe method
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // Throws when no proxy exists yet or the channel is closed. A false reply raises
                // OnUnsubscribedFailed and keeps the connection open.
                if (Proxy.Unsubscribe())
                {
                    Disconnect();
                    if (OnUnsubscribedSuccess != null)
                        OnUnsubscribedSuccess();
                    this.OnLoginUsedAtOtherServicePoint -= new LoginUsedAtOtherServicePointDel(_EventBusConnector_OnLoginUsedAtOtherServicePoint);
                    Log.Instance.AddEntry(LogType.Information, "Unsubscribed");
                }
                else
                {
                    if (OnUnsubscribedFailed != null)
                        OnUnsubscribedFailed();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reports an event ot eventType with data
        /// </summary>
        /// <exception cref="System.ServiceModel.FaultException">
        /// If the user is not subscribed to any customer or service
        /// </exception>
        /// <param name="eventType">Type of the event</param>
        /// <param name="data">Body of the event</param>
        public void ReportEvent(string eventType, string data)
        {
            // Reset on every call so the code reflects only this report.
            _errorCode = 0;
            try
            {
                ICommunicationObject ico = Proxy as ICommunicationObject;
                if (ico.State != CommunicationState.Closed)
                    Console.WriteLine("fix.check.Communication.state{0}, {1}", ico.State, GetType());

                // A Closed channel, as after Disconnect, is not used; code 1 is returned instead
                // of an exception.
                if (ico.State != CommunicationState.Closed)
                {
                    Proxy.ReportEvent(eventType, data);
                }
                else
                {
                    _errorCode = 1;
                    Console.WriteLine("fix.Communication.err:{0}, {1}", ico.State, GetType());
                }
            }
            catch (CommunicationObjectFaultedException fault)
            {
                Console.WriteLine("fix.1err:{0}, {1}", fault.Message, GetType());
                // Because of the reset above and because only one catch runs, += yields exactly 2
                // here or 4 below.
                _errorCode += 2;
            }
            catch (Exception ex)
            {
                _errorCode += 4;
                Console.WriteLine("fix.2err:{0}, {1}", ex.Message, GetType());
            }
        }

        /// <summary>
        /// Failures are not passed back to the caller: faulted-channel exceptions are dropped
        /// silently, and other exceptions are only printed.
        /// </summary>
        public void ReportEventBytes(string eventType, byte[] data)
        {
            try
            {
                Proxy.ReportEventBytes(eventType, data);
                Log.Instance.AddEntry(LogType.Information, "Event reported\n\ttype: " + eventType + "\n\tdata: " + data);
            }
            catch (CommunicationObjectFaultedException)
            {

            }
            catch (Exception ex)
            {
                Console.WriteLine("fix.2err:{0}, {1}", ex.Message, GetType());
            }
        }

        /// <summary>
        /// Every exception becomes null, which the console program reports as having no access.
        /// </summary>
        public StatusInfo GetStatusInfo()
        {
            try
            {
                return this.Proxy.GetStatusInfo();
            }
            catch (CommunicationObjectFaultedException)
            {
            }
            catch
            {
            }
            return null;
        }
        
      }
}
