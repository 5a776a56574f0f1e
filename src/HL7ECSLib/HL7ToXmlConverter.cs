/*
 * Turns pipe-delimited HL7 text into an XML tree and back. ConvertToXml builds one element per
 * segment, with nested elements for fields, components, sub-components and repetitions. Each
 * element is named by its position path, such as "PID.3.0", and its cDel attribute records the
 * delimiter that preceded it. The helper methods re-parse that XML and walk it recursively,
 * joining each cDel with element text to rebuild the HL7 string, list tag names, emit name=value
 * pairs or apply value replacements by tag name. ConvertToXml keeps its result in a shared static
 * document that every call replaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;

namespace HL7ECSLib
{
	/// <summary>
	/// Converts HL7 messages to Xml.
	/// </summary>
	/// <example>
	/// <para>
	/// string hl7DataXml = HL7ToXmlConverter.ConvertToXml(hl7DataString);
	/// </para>
	/// </example>
	public static class HL7ToXmlConverter
	{
		/// <summary>
		/// Rebuilt by each ConvertToXml call; the returned string is its OuterXml.
		/// </summary>
		private static XmlDocument _xmlDoc;

		public static string ConvertToXml(string sHL7)
		{
			_xmlDoc = CreateXmlDoc();
			// Segments are separated by carriage returns only.
			string[] segments = sHL7.Split('\r');
			for (int i = 0; i < segments.Length; ++i)
			{
				// Removes every character outside printable ASCII (space through tilde), including
				// line feeds and tabs. A "\r\n"-separated message therefore still splits cleanly,
				// and a blank segment becomes empty.
				segments[i] = Regex.Replace(segments[i], @"[^ -~]", "");
			}
			for (int i = 0; i < segments.Length; ++i)
			{
				// Empty segments, such as the one after a trailing carriage return, produce no
				// element.
				if (segments[i] != string.Empty)
				{
					string segment = segments[i];
					string[] messageFields = GetMessageFields(segment);
					// The segment element takes its name from the first field, e.g. "PID", and
					// every child name is prefixed with it.
					XmlElement messageField = _xmlDoc.CreateElement(messageFields[0]);
					messageField.SetAttribute("cDel", "");
					_xmlDoc.DocumentElement.AppendChild(messageField);
					string delimiter = string.Empty;
					for (int j = 0; j < messageFields.Length; ++j)
					{
						// Fields are numbered from 0, and field 0 holds the segment name. For
						// "PID|1||123^^^X" the elements are PID.0="PID", PID.1="1", PID.2="" and
						// PID.3 with four components.
						XmlElement field = _xmlDoc.CreateElement(messageFields[0] + "." + j);
						// The first field carries an empty delimiter and every later one "|",
						// which lets ndownVals rebuild the original text.
						field.SetAttribute("cDel", delimiter);
						delimiter = "|";
						// The MSH encoding-characters field is stored verbatim so that its
						// delimiter characters are not split.
						if (messageFields[j] != "^~\\&")
						{
							string[] components = GetComponents(messageFields[j]);
							// A field is split further only if it contains '^'. A field such as
							// "a~b" or "a&b" with no '^' is stored as plain text.
							if (components.Length > 1)
							{
								string componentDelimiter = string.Empty;
								for (int componentIndex = 0; componentIndex < components.Length; ++componentIndex)
								{
									XmlElement component = _xmlDoc.CreateElement(messageFields[0] + "." + j + "." + componentIndex);
									component.SetAttribute("cDel", componentDelimiter);
									componentDelimiter = "^";
                                    // Each component is checked for sub-components; a component
                                    // with more than one becomes a container of PID.j.c.s
                                    // children.
                                    string[] subComponents = GetSubComponents(components[componentIndex]);
                                    
									if (subComponents.Length > 1)
									{
										string subDelimiter = string.Empty;
										for (int subComponentIndex = 0; subComponentIndex < subComponents.Length; ++subComponentIndex)
										{
											string[] rep = GetRepetitions(subComponents[subComponentIndex]);
											// The first repetition carries the sub-component
											// delimiter and the later ones "~".
											if (rep.Length > 1)
											{
												// Create a child for each repetition 
												for (int r = 0; r < rep.Length; ++r)
												{
													// Repetitions inside a sub-component get a fifth
													// path part. For a component 0 of "x&y~z" in field 3
													// this gives PID.3.0.0="x", PID.3.0.1.0="y" and
													// PID.3.0.1.1="z".
													XmlElement repetition = _xmlDoc.CreateElement(messageFields[0] + "." + j + "." + componentIndex + "." + subComponentIndex + "." + r);
													repetition.InnerText = rep[r];
													repetition.SetAttribute("cDel", r == 0 ? subDelimiter : "~");
													component.AppendChild(repetition);
												}
												// Set after the repetitions so that the next
												// sub-component is prefixed with "&".
												subDelimiter = "&";
											}
											else
											{
												XmlElement subComponent = _xmlDoc.CreateElement(messageFields[0] + "." + j + "." + componentIndex + "." + subComponentIndex);
												subComponent.InnerText = subComponents[subComponentIndex];
												subComponent.SetAttribute("cDel", subDelimiter);
												subDelimiter = "&";
                                                component.AppendChild(subComponent);
											}
										}
										field.AppendChild(component);
									}
									else
									{
										// A component without sub-components may still hold
										// repetitions. These become PID.j.c.r children with "~"
										// before all but the first.
										string[] reps = GetRepetitions(components[componentIndex]);
										if (reps.Length > 1)
										{
											// Create a child for each repetition 
											XmlElement component2 = null;
											for (int r = 0; r < reps.Length; ++r)
											{
                                                component2 = _xmlDoc.CreateElement(messageFields[0] + "." + j + "." + componentIndex + "." + r);
												component2.InnerText = reps[r];
												component2.SetAttribute("cDel", r == 0 ? "" : "~");
												component.AppendChild(component2);
											}
											field.AppendChild(component);
											// Appending a node that is already the last child
											// keeps it in the same place, so repeated calls inside
											// the component loop leave a single copy of the field.
											messageField.AppendChild(field);
										}
										else
										{
											component.InnerText = components[componentIndex];
											field.AppendChild(component);
											messageField.AppendChild(field);
										}
									}
								}
								messageField.AppendChild(field);
							}
							else
							{
								field.InnerText = messageFields[j];
								messageField.AppendChild(field);
							}
						}
						else
						{
							field.InnerText = messageFields[j];
							messageField.AppendChild(field);
						}
					}
				}
			}
			return _xmlDoc.OuterXml;
		}

		private static string[] GetMessageFields(string s)
		{
			return s.Split('|');
		}

		private static string[] GetComponents(string s)
		{
			return s.Split('^');
		}

		private static string[] GetSubComponents(string s)
		{
			return s.Split('&');
		}
		private static string[] GetRepetitions(string s)
		{
			return s.Split('~');
		}

		private static XmlDocument CreateXmlDoc()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement element = doc.CreateElement("HL7Message");
			doc.AppendChild(element);
			return doc;
		}

		/// <summary>
		/// Returns the inner XML of the last element with the given tag name anywhere in the
		/// document, or an empty string if there is none.
		/// </summary>
		public static string getValueFromXML(string xml, string TAG)
		{
			XmlDocument doc=new XmlDocument();
			doc.LoadXml(xml);
			string rv = string.Empty;
			XmlElement e=	doc.DocumentElement;
			XmlNodeList l=	e.GetElementsByTagName(TAG);
			if (l != null)
			{
				foreach (XmlNode n in l)
				{
					rv = n.InnerXml;
				}
			}
			return rv;
		}

		#region Useful functions
		/// <summary>
		/// Flattens a message into its values. Runs of the same delimiter are collapsed, then ~,
		/// &amp; and ^ become '|', and '|' runs collapse before the split. For "A|B^^C~D" the
		/// result is A, B, C, D; an empty entry can remain only at the start or end.
		/// </summary>
		public static string [] getUsedFieldsInHL7(string HL7)
		{
			while (HL7.IndexOf("~~") != -1) HL7 = HL7.Replace("~~", "~");
			HL7 = HL7.Replace("~", "|");
			while (HL7.IndexOf("&&") != -1) HL7 = HL7.Replace("&&", "&");
			HL7 = HL7.Replace("&", "|");
			while (HL7.IndexOf("^^") != -1) HL7 = HL7.Replace("^^", "^");
			HL7 = HL7.Replace("^", "|");
			while (HL7.IndexOf("||") != -1) HL7 = HL7.Replace("||", "|");
			return HL7.Split('|');
		}

		private static bool XMLDebug = false;

		/// <summary>
		/// For each element child, emits its cDel delimiter and name. A container with several
		/// children is followed by "," and its expanded children; a leaf is followed by "=" and its
		/// text. Text nodes are skipped, so recursing into a leaf adds nothing.
		/// </summary>
		private static string ndown(XmlNodeList elemList)
		{
            string s=string.Empty;
            string d=string.Empty;
			if (elemList != null)
			{                
				foreach (XmlNode n in elemList)
				{
					if (n.Name.Equals("#text") ) continue;

                    XmlAttribute a=n.Attributes["cDel"];
                    d = a.InnerText;

                    if(n.ChildNodes.Count>1)
                    {
                        s = s + d + n.Name + ",";
                        s += ndown(n.ChildNodes);
                    }
                    else
                    {
                        if (XMLDebug) Console.WriteLine("y:PARAM:{0},{1}", n.Name, n.InnerText);
                        s = s + d + n.Name +"="+n.InnerText;
                        s += ndown(n.ChildNodes);
                    }


				}
			}
			return s;
		}

		/// <summary>
		/// convert HL7 control so string array of specified content
		/// </summary>
		/// <param name="HL7"></param>
		/// <returns></returns>
		[Obsolete("Use HL7ToXmlTagVals instead")]
		public static string[] HL7ToXmlTags(string HL7)
		{
			string line=string.Empty;
			XmlDocument doc=new XmlDocument();
			// Literal "<cr>" markers are removed rather than turned into segment breaks.
			string o = ConvertToXml(HL7.Replace("<cr>", ""));
			doc.LoadXml(o);
			XmlElement e=	doc.DocumentElement;
			XmlNodeList l=	e.ChildNodes;
			if (l != null)
			{
				foreach (XmlNode n in l)
				{
					if (XMLDebug) Console.WriteLine("PARAM:{0},{1}", n.Name, n.InnerText);
					line = line + (line == string.Empty ? "" : ",") + ndown(n.ChildNodes);
				}
			}
			// Splitting on commas and every HL7 delimiter yields one entry per tag name or
			// name=value pair, with empty entries where delimiters were adjacent.
			string[] rv=line.Split(',','|','^','&','~');
			return rv;
		}

		public static bool EnableLog = false;

		/// <summary>
		/// Rebuilds HL7 text from the element tree by writing each element's cDel before its
		/// content: leaf text directly, containers by recursion. For PID.3 with components "123",
		/// "", "", "X" this yields "|123^^^X". The level argument is only passed down and logged.
		/// </summary>
		private static string ndownVals(XmlNodeList elemList, int level)
		{
			string s = string.Empty;
			string d = string.Empty;
			if (elemList != null)
			{
				foreach (XmlNode n in elemList)
				{
					if (n.Name.Equals("#text")) continue;

					XmlAttribute a = n.Attributes["cDel"];
					d = a.InnerText;

					if (XMLDebug) Console.WriteLine("PARAM:{0},{1},Child={2}, level={3}, del={4}", n.Name, n.InnerText,n.ChildNodes.Count,level,d);
					if (n.ChildNodes.Count > 1)
					{
						s += d;
						s += ndownVals(n.ChildNodes,++level);
                        --level;
					}
					else
					{
						s = s + d + n.InnerText;
						s += ndownVals(n.ChildNodes, level);
					}
				}
			}
			return s;
		}

		public static string HL7ToXmlVals(string HL7)
		{
			string line = string.Empty;
			XmlDocument doc = new XmlDocument();
			string o = ConvertToXml(HL7.Replace("<cr>", ""));
			doc.LoadXml(o);
			XmlElement e = doc.DocumentElement;
			XmlNodeList l = e.ChildNodes;
			if (l != null)
			{
				foreach (XmlNode n in l)
				{
					if (XMLDebug) Console.WriteLine("PARAM:{0},{1}", n.Name, n.InnerText);
					// The segment element's own cDel is not written, because the walk starts at
					// its children; segments are joined with "\r".
					line = line + (line == string.Empty ? "" : "\r") + ndownVals(n.ChildNodes,0);
				}
			}
			return line;
		}

		/// <summary>
		/// Each key is an element name such as "PID.3.0", and every element with that name gets the
		/// new value as its text. Keys that match nothing change nothing. Setting the text of a
		/// container replaces its children, so the value is written as given, without the former
		/// inner delimiters.
		/// </summary>
		public static string HL7ChangeVals(string HL7,Dictionary<string,string> vallist)
		{
			string line = string.Empty;
			XmlDocument doc = new XmlDocument();
			string o = ConvertToXml(HL7.Replace("<cr>", ""));
			doc.LoadXml(o);
			XmlElement e = doc.DocumentElement;
			foreach (KeyValuePair<string, string> pair in vallist)
			{
				if(EnableLog) Console.WriteLine("QQQ: {0}, {1}",pair.Key,pair.Value);
				XmlNodeList l = e.GetElementsByTagName(pair.Key);
				if (l != null)
				{
					foreach (XmlNode n in l)
					{
						n.InnerText = pair.Value;
					}
				}
			}            
			XmlNodeList m = e.ChildNodes;
			if (m != null)
			{
				foreach (XmlNode n in m)
				{
					if (XMLDebug) Console.WriteLine("PARAM:{0},{1}", n.Name, n.InnerText);
					line = line + (line == string.Empty ? "" : "\r") + ndownVals(n.ChildNodes, 0);
				}
			}
            // Logging switched on through EnableLog therefore lasts for one call only.
            EnableLog = false;
			return line;
		}

		/// <summary>
		/// Works like ndownVals, but each leaf is written as name=value and an empty leaf
		/// contributes only its delimiter. "PID|1||123" becomes "PID.0=PID|PID.1=1||PID.3=123".
		/// </summary>
		private static string ndownTagVals(XmlNodeList elemList)
		{
			string s = string.Empty;
			string d = string.Empty;
			if (elemList != null)
			{
				foreach (XmlNode n in elemList)
				{
					if (n.Name.Equals("#text")) continue;

					XmlAttribute a = n.Attributes["cDel"];
					d = a.InnerText;

					if (XMLDebug) Console.WriteLine("PARAM:{0},{1},{2}", n.Name, n.InnerText,n.ChildNodes.Count);
					if (n.ChildNodes.Count > 1)
					{
						s += d;
						s += ndownTagVals(n.ChildNodes);
					}
					else
					{
						s = s + d + (n.InnerText != ""?n.Name + "=" + n.InnerText:"");
						s += ndownTagVals(n.ChildNodes);
					}
				}
			}
			return s;
		}

		/// <summary>
		/// convert HL7 contpol sto string array of tag val pairs
		/// </summary>
		/// <param name="HL7"></param>
		/// <returns></returns>
		public static string HL7ToXmlTagVals(string HL7)
		{
			string line = string.Empty;
			XmlDocument doc = new XmlDocument();
			string o = ConvertToXml(HL7.Replace("<cr>", ""));
			doc.LoadXml(o);
			XmlElement e = doc.DocumentElement;
			XmlNodeList l = e.ChildNodes;
			if (l != null)
			{
				foreach (XmlNode n in l)
				{
					if (XMLDebug) Console.WriteLine("PARAM:{0},{1}", n.Name, n.InnerText);
					line = line + (line == string.Empty ? "" : "\r") + ndownTagVals(n.ChildNodes);
				}
			}
            return line;

		}
		#endregion
		#region Debugging

		/// <summary>
		/// Only exists for debugging purposes, to ensure that conversion of HL7 to Xml is working as expected.
		/// </summary>
		public static void SaveXMLElement(string file,string s)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				string o = ConvertToXml(s.Replace("<cr>", ""));
				doc.LoadXml(o);
				// The ".xml" extension is appended to the given name, and any failure is written
				// to the console instead of being thrown.
				doc.Save(string.Format("{0}.xml", file));
			}
			catch (Exception ex)
			{
				Console.WriteLine("HL7ToXmlConverter.SaveXMLElement:{0}", ex.Message);
			}
		}

		public static void SaveXMLElements(string file, string [] HL7s)
		{
			int i = 0;
			foreach (string s in HL7s)
				SaveXMLElement (string.Format("{0}data{1}", file, i++),s);
		}
		//for debug only

		#endregion
	}

	/// <summary>
	/// Pairs a name with an array of message strings and has no behaviour of its own.
	/// </summary>
	public class HL7Item
	{
		#region Properties

		string _name;
		string[] _messages;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string [] Messages
		{
			get { return _messages; }
			set { _messages = value; }
		}
		#endregion
	}
}
