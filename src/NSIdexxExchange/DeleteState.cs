namespace NSIdexxExchange
{
    /// <summary>
    /// Whether a sent work request is still live or has been deleted by this PIMS.
    /// </summary>
    public enum DeleteState
    {
        Active,
        SoftDelete
    }
}
