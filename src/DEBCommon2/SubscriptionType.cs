namespace DEBCommon2
{
    /// <summary>
    /// The level a wildcard stands at, as SubscriptionHandler.RemoveEntry reads it.
    /// </summary>
    public enum SubscriptionType
    {
        CUSTOMER,
        SERVICE,
        EVENT
    }
}
