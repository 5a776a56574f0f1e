/*
 * Connects managed delegates to a COM object's outgoing event interface through the
 * connection-point protocol. The event provider is built around an IConnectionPointContainer and
 * looks up the connection point lazily on the first subscription. For each added handler it
 * creates a separate sink helper, advises it and keeps it, with its cookie, in a list. Removing a
 * handler finds the first helper holding an equal delegate, unadvises it and drops it. When the
 * last helper goes, or on Dispose, the connection point is released and the state resets, so a
 * later subscription starts over.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDEXXClientLib 
{
	/// <summary>
	/// Event surface the provider implements; each delegate receives the raw COM arguments, with no
	/// sender.
	/// </summary>
	public interface _DIDEXXClientEvents_Event {
		event _DIDEXXClientEvents_ErrorOccuredEventHandler ErrorOccured;
		event _DIDEXXClientEvents_MessageReceivedEventHandler MessageReceived;
		event _DIDEXXClientEvents_FileReceivedEventHandler FileReceived;
	}

	public delegate void _DIDEXXClientEvents_ErrorOccuredEventHandler ([In,Out] short number, [In,Out] string description);
	public delegate void _DIDEXXClientEvents_MessageReceivedEventHandler ([In,Out] string message);
	public delegate void _DIDEXXClientEvents_FileReceivedEventHandler ([In,Out] string filePath);
	
	/// <summary>
	/// The object passed to Advise, so COM calls these methods directly; hidden from type library
	/// browsing.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _DIDEXXClientEvents_SinkHelper : _DIDEXXClientEvents {
		/// <summary>
		/// Cookie returned by Advise for this helper; Unadvise needs it to disconnect exactly this
		/// helper later.
		/// </summary>
		public int					m_dwCookie;
		public _DIDEXXClientEvents_ErrorOccuredEventHandler			m_ErrorOccuredDelegate;
		public _DIDEXXClientEvents_MessageReceivedEventHandler			m_MessageReceivedDelegate;
		public _DIDEXXClientEvents_FileReceivedEventHandler			m_FileReceivedDelegate;

		//
		//	_DIDEXXClientEvents Method(s)

		public void ErrorOccured(short number, string description) {
			// Each helper holds one delegate of one kind, so only the matching method does any
			// work; calls to the other two do nothing.
			if(m_ErrorOccuredDelegate != null) {
				m_ErrorOccuredDelegate(number, description);
				return;
			}
		}

		public void MessageReceived(string message) {
			if(m_MessageReceivedDelegate != null) {
				m_MessageReceivedDelegate(message);
				return;
			}
		}

		public void FileReceived(string filePath) {
			if(m_FileReceivedDelegate != null) {
				m_FileReceivedDelegate(filePath);
				return;
			}
		}

		//	End _DIDEXXClientEvents Methods(s)
		//

		//	Construction
		//
		internal _DIDEXXClientEvents_SinkHelper() {
			m_dwCookie = 0;
			m_ErrorOccuredDelegate = null;
			m_MessageReceivedDelegate = null;
			m_FileReceivedDelegate = null;
		}
	}

	/// <summary>
	/// All state is guarded by lock(this). m_ConnectionPoint and m_aEventSinkHelpers are both null
	/// before the first add and again after the last remove or Dispose.
	/// </summary>
	internal sealed class _DIDEXXClientEvents_EventProvider : _DIDEXXClientEvents_Event, IDisposable {
		private IConnectionPoint	m_ConnectionPoint;
		private IConnectionPointContainer			m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Looks up the connection point for the event interface identified by the GUID built
		/// below, and starts an empty helper list.
		/// </summary>
		void Init() {
			IConnectionPoint icp = null;
            byte[] guidbytes = new byte[16];
            guidbytes[0] = 40; guidbytes[1] = 174; guidbytes[2] = 168; guidbytes[3] = 253; guidbytes[4] = 157; guidbytes[5] = 204; guidbytes[6] = 236; guidbytes[7] = 67; guidbytes[8] = 152; guidbytes[9] = 124; guidbytes[10] = 27; guidbytes[11] = 197; guidbytes[12] = 209; guidbytes[13] = 215; guidbytes[14] = 114; guidbytes[15] = 178; 
			Guid teg_GUID = new Guid(guidbytes);
			// If the container does not expose this interface, the call throws and the add fails
			// before any helper is created.
			m_ConnectionPointContainer.FindConnectionPoint(ref teg_GUID, out icp);
			m_ConnectionPoint = (IConnectionPoint) icp;
			m_aEventSinkHelpers = new ArrayList();
		}

		public event _DIDEXXClientEvents_ErrorOccuredEventHandler ErrorOccured {
			add {
				lock(this) {
					if(m_ConnectionPoint == null)
						Init();

					// A new helper per subscription: adding the same delegate twice advises two
					// sinks, and each event then calls it twice.
					_DIDEXXClientEvents_SinkHelper helper = new _DIDEXXClientEvents_SinkHelper();
					// Advise runs before the delegate and list entry are stored; if it throws,
					// nothing is recorded.
					m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
					helper.m_ErrorOccuredDelegate = (_DIDEXXClientEvents_ErrorOccuredEventHandler) value;
					m_aEventSinkHelpers.Add(helper);
				}
			}
			remove {
				lock(this) {
					// Null only before any add or after the connection was released; removing then
					// does nothing.
					if(m_aEventSinkHelpers == null)
						return;

					_DIDEXXClientEvents_SinkHelper	helper;
					int	i;
					int	n = m_aEventSinkHelpers.Count;

					// Stops at the first equal delegate, so one remove undoes one add; a handler
					// added twice needs two removes.
					for (i = 0; i < n; i++ ) {
						helper = (_DIDEXXClientEvents_SinkHelper)m_aEventSinkHelpers[i];

						if(helper.m_ErrorOccuredDelegate != null && helper.m_ErrorOccuredDelegate.Equals(value)) {
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);

							// n is the count before RemoveAt, so 1 means the list is now empty.
							// The connection point is released and both fields are nulled, so the
							// next add runs Init again.
							if(n == 1) {
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same per-subscription helper scheme as ErrorOccured, keyed on m_MessageReceivedDelegate.
		/// </summary>
		public event _DIDEXXClientEvents_MessageReceivedEventHandler MessageReceived {
			add {
				lock(this) {
					if(m_ConnectionPoint == null)
						Init();

					_DIDEXXClientEvents_SinkHelper helper = new _DIDEXXClientEvents_SinkHelper();
					m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
					helper.m_MessageReceivedDelegate = (_DIDEXXClientEvents_MessageReceivedEventHandler) value;
					m_aEventSinkHelpers.Add(helper);

				}
			}
			remove {
				lock(this) {
					if(m_aEventSinkHelpers == null)
						return;

					_DIDEXXClientEvents_SinkHelper	helper;
					int	i;
					int	n = m_aEventSinkHelpers.Count;

					for (i = 0; i < n; i++ ) {
						helper = (_DIDEXXClientEvents_SinkHelper)m_aEventSinkHelpers[i];

						if(helper.m_MessageReceivedDelegate != null && helper.m_MessageReceivedDelegate.Equals(value)) {
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);

							if(n == 1) {
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Same scheme again, keyed on m_FileReceivedDelegate; helpers of all three kinds share one
		/// list and one connection point.
		/// </summary>
		public event _DIDEXXClientEvents_FileReceivedEventHandler FileReceived {
			add {
				lock(this) {
					if(m_ConnectionPoint == null)
						Init();

					_DIDEXXClientEvents_SinkHelper helper = new _DIDEXXClientEvents_SinkHelper();
					m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
					helper.m_FileReceivedDelegate = (_DIDEXXClientEvents_FileReceivedEventHandler) value;
					m_aEventSinkHelpers.Add(helper);

				}
			}
			remove {
				lock(this) {
					if(m_aEventSinkHelpers == null)
						return;

					_DIDEXXClientEvents_SinkHelper	helper;
					int	i;
					int	n = m_aEventSinkHelpers.Count;

					for (i = 0; i < n; i++ ) {
						helper = (_DIDEXXClientEvents_SinkHelper)m_aEventSinkHelpers[i];

						if(helper.m_FileReceivedDelegate != null && helper.m_FileReceivedDelegate.Equals(value)) {
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(helper.m_dwCookie);

							if(n == 1) {
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							break;
						}
					}
				}
			}
		}

		//	End event set/remove Methods
		//

		public _DIDEXXClientEvents_EventProvider(Object container) {
			// The cast throws InvalidCastException if the object is not a connection-point
			// container; no COM call is made until the first subscription.
			m_ConnectionPointContainer = (IConnectionPointContainer) container;
		}

		/// <summary>
		/// If Dispose was never called, this releases the sinks; any exception is discarded.
		/// </summary>
		~_DIDEXXClientEvents_EventProvider() {
			try {
				Dispose();
			} catch(Exception) {
			}
		}

		/// <summary>
		/// Unadvises every remaining helper before releasing the connection point. A second call
		/// finds m_ConnectionPoint null and only suppresses finalization.
		/// </summary>
		public void Dispose() {
			lock(this) {
				if(m_ConnectionPoint != null) {
					foreach(_DIDEXXClientEvents_SinkHelper helper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			GC.SuppressFinalize(this);
		}
	}
}
