/*
 * Exception type that only passes a message to the base Exception.
 */
using System;

namespace DEBCommon2
{
    public class NotSubscribedException : Exception
    {
        public NotSubscribedException(String message)
            : base(message)
        {

        }
    }
}
