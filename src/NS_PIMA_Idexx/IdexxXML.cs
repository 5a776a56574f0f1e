using System;
using System.Globalization;
using System.Threading;

namespace NS_PIMA_Idexx
{
    /// <summary>
    /// Message ids, message dates and the acknowledgement message exchanged with the analyser station.
    /// The id counter is kept across runs in the user setting message_id.
    /// </summary>
    public class IdexxXML
    {
        private static long messageId = 0;

        public static void setMessageId(long id)
        {
            Interlocked.Exchange(ref messageId, id);
        }

        /// <summary>
        /// Hands out the next message id.
        /// </summary>
        public static long getMessageId()
        {
            return Interlocked.Increment(ref messageId);
        }

        /// <summary>
        /// An acknowledgement is a message of its own and takes the next id.
        /// </summary>
        public static long GetAckMessageId()
        {
            return getMessageId();
        }

        public static string getNow()
        {
            return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string Header()
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n";
        }

        /// <summary>
        /// The declaration and the acknowledgement DOCTYPE, for Ack.
        /// </summary>
        public string Headerv2()
        {
            return Header() + "<!DOCTYPE message SYSTEM \"acknowledgement_20.dtd\">\r\n";
        }

        /// <summary>
        /// Acknowledges the message ackMessageId, from fromId to toId.
        /// </summary>
        public string Ack(string fromId, string toId, string ackMessageId)
        {
            return string.Format("<message message_id=\"{0}\" message_type=\"Acknowledgement\" message_dt=\"{1}\">"
                + "<header><from_application_id>{2}</from_application_id><to_application_id>{3}</to_application_id></header>"
                + "<acknowledgement message_id=\"{4}\" /></message>",
                GetAckMessageId(), getNow(), fromId, toId, ackMessageId);
        }
    }
}
