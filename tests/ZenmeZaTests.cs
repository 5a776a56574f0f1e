using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using NordeTra;
using ZenmeZa;
using Xunit;

public class ZenmeZaTests
{
    // One analyser message as AlvoVo receives it (checksum 143:192 over the text between the Chksum comments).
    internal const string Sample = "<!--:Begin:Chksum:1:-->\r\n<!--:Begin:Msg:7:1:-->\r\n<sample><smpinfo><p><n>ID</n><v>R-1001</v></p></smpinfo>"
        + "<smpresults><p><n>WBC</n><v>6.5</v></p></smpresults></sample>\r\n<!--:End:Msg:7:0:-->\r\n<!--:End:Chksum:1:143:192:-->";

    static string NewBase()
    {
        // A fresh directory per test, so files from other tests do not affect the file counts.
        string b = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(b, "data"));
        return b;
    }

    [Fact]
    public void CreateUnpacksXslAndKeepsAnEditedCopy()
    {
        string b = NewBase(), f = Path.Combine(b, "data", "AlvoVo.xsl");
        CreateClass.Create(b + "\\data", typeof(AlvoVo.AlvoVo).Assembly);
        Assert.Contains("<requisitionid>", File.ReadAllText(f));
        File.WriteAllText(f, "edited");
        // A second Create must not overwrite an XSL file that already exists.
        CreateClass.Create(b + "\\data", typeof(AlvoVo.AlvoVo).Assembly);
        Assert.Equal("edited", File.ReadAllText(f));
    }

    [Fact]
    public void ProcessTranslatesAndFindsRequisitionAndResultType()
    {
        string b = NewBase();
        CreateClass.Create(b + "\\data", typeof(AlvoVo.AlvoVo).Assembly);
        OnDoTranslate t = new AlvoVo.AlvoVo().DefaultTranslates[0];
        t.BasePath = b;
        string xml = Encoding.UTF8.GetString(t.Process(Encoding.ASCII.GetBytes(Sample)));
        Assert.Contains("<assayname>WBC</assayname>", xml);
        // The requisition id is taken from the ID field of smpinfo in Sample.
        Assert.Equal(("R-1001", "AlvoVo"), (t.requisitionid, t.SubPath));
    }

    [Fact]
    public void ProcessWithEmptyOutputGivesFallbackAndErrorLog()
    {
        string b = NewBase();
        // The template matches the root and emits nothing, so the translation output is empty.
        File.WriteAllText(Path.Combine(b, "data", "e.xsl"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:template match='/'/></xsl:stylesheet>");
        var t = new OnDoTranslate { BasePath = b, XSLFileName = @"data\e.xsl", FileExtension = "xml" };
        Assert.StartsWith("<?xml version=\"1.0\"?><xml>fejl i", Encoding.UTF8.GetString(t.Process(Encoding.ASCII.GetBytes(Sample))));
        // An empty translation must leave exactly one error log.
        Assert.Single(Directory.GetFiles(b, "doTrans_err_100_*.log"));
    }

    [Fact]
    public void AlvoVoReplaysItsDataFileThroughItsTranslation()
    {
        string b = NewBase(), got = null;
        // The data file name starts with the alias, AV1.
        File.WriteAllText(Path.Combine(b, "data", "AV1_1.xml"), Sample);
        var lp = new LABProvider("AlvoVo") { Alias = "AV1", BasePath = b, LabEqAddress = "COM9:9600,n,8,1" };
        var av = new AlvoVo.AlvoVo { Alias = "AV1", DataObject = lp };
        foreach (OnDoTranslate t in av.DefaultTranslates) { t.BasePath = b; lp.TranslateDocs.Add(t); }
        var done = new ManualResetEvent(false);
        av.EquipmentReceive += (s, e) => { got = av.Trans.SubPath + ":" + Encoding.UTF8.GetString(av.Trans.Bytes); done.Set(); };
        // This machine has no COM9: opening it throws out of StartExe after the replay timer has started.
        try { av.StartExe(); } catch (Exception) { }
        Assert.True(done.WaitOne(10000));
        Assert.StartsWith("AlvoVo:", got);
        Assert.Contains("<requisitionid>R-1001</requisitionid>", got);
        // The replayed file is renamed with a "done_" prefix, so it is not replayed again.
        Assert.True(File.Exists(Path.Combine(b, "data", "done_AV1_1.xml")));
    }

    [Fact]
    public void TracerWritesBySeverityAndTimesASpan()
    {
        var w = new StringWriter();
        // The source level is Warning, so Information messages are dropped.
        var tr = new Tracer(new TraceSource("ZenmeZaTests", SourceLevels.Warning));
        tr.Listeners.Add(new TextWriterTraceListener(w));
        tr.Information("hidden {0}", 1);
        tr.Warning("shown");
        using (tr.ProfileWarning("took {0}", d => true)) { }
        Assert.DoesNotContain("hidden", w.ToString());
        Assert.Contains("shown", w.ToString());
        // The predicate returns true, so the elapsed time is always written, with three decimal
        // places of seconds.
        Assert.Matches(@"took 00:00:00\.\d{3}", w.ToString());
    }
}
