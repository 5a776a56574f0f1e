using System;
using System.Collections.Generic;
using ZenmeZa;

namespace NordeTra {
	[Serializable()]
	public class LABProvider {
		public Guid ID = Guid.Empty;
		public string Alias = string.Empty;
		public string Name = string.Empty;
		public string LabEqAddress = string.Empty;
		public string BasePath = string.Empty;
		private string _logPath = string.Empty;
		/// <summary>
		/// Always returns the path ending in a backslash, so file names can be appended directly.
		/// An empty value gives "\\".
		/// </summary>
		public string LogPath {
			get {
				return this._logPath + (this._logPath.EndsWith("\\") ? "" : "\\");
			}
			set {
				this._logPath = value;
			}
		}
		public int LabPort;
		public List<OnDoTranslate> TranslateDocs = new List<OnDoTranslate>();
		public bool Visible;
		public bool EnabledLog;
		public LABProvider() {
		}
		public LABProvider(string name) {
			this.Name = name;
		}
	}
}
