using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using ConfigHandler;
using HL7ECSLib;
using HL7ECSLib.Connect;
using IPConnectClient;
using ObbeTia;
using RALNOVO.ParserUtils;
using Utilities.WindowsServices;
using Xunit;

public class LibrariesTests
{
    /// <summary>
    /// The record length is bounded by 3 and 8: "ab" (2 characters) is refused and "ab 1-" (5
    /// characters) is parsed.
    /// </summary>
    [RecordLength(3, 8)]
    public class Rec : StringLayoutUtility
    {
        /// <summary>
        /// Positions are 1-based and inclusive, so 1 to 3 covers three characters.
        /// </summary>
        [StringLayout(1, 1, 3)] public string A { get; set; }
        /// <summary>
        /// On parse the mask swaps "-" for "/": "1-" becomes "1/".
        /// </summary>
        [StringLayout(1, 4, 6), StringMask("-", "/")] public string B { get; set; }
        [StringLayout(1, 7, 8)] public string C { get; set; }
        public override bool IsValid() => true;
    }

    [Fact]
    public void FixedWidthParseCutsMasksAndChecksLength()
    {
        var r = new Rec { TrimInput = StringLayoutUtility.TrimInputMode.Trim };
        // A gets "ab " trimmed to "ab", and B gets "1-" masked to "1/". C starts past the end of
        // the input and comes back empty.
        r.Parse("ab 1-");
        Assert.Equal(("ab", "1/", ""), (r.A, r.B, r.C));
        Assert.Throws<ArgumentException>(() => r.Parse("ab"));
    }

    [Fact]
    public void FixedWidthFormatPadsAndMarksNullFields()
    {
        var r = new Rec { A = "ab", B = "1/" };
        // Each field is padded to its width: "ab " (3), "1/ " (3). The null C is written as "@"
        // padded to 2, giving 8 characters in all.
        Assert.Equal("ab 1/ @ ", r.ToString());
    }

    const string Spot = "24/01/05 10:30     S000123    REX         GLU    5.6    mmol/L BUN  H 12.1 * mmol/L CRE    88     umol/L";

    [Fact]
    public void Spot1520RecordBecomesSampleXml()
    {
        // The record must be exactly 118 characters; the unpadded line throws below.
        var s = new Spot1520(Spot.PadRight(118));
        string x = s.ToXml();
        XDocument.Parse(x);
        Assert.Contains("<requisitionid>S000123</requisitionid><date>24/01/05</date>", x);
        Assert.Contains("<assayname>BUN</assayname><value>12.1</value><units>mmol/L</units>", x);
        Assert.True(s.IsValid());
        Assert.Equal(Spot.PadRight(118), s.ToString());
        Assert.False(new Spot1520(new string(' ', 118)).IsValid());
        Assert.Throws<ArgumentException>(() => new Spot1520(Spot));
        // Offset 49 starts the first result's value "5.6  ". Five characters are swapped for "<0.5
        // ", which must come back out of the XML unescaped as "<0.5".
        string below = XDocument.Parse(new Spot1520(Spot.Remove(49, 5).Insert(49, "<0.5 ").PadRight(118)).ToXml()).Root.Element("sample").Element("head").Element("line").Element("value").Value;
        Assert.Equal("<0.5", below);
    }

