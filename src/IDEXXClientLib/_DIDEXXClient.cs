using System;
using System.Runtime.InteropServices;

namespace IDEXXClientLib
{
	// Interop declarations of the vendor control's type library (the ActiveX control itself is installed with
	// the vendor's client; AxIDEXXClientLib.AxIDEXXClient hosts it by its CLSID a4aae259-4094-4bfc-96bb-70d6c90053e5).
	// The type library's IID of _DIDEXXClient is not given in this code; a dispinterface is IDispatch with a known
	// set of DISPIDs, so it is declared under IID_IDispatch, which the control answers with its primary dispatch
	// interface. Properties use the DISPIDs the wrapper gives; methods carry none and are bound by name
	// (IDispatch::GetIDsOfNames).
	[ComImport]
	[Guid("00020400-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
	public interface _DIDEXXClient
	{
		[DispId(3)] string GroupAddress { get; set; }
		[DispId(4)] int GroupPort { get; set; }
		[DispId(5)] int ServerPort { get; set; }
		[DispId(6)] int HailingInterval { get; set; }
		[DispId(7)] bool Started { get; set; }
		[DispId(8)] bool Hailing { get; set; }
		[DispId(13)] bool UsingHailingServer { get; set; }
		[DispId(15)] int AckTimeout { get; set; }
		[DispId(16)] int HealthCheckInterval { get; set; }
		[DispId(17)] int VendorId { get; set; }
		[DispId(18)] int FilePort { get; set; }
		[DispId(19)] string FileDirectory { get; set; }

		void AboutBox();
		short Start(string clientId, string connectionName);
		string GetLastErrorMessage();
		string Register();
		short Unregister(string clientId);
		short SendData(string xml);
		object GetApplications();
		short Stop();
	}

	// The control's event source; the IID is the one the event provider builds (its connection point).
	// DISPIDs follow the order of the events in the type library.
	[ComImport]
	[Guid("fda8ae28-cc9d-43ec-987c-1bc5d1d772b2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _DIDEXXClientEvents
	{
		[DispId(1)] void ErrorOccured(short number, string description);
		[DispId(2)] void MessageReceived(string message);
		[DispId(3)] void FileReceived(string filePath);
	}
}
