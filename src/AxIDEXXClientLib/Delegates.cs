namespace AxIDEXXClientLib
{
	/// <summary>
	/// Each handler receives the sender and its own event type, so the three handlers cannot be
	/// swapped for one another.
	/// </summary>
	public delegate void _DIDEXXClientEvents_ErrorOccuredEventHandler(object sender, _DIDEXXClientEvents_ErrorOccuredEvent e);
	public delegate void _DIDEXXClientEvents_MessageReceivedEventHandler(object sender, _DIDEXXClientEvents_MessageReceivedEvent e);
	public delegate void _DIDEXXClientEvents_FileReceivedEventHandler(object sender, _DIDEXXClientEvents_FileReceivedEvent e);
}