    [Fact]
    public void Hl7ValuesChangeThroughXmlAndRepetitionsSurvive()
    {
        const string pid = "PID|||S1~S2^^^TQA||DOE^JOHN||19301021|M";
        // Component indices are zero-based: PID.5.1 is the second component of "DOE^JOHN".
        Assert.Equal("JOHN", HL7ToXmlConverter.getValueFromXML(HL7ToXmlConverter.ConvertToXml(pid), "PID.5.1"));
        var d = new Dictionary<string, string> { { "PID.5.1", "JANE" }, { "PID.30", "x" } };
        // A field index past the segment's end (PID.30) adds nothing. The repetition "S1~S2" is
        // kept as it is.
        Assert.Equal("PID|||S1~S2^^^TQA||DOE^JANE||19301021|M", HL7ToXmlConverter.HL7ChangeVals(pid, d));
        // The MSH encoding characters and the sub-component, repetition and component separators
        // all survive the round trip.
        Assert.Equal("MSH|^~\\&|p&q~r^s", HL7ToXmlConverter.HL7ToXmlVals("MSH|^~\\&|p&q~r^s"));
        const string two = "MSH|^~\\&|a~b&c^d\rPID|||S1^^^TQA";
        Assert.Equal(two, HL7ToXmlConverter.HL7ToXmlVals(two));
        // Segments are split on "\r". PID.3.0 names the first component of field 3 in the second
        // segment, and MSH is left alone.
        Assert.Equal("MSH|^~\\&|a~b&c^d\rPID|||S9^^^TQA", HL7ToXmlConverter.HL7ChangeVals(two, new Dictionary<string, string> { { "PID.3.0", "S9" } }));
    }

    [Fact]
    public void AstmRecordsBecomeVettestXmlAndCurvesAreJoined()
    {
        string n = Environment.NewLine;
        // Each P and R record is wrapped in <35039F> tags. The C lines are left bare.
        string astm = "<35039F>P|1|PID42|LAB7||Rex^Dog</35039F>" + n + "<35039F>R|1|^^^WBC^6690-2|7.5|G/L|6.0-17.0|N||F</35039F>" + n
            + "C|1||curve^WBC^0^100^1,2" + n + "C|2||curve^WBC^0^100^3" + n + "C|1||note" + n;
        var graphs = new List<Graph>();
        string x = ABCpDataTool.HL7Converte(astm, ref graphs);
        XDocument.Parse(x);
        Assert.Contains("<PatientId>PID42</PatientId><LabPatientId>LAB7</LabPatientId><PatientFirstName>Rex</PatientFirstName>", x);
        Assert.Contains("<Result><assayname>WBC</assayname><LOINC>6690-2</LOINC><units>G/L</units><Value>7.5</Value>", x);
        // The two C records for the WBC curve are joined ("1,2" + "3" = "1,23"). The "note"
        // comment yields no graph.
        Assert.Equal("WBC:1,23", Assert.Single(graphs).AssetName + ":" + graphs[0].GraphData);
    }

