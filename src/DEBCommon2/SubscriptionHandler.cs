using System;
using System.Collections.Generic;
using System.Linq;

namespace DEBCommon2 {
    /// <summary>
    /// Keeps each subscription as a customer, service and event tree in which "*" stands for any
    /// value. Adding an entry removes the narrower entries that the new wildcard already covers.
    /// </summary>
    public class SubscriptionHandler {

        /// <summary>
        /// Parses the contents of a txt. file with multiple-line format:
        /// 
        /// "customerId.serviceName.eventType"
        /// 
        /// at every newline until no stray characher remains. Eg.
        /// 
        /// 1234.Microsoft Silverlight.WorkSheetAdded
        /// 1234.Microsoft Office.WorkSheetEdited
        /// 
        /// </summary>
        /// <param name="subscriptionFormattedString">string containing the formatted lines.</param>
        /// <returns>List containing an array of the three entries.</returns>
        public List<string[]> Parser(string subscriptionFormattedString) {

            if (subscriptionFormattedString == null) {
                return null;
            }

            // result item is a list of all lines each containing 3 strings
            List<string[]> result = new List<string[]>();

            // local variables
            bool customerBool = true;
            // The parser state is a small machine. While customerBool is set, characters go to the
            // customer. The first dot switches to the service, the second dot switches to the
            // event type, and any further dots are dropped.
            bool serviceBool = false;
            string customer = "";
            string service = "";
            string eventType = "";

            // Lines may end in [CR,LF] or a bare LF; both become [CR,LF].
            subscriptionFormattedString = subscriptionFormattedString.Replace("\r\n", "\n").Replace("\n", "\r\n");

            // Adds [CR,LF] characters to make it easier to seperate the lines.
            if (!subscriptionFormattedString.EndsWith("\r\n")) {
                // This ensures the last line also ends with a carriage return, because a record is
                // only emitted on '\r'.
                subscriptionFormattedString += "\r\n";
            }
            
            // Iterate through all characters of the string.
            foreach (char c in subscriptionFormattedString) {

                if (c == '.') {
                    if (customerBool) {
                        customerBool = false;
                        serviceBool = true;
                    } else if (serviceBool) {
                        serviceBool = false;
                    }
                }

                // Every '\r' emits a record, even for a blank line, so blank lines produce empty
                // entries. AddEntry later rejects them because of their empty fields.
                if (c == '\r') {
                    customerBool = true;
                    result.Add(new String[] { customer, service, eventType });
                    customer = "";
                    service = "";
                    eventType = "";
                }

                // All whitespace is dropped, so "Microsoft Office" becomes "MicrosoftOffice". Dots
                // are dropped as well, which means a fourth dot-separated part is appended to the
                // event type.
                if (c == '.' || c == '\r' || c == '\n' || Char.IsWhiteSpace(c)) {
                    continue;
                } else {

                    if (customerBool) {
                        customer += c.ToString();
                    } else if (serviceBool) {
                        service += c.ToString();
                    } else {
                        eventType += c.ToString();
                    }
                }
            }

            return result;
        }

        public bool AddEntry(Subscription subscription, string subscriptionFormattedString) {

            if (subscription == null) {
                return false;
            }

            // Any existing entries are wiped before parsing, so this call replaces the
            // subscription rather than merging into it. It still returns true when every line is
            // rejected.
            Clear(subscription);

            List<string[]> parsedEntries = Parser(subscriptionFormattedString);

            // Parser returns null for null input, so this loop would throw on a null string.
            foreach (string[] fields in parsedEntries) {
                AddEntry(subscription, fields[0], fields[1], fields[2]);
            }

            return true;
        }

        public bool AddEntry(Subscription subscription, string customerId, string serviceName, string eventType) {

            Dictionary<string, Dictionary<string, List<string>>> _subscriptions = null;

            // try to fetch collection from subscriber.
            try {
                _subscriptions = subscription.Subscriptions;
            } catch (Exception e) {
                Console.WriteLine("AddEntry: {0}", e.Message);
                throw e;
            }

            // don't add empty entries.
            if (customerId == "" || serviceName == "" || eventType == "") {
                return false;
            }

            // if wilcard is logged: only this entry is necessary. 
            if (customerId == "*" && serviceName == "*" && eventType == "*") {
                // The full "*.*.*" wildcard replaces everything. EntryExists below then sees it as
                // present and returns false, even though the store has changed.
                _subscriptions.Clear();
                _subscriptions.Add("*", new Dictionary<string, List<string>>());
                _subscriptions["*"].Add("*", new List<string>());
                _subscriptions["*"]["*"].Add("*");
            }

            // check if entry combination exist before.
            if (EntryExists(subscription, customerId, serviceName, eventType)) {
                // Entries already covered by an existing wildcard are rejected. For example, once
                // "1234.*.*" exists, adding "1234.Svc.Evt" returns false.
                return false;
            }


            if (!_subscriptions.ContainsKey(customerId)) {

                // if custumer wildcard is already added, remove any specific services subscriptions.
                if (customerId == "*") {
                    // A new customer wildcard removes this service and event pair from every
                    // customer, e.g. adding "*.Svc.Evt" drops "1234.Svc.Evt".
                    RemoveEntry(subscription, SubscriptionType.CUSTOMER, serviceName, eventType);
                }

                _subscriptions.Add(customerId, new Dictionary<string, List<string>>());
            }

            if (!_subscriptions[customerId].ContainsKey(serviceName)) {

                // if servicename wildcard is added select specific entries for removal.
                if (serviceName == "*") {
                    // A new service wildcard removes this event from every service of the same
                    // customer.
                    RemoveEntry(subscription, SubscriptionType.SERVICE, customerId, eventType);
                }

                _subscriptions[customerId].Add(serviceName, new List<string>());
            }


            if (!_subscriptions[customerId][serviceName].Contains(eventType)) {

                // if eventtype wildcard is added now different eventtypes should apply.
                if (eventType == "*") {
                    // A new event wildcard replaces all specific events for this customer and
                    // service, so the list holds only "*".
                    _subscriptions[customerId][serviceName].Clear();
                }
                _subscriptions[customerId][serviceName].Add(eventType);
            }

            return true;
        }

