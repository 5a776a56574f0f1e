using System.Collections.Generic;

namespace HL7ECSLib
{
    /// <summary>
    /// Kind of DICOM/RIS interface an entry serves; BaseRIS starts with None.
    /// </summary>
    public enum InterfaceType
    {
        None
    }

    /// <summary>
    /// A DICOM/RIS/PACS interface entry: its config file, its messages and its plug-in name.
    /// </summary>
    public interface IDICOMBaseEntry
    {
        InterfaceType DICOMInterfaceType { get; set; }
        bool LoadConfig();
        bool SaveConfig();
        List<string> GetMessageStatus();
        bool SendMessage(DICOMBase dib);
        bool DeleteMessage(DICOMBase dib);
        string GetPluginName();
        string GetPluginDescription();
    }

    /// <summary>
    /// One field spec of ABCpDataTool.parseHL7: the HL7 field suffix and the XML tag it is written as.
    /// </summary>
    public class HL7FieldSpec<T1, T2>
    {
        public T1 HL7Field;
        public T2 TagName;

        public HL7FieldSpec(T1 hl7Field, T2 tagName)
        {
            HL7Field = hl7Field;
            TagName = tagName;
        }
    }
}
