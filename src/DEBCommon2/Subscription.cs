using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DEBCommon2 {
    /// <summary>
    /// This class is used in conjunction with Subscription Handler.
    /// 
    /// Has two properties. CustomersOfInterest and ServiceNamesOfInterest
    /// that list all the customer ids of interests for the specified user as
    /// and the services of interests for the specified user as well.
    /// 
    /// The final property Subscriptions contain a mapping of potential subscription
    /// catagories to a dictionary containing more information.
    /// </summary>
    public class Subscription {

        /// <summary>
        /// Not read or written in this project. The nested Subscriptions dictionary is what
        /// SubscriptionHandler fills and queries.
        /// </summary>
        public string[] CustomersOfInterest { get; set; }
        
        public string[] ServiceNamesOfInterest { get; set; }

        
        public string[] EventTypesOfInterest { get; set; }

        
        // First string is customername/id, second string is servicename, third string is type of event.
        Dictionary<string, Dictionary<string, List<string>>> _subscriptions =
            new Dictionary<string, Dictionary<string, List<string>>>();
        
        // First string is customername/id, second string is servicename, third string is type of event.
        public Dictionary<string, Dictionary<string, List<string>>> Subscriptions {
            get {
                return _subscriptions;
            }
        }


        /// <summary>
        /// Builds a tree listing one customer per line, its services indented by one tab and event
        /// types by two. Returns an empty string when there are no subscriptions.
        /// </summary>
        public string Print() {

            StringBuilder sb = new StringBuilder();
            
            // view all customers
            foreach (string customer in this.Subscriptions.Keys) {
                sb.Append(customer + "\n");

                // view all services
                foreach (string service in this.Subscriptions[customer].Keys) {
                    sb.Append("\t-> " + service + "\n");

                    // view all events
                    foreach (string eventType in this.Subscriptions[customer][service]) {
                        sb.Append("\t\t-> " + eventType + "\n");
                    }

                }
            }

            return sb.ToString();
        }

    }
}
