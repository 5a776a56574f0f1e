namespace ServerLibrary
{
    /// <summary>
    /// Events of one analyser connection, raised by ClientHandler.
    /// </summary>
    public enum ClientNotification
    {
        CONNECTED,
        DISCONNECTED,
        PACKET_RECEIVED,
        PACKET_ENQ_RECEIVED,
        PACKET_STX_RECEIVED,
        PACKET_EOT_RECEIVED,
        PACKET_STX_NAK,
        DATA_READY
    }

    /// <summary>
    /// Events of the listener, raised by ServerLogic; the CLIENT_ ones carry the ClientHandler.
    /// </summary>
    public enum ServerNotification
    {
        STARTED,
        STOPPED,
        LISTENING_FOR_CLIENTS,
        CLIENT_CONNECTED,
        CLIENT_DISCONNECTED,
        CLIENT_PACKET_RECEIVED,
        CLIENT_PACKET_ENQ_RECEIVED,
        CLIENT_PACKET_STX_RECEIVED,
        CLIENT_PACKET_EOT_RECEIVED,
        CLIENT_PACKET_STX_NAK,
        CLIENT_DATA_READY
    }
}
