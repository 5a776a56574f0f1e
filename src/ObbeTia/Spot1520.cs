/*
 * Maps one fixed-width record of 118 positions onto string properties and renders it as a small
 * XML document. Each property carries a StringLayout attribute whose last two arguments give a
 * start and an end position. The line constructor calls Parse, inherited from StringLayoutUtility,
 * to fill the properties, after which IsValid and ToXml read the stored strings. The record holds
 * a header (date, time, id, name), three repeated measurement groups and a trailing error field.
 * ToXml never checks IsValid itself, so a caller that wants only complete records checks it first.
 */
using System;

using System.Security;
using System.Text;
using RALNOVO.ParserUtils;

namespace ObbeTia
{
    [RecordLength(118, 118)]
    public class Spot1520 : StringLayoutUtility
    {
        //====================================================================================
        private string _id = default(string);
        /// <summary>
        /// Backing fields for the properties below; each starts as null, and nothing in this class
        /// assigns them except the setters.
        /// </summary>
        private string _date = default(string);
        private string _time = default(string);
        private string _name = default(string);
        //--------------------------------------  1
        private string _errorMark1 = default(string);
        /// <summary>
        /// Groups 1 to 3 repeat the same five fields, and only the numeric suffix differs between
        /// them.
        /// </summary>
        private string _assyst1 = default(string);
        private string _correctionTemp1 = default(string);
        private string _value1 = default(string);
        private string _units1 = default(string);
        //--------------------------------------  2
        private string _errorMark2 = default(string);
        private string _assyst2 = default(string);
        private string _correctionTemp2 = default(string);
        private string _value2 = default(string);
        private string _units2 = default(string);
        //--------------------------------------  3
        private string _errorMark3 = default(string);
        private string _assyst3 = default(string);
        private string _correctionTemp3 = default(string);
        private string _value3 = default(string);
        private string _units3 = default(string);
        /// <summary>
        /// _error belongs to no group; it maps to the final span of the record.
        /// </summary>
        private string _error = default(string);

        //====================================================================================
        public Spot1520()
            : base()
        {
            // Set in the parameterless constructor so that the line constructor, which chains here
            // through this(), has the trim mode in place before Parse runs.
            this.TrimInput = TrimInputMode.Trim;
        }
        //--------------------------------------
        public Spot1520(string line)
            : this()

        {
            // The new instance holds whatever Parse assigns, and IsValid tells afterwards whether
            // the id and name came out non-empty.
            this.Parse(line);
        }
        #region "Лицо измерения"


        /// <summary>
        /// Positions 1 to 8. The fields leave gaps between them: position 9 lies between Date and
        /// Time (10 to 14), and 15 to 19 between Time and Id (20 to 29), so those characters map to
        /// no property.
        /// </summary>
        [StringLayout(1, 1, 8)]
        public string Date
        {
            get { return _date; }
            set { _date = value; }
        }

        //--------------------------------------
        [StringLayout(1, 10, 14)]
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        //--------------------------------------
        [StringLayout(1, 20, 29)]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        //--------------------------------------
        [StringLayout(1, 31, 41)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion
        //--------------------------------------
        #region "Измерения"

        [StringLayout(1, 43, 47)]
        public string Assyst1
        {
            // Each measurement group spans 21 positions, in the order assay, error mark, value,
            // correction temperature, units: group 1 starts at 43, group 2 at 43 + 21 = 64, group
            // 3 at 64 + 21 = 85. Position 56 between the correction temperature and the units is
            // skipped, and so is 63 before the next group.
            get { return _assyst1; }
            set { _assyst1 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 48, 49)]
        public string ErrorMark1
        {
            get { return _errorMark1; }
            set { _errorMark1 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 50, 54)]
        public string Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 55, 55)]
        public string CorrectionTemp1
        {
            // A single-position field, 55 to 55.
            get { return _correctionTemp1; }
            set { _correctionTemp1 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 57, 62)]
        public string Units1
        {
            get { return _units1; }
            set { _units1 = value; }
        }

