using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrabeNexInterLink;
using NordeTra;
using ZenmeZa;
using Xunit;

public class PluginTests
{
    // Sets a plug-in up as the service does from config.xml: a LABProvider with its default translations under a new base.
    static string Setup(ILABProvider p, string alias, string address, int port)
    {
        // A unique base per call, ending in "/" because paths are joined onto it by concatenation
        // (b + "data").
        string b = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(b + "data");
        var lp = new LABProvider(p.GetPluginName()) { Alias = alias, BasePath = b, LabEqAddress = address, LabPort = port };
        // Every default translation gets the same base, so it finds its files under b.
        foreach (OnDoTranslate t in p.DefaultTranslates) { t.BasePath = b; lp.TranslateDocs.Add(t); }
        p.DataObject = lp;
        p.Alias = alias;
        return b;
    }

    // Collects each result as "requisitionid|SubPath|document" while the event runs (Trans is reused).
    static List<string> Collect(ILABProvider p)
    {
        var got = new List<string>();
        // Trans is read inside the handler because the next result overwrites it. The lock covers
        // events raised on listener threads.
        p.EquipmentReceive += (s, e) => { lock (got) got.Add(p.Trans.requisitionid + "|" + p.Trans.SubPath + "|" + Encoding.UTF8.GetString(p.Trans.Bytes)); };
        return got;
    }

    static bool Wait(List<string> got, int n)
    {
        // Waits at most 100 × 100 ms = 10 s.
        for (int i = 0; i < 100 && got.Count < n; i++) Thread.Sleep(100);
        return got.Count >= n;
    }

    // One ASTM transmission as an analyser sends it: ENQ, one record per frame (checksum mod 256 in hex), EOT.
    static void SendAstm(string ip, int port, params string[] records)
    {
        using (var c = new TcpClient(ip, port))
        {
            var s = c.GetStream();
            var frames = new List<string> { "\x05" };
            for (int i = 0; i < records.Length; i++)
            {
                // Frame numbers run 1 to 7, then wrap to 0.
                string body = (i + 1) % 8 + records[i] + "\r\x03";
                // The sum covers the frame number through ETX, not STX. It is taken mod 256 and
                // written as two upper-case hex digits.
                frames.Add("\x02" + body + (body.Sum(ch => ch) % 256).ToString("X2") + "\r\n");
            }
            foreach (string f in frames)
            {
                s.Write(Encoding.ASCII.GetBytes(f), 0, f.Length);
                // Every frame, ENQ included, must be answered with ACK (6) before the next one
                // goes out.
                Assert.Equal(6, s.ReadByte());
            }
            // EOT ends the transmission. The sleep keeps the socket open while the listener
            // processes it.
            s.WriteByte(4);
            Thread.Sleep(500);
        }
    }

    const string Header = @"H|\^&|||ABCPlus^1.0|||||||P|E1394-97|20261214120000";

    [Fact]
    public void ScilAbcPlusTurnsOneTransmissionWithTwoResultsIntoOneResultXml()
    {
        var p = new NSScilABCPlus();
        // A random port in a fixed range makes clashes between runs less likely.
        int port = 47000 + new Random().Next(900);
        Setup(p, "ABC", "127.0.0.1", port);
        var got = Collect(p);
        p.Start();
        Thread.Sleep(500);
        SendAstm("127.0.0.1", port, Header, "P|1|PAT001|LAB9||Rex^Dog", "O|1|REQ4711||^^^CBC",
            "R|1|^^^WBC^6690-2|7.5|10*3/uL|4.0-15.5|N||F", "R|2|^^^RBC^789-8|6.8|10*6/uL|5.5-8.5|N||F", "L|1|N");
        p.Stop();
        Assert.True(Wait(got, 1));
        Assert.StartsWith("REQ4711|Hematology|", got[0]);
        Assert.Contains("<value>7.5</value>", got[0]);
        Assert.Contains("<value>6.8</value>", got[0]);
    }