        /// <summary>
        /// The meaning of first and second depends on type. CUSTOMER takes service then event,
        /// SERVICE takes customer then event, and EVENT takes customer then service. The CUSTOMER
        /// and SERVICE cases can leave empty service lists or empty customer dictionaries behind.
        /// </summary>
        public void RemoveEntry(Subscription subscription, SubscriptionType type, string first, string second) {

            Dictionary<string, Dictionary<string, List<string>>> _subscriptions = null;

            // try to fetch collection from subscriber.
            try {
                _subscriptions = subscription.Subscriptions;
            } catch (Exception e) {
                throw e;
            }

            string _customerId = "";
            string _serviceName = "";
            string _eventType = "";

            switch (type) {

                case SubscriptionType.CUSTOMER:

                    _serviceName = first;
                    _eventType = second;

                    foreach (string cId in _subscriptions.Keys) {
                        if (_subscriptions[cId].ContainsKey(_serviceName) && _subscriptions[cId][_serviceName].Contains(_eventType)) {
                            _subscriptions[cId][_serviceName].Remove(_eventType);
                        }
                    }

                    break;

                case SubscriptionType.SERVICE:

                    _customerId = first;
                    _eventType = second;

                    foreach (string cId in _subscriptions.Keys) {
                        if (cId == _customerId) {
                            foreach (string sName in _subscriptions[cId].Keys) {
                                if (_subscriptions[cId][sName].Contains(_eventType)) {
                                    _subscriptions[cId][sName].Remove(_eventType);
                                }
                            }
                        }
                    }

                    break;

                case SubscriptionType.EVENT:

                    _customerId = first;
                    _serviceName = second;

                    foreach (string cId in _subscriptions.Keys) {
                        if (cId == _customerId) {
                            foreach (string sName in _subscriptions[cId].Keys) {
                                if (sName == _serviceName) {

                                    // remove existing subscription and return.
                                    _subscriptions[cId].Remove(sName);
                                    return;
                                }
                            }
                        }
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Each level is checked exactly first, then against "*". If customer "1234" exists but its
        /// entries do not match, the "*" customer is consulted as well, and services follow the same
        /// rule.
        /// </summary>
        public bool EntryExists(Subscription subscription, string customerId, string serviceName, string eventType) {

            Dictionary<string, Dictionary<string, List<string>>> _subscriptions = null;

            // try to fetch collection from subscriber.
            try {
                _subscriptions = subscription.Subscriptions;
            } catch (Exception e) {
                throw e;
            }


            // If general subcription is logged true is returned.
            if (_subscriptions.ContainsKey(customerId)) {

                if (_subscriptions[customerId].ContainsKey(serviceName)) {

                    if (_subscriptions[customerId][serviceName].Contains(eventType) || _subscriptions[customerId][serviceName].Contains("*")) {
                        return true;
                    }

                }
                if (_subscriptions[customerId].ContainsKey("*")) {

                    if (_subscriptions[customerId]["*"].Contains(eventType) || _subscriptions[customerId]["*"].Contains("*")) {
                        return true;
                    }
                }
                
            }
            if (_subscriptions.ContainsKey("*")) {

                if (_subscriptions["*"].ContainsKey(serviceName)) {
                    if (_subscriptions["*"][serviceName].Contains(eventType) || _subscriptions["*"][serviceName].Contains("*")) {
                        return true;
                    }
                }
                if (_subscriptions["*"].ContainsKey("*")) {
                    if (_subscriptions["*"]["*"].Contains(eventType) || _subscriptions["*"]["*"].Contains("*")) {
                        return true;
                    }
                }
            }

            // Otherwise return false.
            return false;
        }

        public bool Clear(Subscription subscription) {

            Dictionary<string, Dictionary<string, List<string>>> _subscriptions = null;

            // try to fetch collection from subscriber.
            try {
                _subscriptions = subscription.Subscriptions;
            } catch (Exception e) {
                throw e;
            }

            try {
                _subscriptions.Clear();
                return true;
            } catch {
                return false;
            }

        }

        /// <summary>
        /// Returns null, not an empty array, when there are no customers. Otherwise it returns one
        /// "customer.service.event" string per event, which is the same format Parser reads.
        /// </summary>
        public string[] EntriesAsStrings(Subscription subscription) {

            Dictionary<string, Dictionary<string, List<string>>> _subscriptions = null;

            // try to fetch collection from subscriber.
            try {
                _subscriptions = subscription.Subscriptions;
            } catch (Exception e) {
                throw e;
            }

            List<string> entries = null;

            if (_subscriptions.Count < 1) {
                return null;
            }

            entries = new List<string>();

            foreach (string customer in _subscriptions.Keys) {
                
                string customerString = customer + ".";
                foreach (string service in _subscriptions[customer].Keys) {
                    string serviceString = service + ".";
                    foreach (string eventType in _subscriptions[customer][service]) {
                        entries.Add(customerString + serviceString + eventType);
                    }
                    serviceString = "";
                }
                customerString = "";
            }

            return entries.ToArray();
        }
    }
}