        //--------------------------------------
        [StringLayout(1, 64, 68)]
        public string Assyst2
        {
            get { return _assyst2; }
            set { _assyst2 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 69, 70)]
        public string ErrorMark2
        {
            get { return _errorMark2; }
            set { _errorMark2 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 71, 75)]
        public string Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 76, 76)]
        public string CorrectionTemp2
        {
            get { return _correctionTemp2; }
            set { _correctionTemp2 = value; }
        }

        //--------------------------------------
        [StringLayout(1, 78, 83)]
        public string Units2
        {
            get { return _units2; }
            set { _units2 = value; }
        }

        //--------------------------------------
        [StringLayout(1, 85, 89)]
        public string Assyst3
        {
            get { return _assyst3; }
            set { _assyst3 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 90, 91)]
        public string ErrorMark3
        {
            get { return _errorMark3; }
            set { _errorMark3 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 92, 96)]
        public string Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 97, 97)]
        public string CorrectionTemp3
        {
            get { return _correctionTemp3; }
            set { _correctionTemp3 = value; }
        }

        //--------------------------------------
        [StringLayout(1, 99, 104)]
        public string Units3
        {
            get { return _units3; }
            set { _units3 = value; }
        }
        //--------------------------------------
        [StringLayout(1, 106, 118)]
        public string Error
        {
            // Positions 106 to 118, 13 characters; the end equals the 118 given in RecordLength on
            // the class.
            get { return _error; }
            set { _error = value; }
        }
        #endregion

        public override bool IsValid()
        {
            // Only Id and Name are required; a record whose date, time or measurement groups are
            // empty still counts as valid.
            return (!string.IsNullOrEmpty(_id) && !string.IsNullOrEmpty(_name));
        }

        /// <summary>
        /// Builds one sample document per record. Element values are the parsed strings, XML-escaped.
        /// Simple elements are appended without line breaks, so each group's children share
        /// one line.
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<xml>");
            sb.AppendLine("<sample>");
            // This outer date is today's date from the local clock at call time, not from the
            // record; the record's own Date goes into the head element below. With no format
            // provider, both DateTime values are written in the current culture's default format,
            // so the text differs between machines.
            sb.AppendFormat("<{0}>{1}</{0}>", "date", DateTime.Now.Date);
            // DateTime.Now is already local time, so ToLocalTime leaves the value unchanged.
            sb.AppendFormat("<{0}>{1}</{0}>", "reportTime", DateTime.Now.ToLocalTime());

            sb.AppendLine("<head>");
            // A fixed label, not taken from the record.
            sb.AppendFormat("<{0}>{1}</{0}>", "resultstype", "SpotchemEL");
            // Parsed strings are escaped because characters such as < or & would otherwise break
            // the markup; the literal labels and the DateTime values above are written unescaped.
            sb.AppendFormat("<{0}>{1}</{0}>", "requisitionid", SecurityElement.Escape(this.Id));
            sb.AppendFormat("<{0}>{1}</{0}>", "date", SecurityElement.Escape(this.Date));


            // The three line blocks differ only in which group they read; Name, Time, ErrorMark,
            // CorrectionTemp and Error are not written anywhere in the output.
            sb.AppendLine("<line>");
            sb.AppendFormat("<{0}>{1}</{0}>", "assayname", SecurityElement.Escape(this.Assyst1));
            sb.AppendFormat("<{0}>{1}</{0}>", "value", SecurityElement.Escape(this.Value1));
            sb.AppendFormat("<{0}>{1}</{0}>", "units", SecurityElement.Escape(this.Units1));
            sb.AppendLine("</line>");

            sb.AppendLine("<line>");
            sb.AppendFormat("<{0}>{1}</{0}>", "assayname", SecurityElement.Escape(this.Assyst2));
            sb.AppendFormat("<{0}>{1}</{0}>", "value", SecurityElement.Escape(this.Value2));
            sb.AppendFormat("<{0}>{1}</{0}>", "units", SecurityElement.Escape(this.Units2));
            sb.AppendLine("</line>");

            sb.AppendLine("<line>");
            sb.AppendFormat("<{0}>{1}</{0}>", "assayname", SecurityElement.Escape(this.Assyst3));
            sb.AppendFormat("<{0}>{1}</{0}>", "value", SecurityElement.Escape(this.Value3));
            sb.AppendFormat("<{0}>{1}</{0}>", "units", SecurityElement.Escape(this.Units3));
            sb.AppendLine("</line>");

            // Closing tags come in the reverse order of the openers, so each line sits inside
            // head, head inside sample, and sample inside the xml root.
            sb.AppendLine("</head>");
            sb.AppendLine("</sample>");
            sb.AppendLine("</xml>");

            // Each call builds a new string, and the two clock values change between calls even
            // for the same record.
            return sb.ToString();
        }
    }
}
