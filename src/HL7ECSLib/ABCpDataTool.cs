/*
 * Converts line-oriented records into one XML document with a patient-info section and a results
 * section, and collects curve data as Graph objects on the side. HL7Converte picks each line's
 * record type from its first character, turns the line into XML with
 * HL7ToXmlConverter.ConvertToXml and reads fields back with getValueFromXML. parseHL7 turns a list
 * of "offset;TagName" specs into a run of <TagName>value</TagName> elements for one record. A
 * curve that spans several lines is stitched into one Graph's GraphData, and that Graph is added
 * to the caller's list as soon as its first line is seen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace HL7ECSLib
{
    public class ABCpDataTool
    {
        /// <summary>
        /// H, P and O records feed patientinfo in input order, each R record becomes one Result
        /// element, and C records only fill CurveResultsList; other first characters are ignored. A
        /// null rawData throws at the first Replace. CurveResultsList must be non-null once a curve
        /// start appears; the method adds to it and never assigns the reference.
        /// </summary>
        public static string HL7Converte(string rawData, ref List<Graph> CurveResultsList)
        {
            // Each Environment.NewLine becomes '¤' before splitting, so "H|a\r\nP|b" on Windows
            // yields "H|a" and "P|b"; a '¤' already in the data also splits a line.
            var rawList = rawData.Replace(Environment.NewLine, "¤").Split('¤');

            StringBuilder header = new StringBuilder();
            StringBuilder results = new StringBuilder();

            StringBuilder graphform = new StringBuilder();

            foreach (var _hl7line in rawList)
            {
                string hl7line = _hl7line.
                    Replace("<35039F>", "").
                    Replace("</35039F>", "");

                string tag = "";
                bool hasText = hl7line.Length > 0;
                if (hasText)
                {
                    char tag_char = hl7line[0];
                    // Only the first character is the tag, so a line starting "PID" is handled as
                    // a "P" record.
                    tag = tag_char.ToString();
                    string hL7asXml = HL7ToXmlConverter.ConvertToXml(hl7line);
                    string sequenceNumber = HL7ToXmlConverter.getValueFromXML(hL7asXml, tag + ".1");

                    switch (tag)
                    {
                        case "H":
                            // The offset is appended to the tag, so ".4.0" is looked up as
                            // "H.4.0".
                            string[] header_fhs = {
                                        ".4;SenderName",
                                        ".4.0;SubSenderName",
                                        ".11;ProcessingId",
                                        ".12;ASTMVersion",
                                        ".13;TimeStamp"
                                        };
                            string strHeader = parseHL7(tag, hL7asXml, header_fhs);
                            header.AppendLine(strHeader);

                            break;
                        case "P":
                            string[] patient_fhs = {
                                                        ".2;PatientId",
                                                        ".3;LabPatientId",
                                                        ".5.0;PatientFirstName",
                                                        ".5.1;PatientLastName",
                                                        ".7;Birthdate",
                                                        ".8;Sex",
                                                        ".9;PatientRace",
                                                        ".14;SpecialField1"
                                                   };
                            string strPatient = parseHL7(tag, hL7asXml, patient_fhs);
                            header.AppendLine(strPatient);

                            break;
                        case "O":
                            string[] order_fhs = {
                                                        ".2;SpecialField2",
                                                        ".3;Uid"
                                                   };
                            string order = parseHL7(tag, hL7asXml, order_fhs);
                            header.AppendLine(order);
                            break;
                        case "C":
                            string[] comment_fhs = { ".3.2;From", ".3.3;To" };
                            string strComment = parseHL7(tag, hL7asXml, comment_fhs);
                            // Only comments whose field 3.0 is exactly "curve" carry graph data;
                            // no C record adds anything to the returned XML.
                            bool isCurve = HL7ToXmlConverter.getValueFromXML(hL7asXml, tag + ".3.0").
                                Equals("curve");
                            if (isCurve)
                            {
                                // Sequence number "1" opens a new Graph and points graphform at
                                // its builder, so each later curve line appends its 3.4 chunk to
                                // the most recently opened Graph.
                                bool isStart = sequenceNumber.Equals("1");
                                if (isStart)
                                {
                                    var graph = new Graph();
                                    graphform = graph.GraphData = new StringBuilder();
                                    graph.AssetName = HL7ToXmlConverter.getValueFromXML(hL7asXml, tag + ".3.1");
                                    CurveResultsList.Add(graph);
                                }
                                graphform.Append(HL7ToXmlConverter.getValueFromXML(hL7asXml, tag + ".3.4"));
                            }
                            break;

                        case "R":
                            string[] result_fhs = {
                                                    ".2.3;assayname",
                                                    ".2.4;LOINC",
                                                    ".4;units",
                                                    ".3;Value",
                                                    ".5;refrange",
                                                    ".6;AbnormalFlag",
                                                    ".8;ResultStatus"
                                                  };
                            string strResult = parseHL7(tag, hL7asXml, result_fhs);
                            // Each result yields <Result> holding its fields in spec order, e.g.
                            // <Result><assayname>…</assayname><LOINC>…</LOINC>…</Result>.
                            results.AppendLine(string.Format("<{0}>{1}</{0}>", "Result", strResult));
                            break;

                        default:
                            break;
                    }
                }
            }

            StringBuilder res = new StringBuilder();
            // Field values come from getValueFromXML, which returns InnerXml, so a '<' or '>' in
            // the data arrives escaped.
            res.AppendLine("<vettest>");
            res.AppendLine("<patientinfo>");
            res.Append(header.ToString());
            res.AppendLine("</patientinfo>");

            res.AppendLine("<Results>");
            res.Append(results.ToString());
            res.AppendLine("</Results>");

            res.AppendLine("</vettest>");
            return res.ToString();
        }




        /// <summary>
        /// Each entry in fields must contain ';' or the [1] index throws; text after a second ';'
        /// is dropped. Elements are concatenated with no separator, in the order of fields.
        /// </summary>
        public static string parseHL7(string HL7Prefix, string sHL7asXml, string[] fields)
        {
            var fieldSpecs = from fh in fields select
                                          new HL7FieldSpec<string, string>(
                                              fh.Split(';')[0],
                                              fh.Split(';')[1]);

            string res = string.Empty;
            foreach (var f in fieldSpecs)
            {
                res += string.Format("<{0}>{1}</{0}>", f.TagName, HL7ToXmlConverter.getValueFromXML(sHL7asXml, HL7Prefix + f.HL7Field));
            }

            return res;
        }



    }

    /// <summary>
    /// AssetName comes from the opening curve line; GraphData keeps growing after the Graph is
    /// already in the caller's list.
    /// </summary>
    public class Graph
    {
        public string AssetName = string.Empty;
        public StringBuilder GraphData = null;

        public Point[] _pt = null;

    }

    public class BaseClass
    {
    }
}
