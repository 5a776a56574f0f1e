/*
 * Holds one dynamic HL7 field value with a descriptive comment and an optional attribute value.
 * DICOMBase stores these keyed by field path and copies TagValue into its mappings.
 */
namespace HL7ECSLib
{
    /// <summary>
    /// A simple container that holds HL7 tags
    /// </summary>
    public class HL7Tag
    {
        public string Comment { get { return _Comment; } set { _Comment = value; } }
        public string TagValue { get { return _TagValue; } set { _TagValue = value; } }
        /// <summary>
        /// Not set by the two-argument constructor, so it stays empty unless the three-argument
        /// constructor or the setter is used.
        /// </summary>
        public string AttributeValue { get { return _attributeValue; } set { _attributeValue = value; } }

        private string _Comment = string.Empty;
        private string _TagValue=string.Empty;
        private string _attributeValue = string.Empty;


        public HL7Tag()
        {

        }
        public HL7Tag(string comment, string tagValue)
        {
            _Comment = comment;
            _TagValue = tagValue;
        }
        public HL7Tag(string comment, string tagValue,string attributeValue):this(comment,tagValue)
        {
            _attributeValue = attributeValue;
        }
    }
}
