/*
 * Holds connection, web-service and logging settings with built-in defaults, plus a list of
 * providers, in one serializable object; Save writes the current values back as XML to FileName.
 */
using System;
using System.Collections.Generic;
using NordeTra;
using ZenmeZa;

namespace NordeTra {
	[Serializable()]
	public class Config {
		public bool EnabledLog;
		/// <summary>
		/// Each new instance gets its own random GUID string, here and in WebserviceClientId.
		/// </summary>
		public string LABLinkName = Guid.NewGuid().ToString();
		public string LogPath = string.Empty;
		public string FileName = string.Empty;
		public string CloseCode = "8000";
		public string InternIPCiPAddress = "-127.0.0.1:8087;";
		public string ExternIPCiPAddress = "-labhost.example:8087;";
		public bool WebserviceEnabled = true;
		public string WebserviceURL = "http://172.17.2.34/labtest/wsgarverel.asmx";
		public string WebserviceClientId = Guid.NewGuid().ToString();
		public string WebserviceUserId = "UserId";
		public string WebservicePassword = "Password";
		public string WebserviceUploadUserId = "UserId";
		public string WebserviceUploadPassword = "Password";
		public string EventIPAddress = "-labhost.example:8181";
		/// <summary>
		/// The list is created once per instance and exposed without a setter, so callers fill it
		/// through the returned list.
		/// </summary>
		private List<LABProvider> _LABProviders = new List<LABProvider>();
		public List<LABProvider> LABProviders {
			get {
				return this._LABProviders;
			}
		}
		/// <summary>
		/// Writes only when FileName already names an existing file; an empty or new path writes
		/// nothing.
		/// </summary>
		public void Save() {
			if (System.IO.File.Exists(this.FileName)) {
				RALNOVOBase.Xml.Serializer.SerializeObjectXml<Config>(this.FileName, this);
			}
		}
	}
}
