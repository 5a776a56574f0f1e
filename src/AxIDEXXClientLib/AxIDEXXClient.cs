/*
 * Wraps a COM control, identified by a fixed class ID, as a Windows Forms AxHost so managed code
 * can set its settings, call its operations and subscribe to its events. Each property and method
 * forwards to the ocx interface that AttachInterfaces obtains from the hosted control. While that
 * reference is null, each one throws InvalidActiveXStateException. CreateSink registers an
 * AxIDEXXClientEventMulticaster on the control's event connection point. When the control fires an
 * event, the multicaster packs the arguments into one of the three event-argument classes and
 * calls the matching Raise method, which invokes the handlers subscribed through the host's public
 * events.
 */
using System;

using System.Runtime.InteropServices;						// DLL support
using System.Diagnostics;									// Process class

using System.Windows.Forms;									// Form class
using System.Drawing;										// Graphics classes

using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace AxIDEXXClientLib
{
	//------------------- Event support class -----------------------
	[ComVisible(true)]
	public class _DIDEXXClientEvents_ErrorOccuredEvent
	{
		/// <summary>
		/// Numeric error code exactly as the control reports it; nothing here interprets its
		/// values.
		/// </summary>
		public short	number;
		public string	description;

		public _DIDEXXClientEvents_ErrorOccuredEvent(short number, string description)
		{
			this.number = number;
			this.description = description;
		}
	}

	[ComVisible(true)]
	public class _DIDEXXClientEvents_MessageReceivedEvent
	{
		public string	message;

		public _DIDEXXClientEvents_MessageReceivedEvent(string message)
		{
			this.message = message;
		}
	}

	[ComVisible(true)]
	public class _DIDEXXClientEvents_FileReceivedEvent
	{
		/// <summary>
		/// Path passed through unchanged from the control's FileReceived callback.
		/// </summary>
		public string	filePath;

		public _DIDEXXClientEvents_FileReceivedEvent(string filePath)
		{
			this.filePath = filePath;
		}
	}

	//--------------- Event multicaster class --------------
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible( true )]
	public class AxIDEXXClientEventMulticaster: IDEXXClientLib._DIDEXXClientEvents  
	{
		/// <summary>
		/// Host that receives every forwarded event; it is also the sender handed to subscribers.
		/// </summary>
		private AxIDEXXClient parent;

		public AxIDEXXClientEventMulticaster(AxIDEXXClient parent)  
		{
			this.parent = parent;
		}

		/// <summary>
		/// The control calls this through the connection point that CreateSink advises. The two raw
		/// arguments are wrapped in one object, so handlers receive a sender and a single event
		/// object.
		/// </summary>
		public virtual void ErrorOccured(short number, string description)  
		{
			_DIDEXXClientEvents_ErrorOccuredEvent e = new _DIDEXXClientEvents_ErrorOccuredEvent(number, description);
			parent.RaiseOnErrorOccured(parent, e);
		}

		public virtual void MessageReceived(string message)  
		{
			_DIDEXXClientEvents_MessageReceivedEvent e = new _DIDEXXClientEvents_MessageReceivedEvent(message);
			parent.RaiseOnMessageReceived(parent, e);
		}

		public virtual void FileReceived(string filePath)  
		{
			_DIDEXXClientEvents_FileReceivedEvent e = new _DIDEXXClientEvents_FileReceivedEvent(filePath);
			parent.RaiseOnFileReceived(parent, e);
		}
	}

	//--------------- ActiveX class -----------------
	[DefaultEvent("ErrorOccured")]
	[DesignTimeVisible(true)]
	[ComVisible(true)]
	[AxHost.ClsidAttribute("{a4aae259-4094-4bfc-96bb-70d6c90053e5}")]
	public class AxIDEXXClient:  AxHost
	{
		/// <summary>
		/// Typed interface to the running control; it stays null until AttachInterfaces succeeds,
		/// and every member below checks it before forwarding.
		/// </summary>
		private IDEXXClientLib._DIDEXXClient ocx;
		/// <summary>
		/// Sink object that CreateSink registers with the control's connection point.
		/// </summary>
		private AxIDEXXClientEventMulticaster eventMulticaster;
		/// <summary>
		/// Connection handle created in CreateSink; DetachSink uses it to disconnect the sink.
		/// </summary>
		private ConnectionPointCookie cookie;

		/// <summary>
		/// Handler chains for the three public events; null means no subscriber, and the Raise
		/// methods then skip the call.
		/// </summary>
		private _DIDEXXClientEvents_ErrorOccuredEventHandler			cnerrorOccuredEventHandler = null;
		private _DIDEXXClientEvents_MessageReceivedEventHandler			cnmessageReceivedEventHandler = null;
		private _DIDEXXClientEvents_FileReceivedEventHandler			cnfileReceivedEventHandler = null;

		/// <summary>
		/// The CLSID passed to the base constructor matches the ClsidAttribute above, and AxHost
		/// uses it to create the control. The about-box delegate routes AxHost's about-box request
		/// to AboutBox, which forwards it to the control.
		/// </summary>
		public AxIDEXXClient()
			: base("a4aae259-4094-4bfc-96bb-70d6c90053e5")
		{
			// delegates
			SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));
		}

		/// <summary>
		/// Hidden from designer serialization, so the designer does not read or persist this value;
		/// reading it without a live control throws. The DispId ties it to the control's dispatch
		/// member.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(3)]
		public virtual String GroupAddress
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("GroupAddress", AxHost.ActiveXInvokeKind.PropertyGet);
				return (string) ocx.GroupAddress;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("GroupAddress", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.GroupAddress = value;
			}
		}

		/// <summary>
		/// Same guard-and-forward pattern as GroupAddress; no range check is applied, so any int
		/// reaches the control unchanged.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(4)]
		public virtual int GroupPort
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("GroupPort", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.GroupPort;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("GroupPort", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.GroupPort = (int) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(5)]
		public virtual int ServerPort
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ServerPort", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.ServerPort;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ServerPort", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.ServerPort = (int) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(6)]
		public virtual int HailingInterval
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HailingInterval", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.HailingInterval;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HailingInterval", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.HailingInterval = (int) value;
			}
		}

		/// <summary>
		/// The getter reads from the control on every call and the wrapper keeps no copy, so the
		/// value reflects the control's own state at that moment.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(7)]
		public virtual bool Started
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Started", AxHost.ActiveXInvokeKind.PropertyGet);
				return (bool) ocx.Started;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Started", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Started = (bool) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(8)]
		public virtual bool Hailing
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Hailing", AxHost.ActiveXInvokeKind.PropertyGet);
				return (bool) ocx.Hailing;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Hailing", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Hailing = (bool) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(13)]
		public virtual bool UsingHailingServer
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("UsingHailingServer", AxHost.ActiveXInvokeKind.PropertyGet);
				return (bool) ocx.UsingHailingServer;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("UsingHailingServer", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.UsingHailingServer = (bool) value;
			}
		}

		/// <summary>
		/// Forwarded without validation; zero or negative values go to the control as they are.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(15)]
		public virtual int AckTimeout
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("AckTimeout", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.AckTimeout;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("AckTimeout", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.AckTimeout = (int) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(16)]
		public virtual int HealthCheckInterval
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HealthCheckInterval", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.HealthCheckInterval;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HealthCheckInterval", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.HealthCheckInterval = (int) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(17)]
		public virtual int VendorId
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("VendorId", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.VendorId;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("VendorId", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.VendorId = (int) value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(18)]
		public virtual int FilePort
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FilePort", AxHost.ActiveXInvokeKind.PropertyGet);
				return (int) ocx.FilePort;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FilePort", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.FilePort = (int) value;
			}
		}

		/// <summary>
		/// The string goes to the control unchanged; no path checks are made here.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(19)]
		public virtual String FileDirectory
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FileDirectory", AxHost.ActiveXInvokeKind.PropertyGet);
				return (string) ocx.FileDirectory;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FileDirectory", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.FileDirectory = value;
			}
		}

		/// <summary>
		/// Also reached through the delegate registered in the constructor, so AxHost's about-box
		/// request ends here.
		/// </summary>
		public virtual void AboutBox()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.AboutBox();
		}

		/// <summary>
		/// Returns the control's short status code unchanged; the wrapper neither inspects it nor
		/// throws on it.
		/// </summary>
		public virtual short Start(String clientId, String connectionName)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Start", AxHost.ActiveXInvokeKind.MethodInvoke);
			short result = (short) ocx.Start(clientId, connectionName);
			return result;
		}

		/// <summary>
		/// Returns the control's own message text, as the control supplies it.
		/// </summary>
		public virtual String GetLastErrorMessage()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetLastErrorMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
			String result = (string) ocx.GetLastErrorMessage();
			return result;
		}

		public virtual String Register()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Register", AxHost.ActiveXInvokeKind.MethodInvoke);
			String result = (string) ocx.Register();
			return result;
		}

		public virtual short Unregister(String clientId)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Unregister", AxHost.ActiveXInvokeKind.MethodInvoke);
			short result = (short) ocx.Unregister(clientId);
			return result;
		}

		public virtual short SendData(String xml)
		{
            if (ocx == null) throw new AxHost.InvalidActiveXStateException("SendData", AxHost.ActiveXInvokeKind.MethodInvoke);
            short result = (short)ocx.SendData(xml);
			return result;
		}

		/// <summary>
		/// The result is an untyped object, exactly as the control supplies it; callers must cast
		/// it themselves.
		/// </summary>
		public virtual Object GetApplications()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetApplications", AxHost.ActiveXInvokeKind.MethodInvoke);
			Object result = (object) ocx.GetApplications();
			return result;
		}

		public virtual short Stop()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Stop", AxHost.ActiveXInvokeKind.MethodInvoke);
			short result = (short) ocx.Stop();
			return result;
		}

		/// <summary>
		/// Synchronized add and remove lock on this instance, so subscriptions from different
		/// threads cannot interleave on the handler field.
		/// </summary>
		public event _DIDEXXClientEvents_ErrorOccuredEventHandler ErrorOccured
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				cnerrorOccuredEventHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				cnerrorOccuredEventHandler -= value;
			}
		}

		public event _DIDEXXClientEvents_MessageReceivedEventHandler MessageReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				cnmessageReceivedEventHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				cnmessageReceivedEventHandler -= value;
			}
		}

		public event _DIDEXXClientEvents_FileReceivedEventHandler FileReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				cnfileReceivedEventHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				cnfileReceivedEventHandler -= value;
			}
		}

		/// <summary>
		/// AxHost calls this once the control exists. It wraps this host in a multicaster and
		/// advises it on the control's event interface. Any exception is discarded, and events then
		/// stay unconnected.
		/// </summary>
		protected override void CreateSink()  
		{
			try 
			{
				eventMulticaster = new AxIDEXXClientEventMulticaster(this);
				cookie = new ConnectionPointCookie(ocx, eventMulticaster, typeof(IDEXXClientLib._DIDEXXClientEvents));
			} 
			catch(Exception) 
			{
			}
		}

		protected override void DetachSink()  
		{
			try 
			{
				// If CreateSink never produced a cookie, the exception from this call is caught
				// and teardown continues.
				cookie.Disconnect();
			} 
			catch(Exception) 
			{
			}
		}

        /// <summary>
        /// AxHost runs this before CreateSink. If GetOcx or the cast fails, ocx stays null, every
        /// member throws InvalidActiveXStateException, and CreateSink's advise fails as well.
        /// </summary>
        protected override void AttachInterfaces()  
		{
			try
			{
				ocx = (IDEXXClientLib._DIDEXXClient) GetOcx();
			} 
			catch(Exception) 
			{
			}
		}

        /// <summary>
        /// Entry point for the multicaster; the sender is the host, so handlers never see the raw
        /// COM object.
        /// </summary>
        internal void RaiseOnErrorOccured(object sender, _DIDEXXClientEvents_ErrorOccuredEvent e)  
		{
			if (cnerrorOccuredEventHandler!=null)  cnerrorOccuredEventHandler(sender, e);
		}

		internal void RaiseOnMessageReceived(object sender, _DIDEXXClientEvents_MessageReceivedEvent e)  
		{
			if (cnmessageReceivedEventHandler!=null)  cnmessageReceivedEventHandler(sender, e);
		}

		internal void RaiseOnFileReceived(object sender, _DIDEXXClientEvents_FileReceivedEvent e)  
		{
			if (cnfileReceivedEventHandler!=null)  cnfileReceivedEventHandler(sender, e);
		}
	}
}
