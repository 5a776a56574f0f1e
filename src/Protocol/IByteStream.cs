namespace Protocol
{
    /// <summary>
    /// Source of single bytes for the protocol classes (a socket or a dump file).
    /// </summary>
    public interface IByteStream
    {
        byte NextByte();
    }
}