    [Fact]
    public void Hl7OrderGoesOverMllpToTestServerAndAckComesBack()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        // Binds to port 0 to learn a free port, then releases it for the server.
        l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        var srv = new IPNetSocket { port = port };
        string got = null;
        srv.DataRec += (s, e) => got = (string)s;
        new Thread(srv.StartServer) { IsBackground = true }.Start();
        // Gives the server thread time to start listening before the client connects.
        Thread.Sleep(500);
        var dib = new DICOMBase { PatientID = "P42", FirstName = "Rex Dog", ClinicPrefix = "CL1" };
        dib.AddDynamicTags("new segment", "ZXY.2", "Z9");
        dib.AddDynamicTags("modality", "OBR.24", "DX");
        var order = new HL7Item { Messages = (string[])W4MHl7.SampleHL7ORM_O01Message.Clone() };
        // Element 1 of the returned array is the MSA segment of the acknowledgement.
        string[] ack = DICOMBase.SendHL7Data(new IPNetSocket(), "127.0.0.1:" + port, "Lab.exe", dib, order, "ACC1");
        Assert.Equal("MSA|AA|00634188523811638599|", ack[1]);
        // FirstName "Rex Dog" is sent as "Rex^Dog", and ClinicPrefix is attached to each patient
        // identifier as "^^^CL1".
        Assert.Contains("\rPID||^^^CL1|P42^^^CL1|^^^CL1|Rex^Dog|", got);
        Assert.Contains("|02422H^Talrozo||ACC1|ACC1|ACC1||||DX|", got);
        Assert.Contains("\rZXY|zz^1^2^3^4^5^6^7^8^9^10|Z9|", got);
        string f = Path.GetTempFileName();
        // MLLP framing: a 0x0B start byte, then the message, then 0x1C and a carriage return.
        File.WriteAllText(f, "\vMSH|^~\\&|LAB\r\x1c\r");
        Assert.Equal("MSA|AA|00634188523811638599|", new IPNetSocket { port = port }.SendFileToClient("127.0.0.1", "", new[] { f })[1]);
        File.WriteAllText(f, "");
        File.Delete(f);
        // A file that no longer exists raises FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => new IPNetSocket { port = port }.SendFileToClient("127.0.0.1", "", new[] { f }));
    }

    [Fact]
    public void DicomRecordKeepsEachFieldApart()
    {
        string f = Path.GetTempFileName();
        new DICOMBase { StudyId = "S1", PatientID = "P42", BornDate = "20200101", Exam = "CHEST", Doctor = "Dr", NPID = "lab", Time = "10:30" }.Save("(0019,1002)", f);
        // Empty fields keep their place as ";;", so positions never shift.
        Assert.Equal("S1;P42;;;20200101;CHEST;Dr;lab;AMBULANT;10:30", File.ReadAllText(f + ".txt").Trim());
        Assert.EndsWith("P42;;;20200101;CHEST;Dr;lab;AMBULANT;10:30", File.ReadAllText(f + ".dcm").Trim());
        File.Delete(f); File.Delete(f + ".txt"); File.Delete(f + ".dcm");
    }

    [Fact]
    public void RisFieldMappingsSaveAndLoadOnce()
    {
        // The settings file is named after the type's full name and sits in the working directory.
        // It is removed before and after so that no earlier run leaks in.
        string file = typeof(BaseRIS).FullName + ".xml";
        File.Delete(file);
        try
        {
            var empty = new BaseRIS();
            // A missing file still counts as a successful load and gives an empty mapping list.
            Assert.True(empty.LoadConfig());
            Assert.Empty(empty.FieldMappings);
            var ris = new BaseRIS();
            ris.Example();
            Assert.True(ris.SaveConfig());
            var back = new BaseRIS();
            back.LoadConfig();
            // Loading twice must not duplicate the mappings.
            back.LoadConfig();
            Assert.Equal(new[] { "KundeNummer", "UndersøgelsenNummer" }, back.FieldMappings.ConvertAll(f => f.TargetField));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void AesStringsDecryptWithTheSamePasswordsAndSaltOnly()
    {
        string c = new AES("key", "iv", "salt").Encrypt("hello LabLink");
        Assert.Equal("hello LabLink", new AES("key", "iv", "salt").Decrypt(c));
        // Changing only the salt changes the ciphertext.
        Assert.NotEqual(c, new AES("key", "iv", "pepper").Encrypt("hello LabLink"));
        var aes = new AES("key", "iv", "salt");
        // The same instance gives the same ciphertext every time: output depends only on the
        // passwords, the salt and the text.
        Assert.Equal(new[] { c, c, "hello LabLink", "hello LabLink" }, new[] { aes.Encrypt("hello LabLink"), aes.Encrypt("hello LabLink"), aes.Decrypt(c), aes.Decrypt(c) });
    }

    [Fact]
    public void ConfigXmlSavesAndLoads()
    {
        try
        {
            new Config { ClientId = 7, User = "lab", Password = "pw" }.SerializeToXml();
            var c = new Config().DeserializeFromXML();
            Assert.Equal((7, "lab", "pw"), (c.ClientId, c.User, c.Password));
        }
        finally { File.Delete("Config.xml"); }
    }

    [Fact]
    public void ServiceInstallPassesTheMissingServiceManagerToItsCaller()
    {
        // advapi32 is Windows only; InstallService rethrows and NordeTra's -i logs the message.
        Assert.Throws<DllNotFoundException>(() => new MyServiceInstaller().InstallService("/tmp/x.exe", "NS LabLink", "NS LabLink"));
    }
}
