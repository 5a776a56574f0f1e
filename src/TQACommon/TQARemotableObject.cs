using System;
using System.Collections.Generic;

namespace TQANETRemotableObjects
{
    /// <summary>
    /// Identifies the remote client that calls; a query's rows are kept per ID.
    /// </summary>
    [Serializable]
    public class ResponseObject
    {
        public string ID;
        public string protocolName;
    }

    /// <summary>
    /// The store the service keeps for its remote clients: text messages and byte blocks under keys, and per-client
    /// queries over the stored keys that are read row by row.
    /// </summary>
    public class TQARemotableObject : MarshalByRefObject
    {
        public enum EntryType { Data }

        private class Entry
        {
            public string Key;
            public string Text;
            public byte[] Bytes;
            public EntryType Type;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<string, Queue<Entry>> _queries = new Dictionary<string, Queue<Entry>>();

        /// <summary>
        /// The service keeps one instance for as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void SetMessage(string message)
        {
            lock (_entries)
                _entries.Add(new Entry { Key = message, Text = message, Type = EntryType.Data });
        }

        public void SendMessageBytes(ResponseObject obj, string key, byte[] bytes, EntryType type)
        {
            lock (_entries)
                _entries.Add(new Entry { Key = key, Bytes = bytes, Type = type });
        }

        /// <summary>
        /// The latest text stored under the key, or an empty string.
        /// </summary>
        public string GetMessage(string key, EntryType type)
        {
            Entry e = Find(key, type, x => x.Text != null);
            return e == null ? string.Empty : e.Text;
        }

        /// <summary>
        /// The latest bytes stored under the key, or none.
        /// </summary>
        public byte[] GetMessageBytes(ResponseObject obj, string key, EntryType type)
        {
            Entry e = Find(key, type, x => x.Bytes != null);
            return e == null ? new byte[0] : e.Bytes;
        }

        /// <summary>
        /// Opens the caller's result set over the stored keys of the type; true when it holds rows.
        /// </summary>
        public bool ExecuteQuery(ResponseObject obj, string query, EntryType type)
        {
            lock (_entries)
            {
                _queries[obj.ID] = new Queue<Entry>(_entries.FindAll(x => x.Type == type));
                return _queries[obj.ID].Count > 0;
            }
        }

        /// <summary>
        /// True when the caller's result set is read to its end, or none is open.
        /// </summary>
        public bool EOL(ResponseObject obj)
        {
            lock (_entries)
                return !_queries.ContainsKey(obj.ID) || _queries[obj.ID].Count == 0;
        }

        /// <summary>
        /// Reads the next row of the caller's result set: its "id" is the key the row is stored under.
        /// </summary>
        public string GetMessage(ResponseObject obj, string field, EntryType type)
        {
            lock (_entries)
            {
                if (EOL(obj))
                    return string.Empty;
                Entry row = _queries[obj.ID].Dequeue();
                return field == "id" ? row.Key : row.Text ?? string.Empty;
            }
        }

        private Entry Find(string key, EntryType type, Predicate<Entry> match)
        {
            lock (_entries)
                return _entries.FindLast(x => x.Key == key && x.Type == type && match(x));
        }
    }
}
