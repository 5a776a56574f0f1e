/*
 * Record of one sent message and its resend state, which the resend timer checks to decide whether
 * to send it again.
 */
using System;

namespace NSIdexxExchange
{
    public class IdexxV2
    {
        /// <summary>
        /// Upper bound for CurrentResend; a resend needs CurrentResend below it.
        /// </summary>
        public int MaxResend = 6;
        public int CurrentResend = 0;
        public string XML = String.Empty;

        public string FromId = String.Empty;
        public string ToId = String.Empty;

        public long MessageId = 0;
        public string RequisitionNumber = String.Empty;

        public int ErrorId = 0;
        public bool Success= false;

        public DeleteState Deleted = DeleteState.Active;

        public DateTime SentTime = DateTime.MinValue;

    }
}