    [Fact]
    public void PsiLisAstmGivesEachPatientRecordItsOwnResultAndReplaysItsFiles()
    {
        var p = new PSIlisASTM();
        // The listener starts on an address of this machine as its host name resolves.
        string ip = Dns.GetHostByName(Environment.MachineName).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
        int port = 48000 + new Random().Next(900);
        string b = Setup(p, "PSI", ip, port);
        // File replay (first tick after 1 s): data\<alias>_*.xml as vettest XML, renamed done_ once read.
        File.WriteAllText(b + "data/PSI_1.xml", "<vettest><patientinfo><SenderName>FILE</SenderName><SpecialField2>REQ9</SpecialField2></patientinfo>"
            + "<Results><Result><assayname>GLU</assayname><Value>6.1</Value></Result></Results></vettest>");
        var got = Collect(p);
        p.Start();
        Thread.Sleep(500);
        SendAstm(ip, port, @"H|\^&|||PSILIS", "P|1|PAT001", "O|1|REQ1001", "R|1|^^^GLU|5.4|mmol/L",
            "P|2|PAT002", "O|1|REQ1002", "R|1|^^^CREA|98|umol/L", "R|2|^^^ALT|212|U/L|10-100|H", "L|1|N");
        p.Stop();
        // Three results: one per patient record, plus the replayed file.
        Assert.True(Wait(got, 3));
        string first = got.Single(r => r.StartsWith("REQ1001|PSILIS|")), second = got.Single(r => r.StartsWith("REQ1002|PSILIS|"));
        // The second patient's results must not leak into the first patient's document.
        Assert.DoesNotContain("CREA", first);
        Assert.Contains("<assayname>ALT</assayname>", second);
        // The replay follows the transmission and carries its own requisition id.
        Assert.Contains("<requisitionid>REQ9</requisitionid>", got.Single(r => r.StartsWith("REQ9|FILE|")));
        Assert.True(File.Exists(b + "data/done_PSI_1.xml"));
    }

    [Fact]
    public void PsiLisAstmListensOnItsDefaultHostName()
    {
        var p = new PSIlisASTM();
        int port = 48000 + new Random().Next(900);
        // The plug-in's default address must accept connections made to 127.0.0.1.
        Setup(p, "PSI", p.DefaultPortInfo.LabEqAddress, port);
        var got = Collect(p);
        p.Start();
        Thread.Sleep(500);
        SendAstm("127.0.0.1", port, @"H|\^&|||PSILIS", "P|1|PAT001", "O|1|REQ1001", "R|1|^^^GLU|5.4|mmol/L", "L|1|N");
        p.Stop();
        Assert.True(Wait(got, 1));
        Assert.StartsWith("REQ1001|PSILIS|", got[0]);
    }

    [Fact]
    public void SplitXmlPutsTheHeaderBeforeEachPatientRecord()
    {
        // The header is placed in front of every patient chunk after the first, which already
        // follows it.
        string[] parts = TextMark.SplitXML("<35039F>H|1\n<35039F>P|1\n<35039F>R|a\n<35039F>P|2\n", "<35039F>P|");
        Assert.Equal(new[] { "<35039F>H|1\n<35039F>P|1\n<35039F>R|a\n", "<35039F>H|1\n<35039F>P|2\n" }, parts);
        // Without any patient record, or with one at the very start, nothing is split off.
        Assert.Empty(TextMark.SplitXML("<35039F>H|1\n<35039F>R|a\n", "<35039F>P|"));
        Assert.Empty(TextMark.SplitXML("<35039F>P|1\n<35039F>P|2\n", "<35039F>P|"));
    }

