namespace Protocol
{
    /// <summary>
    /// What the host protocol reports to its owner.
    /// </summary>
    public enum HostNotification
    {
        PACKET_ENQ_RECEIVED,
        PACKET_STX_RECEIVED,
        PACKET_EOT_RECEIVED,
        PACKET_STX_NAK
    }

    /// <summary>
    /// Kind of packet the instrument side sends.
    /// </summary>
    public enum InstrumentPacketType
    {
        STX
    }

    /// <summary>
    /// Answer the host gives to an ENQ or a frame.
    /// </summary>
    public enum HostPacketType
    {
        ACK,
        NAK
    }
}
