using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using AxIDEXXClientLib;
using NS_PIMA_Idexx;
using NSIdexxExchange;
using Xunit;

/// <summary>
/// All tests here share one window and its send list, and each reads the latest message back with
/// Last(). Parallel runs would interleave sends, so Last() could return another test's message.
/// </summary>
[CollectionDefinition("Idexx", DisableParallelization = true)]
public class IdexxCollection { }

// P7: the PIMS window without the station's ActiveX control (Mono cannot host it): each message is built and
// queued as on the real host, only the control's SendData fails and is logged by the window.
[Collection("Idexx")]
public class IdexxTests
{
    /// <summary>
    /// Acts as the station's application id in acknowledgements, and as the id of the second window
    /// in the timer test.
    /// </summary>
    const string Ivls = "adcac77f-c7e1-438c-9de0-bc89b33583a5";
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "idexx_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// One window for the whole class, built on first use. The static constructor has already
    /// created Dir and its template by then.
    /// </summary>
    static readonly Lazy<PIMSScr> Win = new Lazy<PIMSScr>(() =>
    {
        var f = new PIMSScr("772dcb70-2adc-4947-9fe5-c5441dbab8df");
        // Points the private path field at the temp folder, ending in a separator. This is the
        // same folder that Load uses as its base URI.
        f.GetType().GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, Dir + "/");
        return f;
    });

    static IdexxTests()
    {
        Directory.CreateDirectory(Dir);
        // This must run before any Load, because a DOCTYPE's relative system id is resolved
        // against Dir.
        IdexxV2Template.Create(Dir);
    }

    /// <summary>
    /// Reads a private field by name. A renamed field makes GetField return null, and the test
    /// fails with a NullReferenceException.
    /// </summary>
    static T Get<T>(string name) => (T)typeof(PIMSScr).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Win.Value);
    /// <summary>
    /// Calls the protected OnClick, so the button's Click handlers run without any mouse input.
    /// </summary>
    static void Click(string button) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<Control>(button), new object[] { EventArgs.Empty });
    static List<IdexxV2> Sent => Get<List<IdexxV2>>("_sendList");

    // Loads a message, validating it against the DTD its DOCTYPE names.
    static XmlDocument Load(string xml)
    {
        var s = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, ValidationType = ValidationType.DTD, XmlResolver = new XmlUrlResolver() };
        // Throwing from the handler turns every validation event into a failed load, so a message
        // that breaks its DTD fails the test.
        s.ValidationEventHandler += (o, e) => throw e.Exception;
        var d = new XmlDocument();
        // Passing a base URI and an XmlUrlResolver lets the DTD file named in DOCTYPE be found in
        // Dir.
        using (var r = XmlReader.Create(new StringReader(xml), s, Dir + "/")) d.Load(r);
        return d;
    }
    /// <summary>
    /// Throws ArgumentOutOfRangeException when nothing has been queued yet.
    /// </summary>
    static XmlDocument Last() => Load(Sent[Sent.Count - 1].XML);
    /// <summary>
    /// Matched nodes come back in document order, not in the order of the union's parts. Their text
    /// is comma-joined, and an element's text joins its children with no separator, e.g. doctor
    /// gives "KarenBlixen".
    /// </summary>
    static string V(XmlDocument d, string xpath) => string.Join(",", d.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText));

    // A work request as the service hands it to the plug-in (DataContract XML of the cloud's Messages).
    static byte[] Host(string req) => Encoding.UTF8.GetBytes(
        "<Messages xmlns=\"http://tempuri.org/WSLabLink/WSGarveRel\"><ID>6f1c2a8e-0000-0000-0000-000000000001</ID><requisition_id>" + req + "</requisition_id>"
        + "<doctor><first_name>Karen</first_name><last_name>Blixen</last_name></doctor><client><client_id>C-9</client_id><first_name>Bo</first_name><last_name>Bohr</last_name></client>"
        + "<patientinfo><patientid>P-3</patientid><patientname>Fido</patientname><datetime>2019-04-01</datetime><weight>12.5</weight></patientinfo>"
        + "<Equipments><Equipment><gender>MALE_NEUTERED</gender><species>canine</species><breed>Beagle</breed>"
        + "<services><Service><service_cd>ALB</service_cd></Service><Service><service_cd>CREA</service_cd></Service></services></Equipment></Equipments></Messages>");

    [Fact]
    public void WorkRequestFromHostDataSet()
    {
        byte[] ret = Win.Value.SendMessageToEQ("WR", Host("RQ-77"));
        Assert.Equal("<Return><Status>OK</Status></Return>", Encoding.ASCII.GetString(ret));
        XmlDocument d = Last();
        Assert.Equal("WorkRequest,Create", V(d, "/message/@message_type|/message/@message_sub_type"));
        Assert.Equal(Sent.Last().MessageId.ToString(), V(d, "/message/@message_id"));
        Assert.Equal(Win.Value.ThisID, V(d, "//from_application_id"));
        Assert.Equal("RQ-77", Sent.Last().RequisitionNumber);
        Assert.Equal("RQ-77,KarenBlixen,C-9,Bo,Bohr", V(d, "//requisition_number|//doctor|//client/*"));
        Assert.Equal("P-3,Fido,canine,Beagle,MALE_NEUTERED,2019-04-01,12.5", V(d, "//patient/*"));
        Assert.Equal("ALB,CREA", V(d, "//service_cd"));
        // A request that cannot be mapped (its patient has no weight) is not sent, and the caller is told so.
        int sent = Sent.Count;
        // Same request with the weight element removed, under a new requisition number.
        ret = Win.Value.SendMessageToEQ("WR", Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Host("RQ-78")).Replace("<weight>12.5</weight>", "")));
        Assert.Equal("<Return><Status>Error</Status></Return>", Encoding.ASCII.GetString(ret));
        // An unchanged count shows nothing was queued for the failed request.
        Assert.Equal(sent, Sent.Count);
    }

    [Fact]
    public void CensusCheckInAndOutFromWindow()
    {
        Get<TextBox>("tbSpecies").Text = "dragon";
        Click("button3");
        XmlDocument d = Last();
        Assert.Equal("Census,in", V(d, "/message/@message_type|/message/@message_sub_type"));
        Assert.Equal("4711EsbernSnare", V(d, "//client"));
        Assert.Equal("OTHER", V(d, "//patient_species"));
        Click("button4");
        Assert.Equal("Census,out", V(Last(), "/message/@message_type|/message/@message_sub_type"));
    }

    [Fact]
    public void AcknowledgedRequestIsDeleted()
    {
        Win.Value.SendMessageToEQ("WR", Host("RQ-D"));
        IdexxV2 wr = Sent.Last();
        var x = new IdexxXML();
        // The station's acknowledgement arrives through the control's event sink.
        new AxIDEXXClientEventMulticaster(Get<AxIDEXXClient>("axIDEXXClient1")).MessageReceived(x.Header() + x.Ack(Ivls, Win.Value.ThisID, wr.MessageId.ToString()));
        Assert.True(wr.Success);
        // The station's id is taken from the acknowledgement's sender.
        Assert.Equal(Ivls, Win.Value.GetIVLSID());
        Get<TextBox>("tbrequisitionNo").Text = "RQ-D";
        // The delete reads its requisition number from the text box, so the box must be set first.
        Click("button6");
        Assert.Equal(DeleteState.SoftDelete, wr.Deleted);
        Assert.Equal("Delete," + Ivls + ",RQ-D", V(Last(), "/message/@message_sub_type|//to_application_id|//requisition_number"));
    }

    // The connect and light timers run on pool threads: the status light is set on the window's thread.
    [Fact]
    public void TimersSetStatusLightOnWindowThread()
    {
        // This is a process-wide static flag, saved here so it can be restored before the asserts.
        bool check = Control.CheckForIllegalCrossThreadCalls;
        using (PIMSScr f = new PIMSScr(Ivls))
        {
            f.Show();
            int status = -1;
            f.OnStatusChange += (s, e) => status = (int)s;
            // Switched on only while the timers run. Any cross-thread touch of a control then
            // throws inside the worker, and that exception surfaces below as the inner exception
            // of TargetInvocationException.
            Control.CheckForIllegalCrossThreadCalls = true;
            Exception error = null;
            var timers = new System.Threading.Thread(() =>
            {
                try { foreach (string m in new[] { "connectTimer_Elapsed", "lightTimer_Elapsed" }) typeof(PIMSScr).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null }); }
                catch (TargetInvocationException e) { error = e.InnerException; }
            });
            timers.Start();
            while (!timers.Join(10)) Application.DoEvents();
            Control.CheckForIllegalCrossThreadCalls = check;
            Assert.Null(error);
            Assert.Equal(2, status);
        }
    }

    [Fact]
    public void AckOfReceivedMessage()
    {
        var x = new IdexxXML();
        XmlDocument a = Load(x.Headerv2() + x.Ack("772dcb70-2adc-4947-9fe5-c5441dbab8df", Ivls, "42"));
        XmlDocument b = Load(x.Headerv2() + x.Ack("772dcb70-2adc-4947-9fe5-c5441dbab8df", Ivls, "42"));
        Assert.Equal("Acknowledgement," + Ivls + ",42", V(a, "/message/@message_type|//to_application_id|//acknowledgement/@message_id"));
        // Message ids grow from one message to the next, even when the input is identical.
        Assert.True(long.Parse(V(b, "/message/@message_id")) > long.Parse(V(a, "/message/@message_id")));
    }
}