    [Fact]
    public void BaseLinkReplaysRecFilesThroughBothTranslationsAndPdfAsFile()
    {
        var p = new NSBaseLink();
        Setup(p, "BaseLink", "127.0.0.1", 1270);
        // Its samples sit in the data folder beside the running program.
        string data = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "data");
        Directory.CreateDirectory(data);
        string rec = Path.Combine(data, "rec_plugintest.xml"), pdf = Path.Combine(data, "plugintest.pdf");
        File.WriteAllText(rec, "<message message_id='7' message_type='Result'><header><from_application_id>IVLS</from_application_id>"
            + "<to_application_id>PIMS</to_application_id></header><result requisition_number='DK9999'>WBC 7.1 K/uL</result></message>");
        File.WriteAllText(pdf, "%PDF-1.4");
        var got = Collect(p);
        string file = null;
        p.EquipmentReceiveFile += (s, e) => file = p.Trans.FileName + p.Trans.FileExtension;
        try
        {
            p.Start();
            // Two results from the one rec file: an XML one and an RTF one.
            Assert.True(Wait(got, 2));
            // The file event may come later, so it is given up to 5 s.
            for (int i = 0; i < 50 && file == null; i++) Thread.Sleep(100);
        }
        finally { File.Delete(rec); File.Delete(pdf); }
        Assert.StartsWith("DK9999|Vetvision|", got[0]);
        Assert.Contains("<requisitionid>DK9999</requisitionid>", got[0]);
        Assert.Contains("<value>WBC 7.1 K/uL</value>", got[0]);
        Assert.Contains(@"{\rtf1", got[1]);
        Assert.Contains(@"WBC 7.1 K/uL\par", got[1]);
        // An upper-cased extension is appended to the full file name: "plugintest.pdf" + ".PDF".
        Assert.EndsWith("plugintest.pdf.PDF", file);
    }

    [Fact]
    public void BaseLinkStartsWithoutProviderAndStopsItsTestWithoutDataFolder()
    {
        // Start succeeds even with no provider set up.
        Assert.True(new NSBaseLink().Start());
        var p = new NSBaseLink();
        Setup(p, "BaseLink", "127.0.0.1", 1270);
        p.Install();
        // Points the test at a folder that does not exist.
        typeof(NSBaseLink).GetField("_folder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        p.EquipmentReceive += (s, e) => { };
        p.EquipmentReceiveFile += (s, e) => { };
        // The tick shows a message box that the test stopped; a timer on this thread answers it.
        var answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
        answer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) f.Close(); };
        Assert.Null(Record.Exception(() => p.DoSomethingForTest(null)));
        answer.Stop();
    }

    // One frame's payload from the analyser: a sample header line, then one line per analyte.
    const string SciFrame = "R,1,GEN1,1,S-42,Canine,2,14/12/2026,12:00,Serum,x,y\r\nGLU,5.5,,mmol/L,0,0\r\nUREA,7.2,H,mmol/L,0,0\r\n";

    [Fact]
    public void OxfordSciReplaysItsFileThroughItsTranslation()
    {
        var p = new oxfordSCI();
        // A serial address in COM form. There is no network port, hence -1.
        string b = Setup(p, "SCI", "COM4:9600,n,8,1", -1);
        File.WriteAllText(b + "data/SCI_1.xml", p.formatData(Encoding.UTF8.GetBytes(SciFrame)));
        var got = Collect(p);
        // There is no serial port here: opening COM4 throws out of Start after the replay timer has started.
        Assert.Throws<Exception>(() => p.Start());
        Assert.True(Wait(got, 1));
        Assert.StartsWith("S-42|Serum|", got[0]);
        Assert.Contains("<requisitionid>S-42</requisitionid>", got[0]);
        Assert.Contains("<assayname>UREA</assayname>", got[0]);
        Assert.Contains("<flags>H</flags>", got[0]);
    }

    [Fact]
    public void OxfordSciFrameRules()
    {
        var p = new oxfordSCI();
        // A "<" in a field must reach the XML escaped.
        string xml = p.formatData(Encoding.UTF8.GetBytes(SciFrame.Replace("Canine", "a<b")));
        Assert.Contains("<SampleID>S-42</SampleID>", xml);
        Assert.Contains("<Species>a&lt;b</Species>", xml);
        // Header fields are numbered from zero, so H_10 is "x".
        Assert.Contains("<H_10>x</H_10>", xml);
        // One analyte element for each of the two result lines.
        Assert.Equal(2, xml.Split(new[] { "<analyte>" }, StringSplitOptions.None).Length - 1);
        // A frame this short gives an empty string, not XML.
        Assert.Equal("", p.formatData(Encoding.UTF8.GetBytes("R,1\r\nGLU,5.5")));
        // Checksum: two's complement of the payload's byte sum, two upper-case hex digits, compared as text.
        MethodInfo check = typeof(oxfordSCI).GetMethod("calcCheckSum", BindingFlags.NonPublic | BindingFlags.Instance);
        var port = new LabSerialPort();
        byte[] payload = Encoding.ASCII.GetBytes("AB");   // 0x41 + 0x42 = 0x83 -> 0x7D
        port.HEXCheckSum = "7D";
        Assert.True((bool)check.Invoke(p, new object[] { port, payload }));
        port.HEXCheckSum = "7d";
        // Compared as text, so lower-case hex does not match.
        Assert.False((bool)check.Invoke(p, new object[] { port, payload }));
    }

    [Fact]
    public void SolrenexVersionUnpacksTheTranslations()
    {
        var p = new SOLRENEXVersion();
        string b = Setup(p, "Version", "localhost", 7012);
        // Start writes the stylesheets into the data folder.
        Assert.True(p.Start());
        foreach (string xsl in new[] { "VetvisionNativTest", "DocumentNativTest", "VetvisionNativ", "VetvisionNativABC", "PSIlisASTMNativ", "LabLinkNativSCI" })
            Assert.Contains("xsl:stylesheet", File.ReadAllText(b + "data/" + xsl + ".xsl"));
    }
}
