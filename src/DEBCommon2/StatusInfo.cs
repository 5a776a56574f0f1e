using System.Collections.Generic;

namespace DEBCommon2
{
    /// <summary>
    /// Maps a customer id to that customer's subscription and holds the connected customers list. A
    /// customer with no entry yields null from GetSubscription rather than an exception.
    /// </summary>
    public class StatusInfo
    {
        /// <summary>
        /// Contains information about the different subscription for the 
        /// different users.
        /// </summary>
        Dictionary<string, Subscription> subscriptions;

        /// <summary>
        /// Contains information about all connected customers, used
        /// to extract customerIds.
        /// </summary>
        public CustomerInfo[] CustomerInfo { get; set; }
        
        public Dictionary<string, Subscription> Subscriptions { 
            get {
                return subscriptions;
            } 
        }

        public StatusInfo() {
            this.subscriptions = new Dictionary<string, Subscription>();
        }

        public void AddSubscription(string customerId, Subscription subscription) {
            // Dictionary.Add throws ArgumentException if the customer id is already present, so a
            // second subscription for the same id cannot be added this way.
            subscriptions.Add(customerId, subscription);
        }

        public Subscription GetSubscription(string customerId) {
            if (subscriptions.ContainsKey(customerId)) {
                return subscriptions[customerId];
            } else {
                return null;
            }
        } 

    }
}
