namespace DEBCommon2
{
    /// <summary>
    /// A connected customer and the names of its services, as the event server returns them.
    /// </summary>
    public class CustomerInfo
    {
        public string customerId;

        public string[] serviceNames;
    }
}
