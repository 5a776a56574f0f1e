/*
 * Holds the four strings that Subscribe sends to the server; the connector creates it on first
 * access, and nothing checks the values.
 */
namespace DEBClientLib2
{
    public class Credential
    {
        public string CustomerId
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string ServiceName
        {
            get;
            set;
        }
    }
}
