/*
 * Holds plain configuration records and a container of field mappings. BaseRIS keeps each
 * FieldMapping twice: once in a dictionary keyed by name and once in an ordered list. Only the
 * public list property can be picked up by XML serialization, so LoadConfig rebuilds the
 * dictionary by re-adding each loaded mapping keyed by its TargetField. Configuration is read from
 * and written to a file named after the object's runtime type name plus ".xml".
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace HL7ECSLib
{
	#region TTL.TEST
	public class DICOMConfig
	{
		public string ApplicationsEntry = string.Empty;
		public string IPAddress = string.Empty;
		public int SocketPort = 0;
		public string Method = string.Empty;
	}

	[System.Serializable]
	public class FieldMapping
	{
		public string SourceField;
		public string TargetField;
		public string FormatMethod;
		public string ValueMethod;
	}


	[System.Serializable]
	public class BaseRIS : IDICOMBaseEntry
	{
		/// <summary>
		/// Keyed by the name passed to AddFields; the list below holds the same mappings in
		/// insertion order.
		/// </summary>
		private Dictionary<string, FieldMapping > _FieldMappings = new Dictionary<string, FieldMapping >();
		private List<FieldMapping > _fieldMappings = new List<FieldMapping>();

		public string Name = string.Empty;
		public string ApplicationsEntry = string.Empty;

        public bool Clear()
        {
            _FieldMappings.Clear();
            _fieldMappings.Clear();
            return true;
        }

		/// <summary>
		/// Adds to the dictionary first. A duplicate or null name throws there, the exception is
		/// swallowed and the list is left unchanged, so both collections stay in step. Always
		/// returns true.
		/// </summary>
		public bool AddFields(string name,FieldMapping fm)
		{
			try
			{
							_FieldMappings.Add(name,fm);
							_fieldMappings.Add(fm);				
			}
			catch (System.Exception)
			{
			}
			return true;
		}

		public List<FieldMapping> FieldMappings
		{
			get { return _fieldMappings; }
			set { _fieldMappings = value; }
		}

		public List<string> GetResponseStatusLast()
		{
			return null;	//...test only.
		}

		//IDicomInterface interface
		private InterfaceType _DICOMInterfaceType = InterfaceType.None;


		public InterfaceType DICOMInterfaceType
		{
			get { return _DICOMInterfaceType; }
			set { _DICOMInterfaceType = value; }
		}

		/// <summary>
		/// Appends to the current mappings without clearing them first, so a loaded mapping whose
		/// TargetField is already a key is skipped. Returns true even when nothing was loaded.
		/// </summary>
		public bool LoadConfig()
		{
			BaseRIS s = RALNOVOBase.Xml.Serializer.DeSerializeObjectXml<BaseRIS>(this.GetType().ToString() + ".xml");
			if (s != null)
			{
				foreach (FieldMapping l in s.FieldMappings)
				AddFields(l.TargetField,l);
			}

			return true;
		}

		public bool SaveConfig()
		{
			try
			{
				RALNOVOBase.Xml.Serializer.SerializeObjectXml<BaseRIS>(this.GetType().ToString() + ".xml", this);

			}
			catch (System.Exception)
			{
				// Any failure while writing is reported as false rather than thrown.
				return false;	
			}
			return true;
		}

		//Do a test:
		public void Example()
		{
				FieldMapping f = new FieldMapping();
				f.TargetField = "KundeNummer";
				AddFields("PID.3", f);
				FieldMapping f1 = new FieldMapping();
				f1.TargetField = "UndersøgelsenNummer";
				AddFields("OBR.18", f1);
		}

		//IDicomInterface
		public List<string> GetMessageStatus()
		{
			return null;
		}

		public bool SendMessage(DICOMBase dib)
		{
			return true;
		}


		public bool DeleteMessage(DICOMBase dib)
		{
			return true;
		}

		//IPlugin interface
		public string GetPluginName()
		{
			return "SMooTH";
		}

		public string GetPluginDescription()
		{
			return "SMooTH DICOM/RIS/PACS interface";
		}
	}
	#endregion
}
