using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NordeTra;
using RALNOVOBase.Xml;
using Xunit;

// NordeTra.exe as its users run it: a copy of its output folder in a temp folder, the cloud stand-in on a free port.
public class NordeTraTests : IDisposable
{
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    public string Dir => dir;
    readonly string dir = Path.Combine(Path.GetTempPath(), "nt" + Guid.NewGuid().ToString("N"));
    readonly string cloud;
    readonly int port;
    Process standIn;

    public NordeTraTests()
    {
        // This path is three levels above the test output folder, then NordeTra's Debug build,
        // which must already exist.
        string src = Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", "src", "NordeTra", "bin", "Debug"));
        // The service reads its replay files (alias_*.xml) from this folder.
        Directory.CreateDirectory(Path.Combine(dir, "data"));
        foreach (string f in Directory.GetFiles(src))
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        // The cloud folder sits beside the copy, not inside it. Dispose removes both.
        cloud = dir + "-cloud";
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        // The service's remoting port stays off here, AlvoVo is its one plug-in, the cloud is the stand-in.
        Config c = Serializer.DeSerializeObjectXml<Config>(Path.Combine(dir, "config.xml"));
        c.InternIPCiPAddress = "-" + c.InternIPCiPAddress;
        c.LABProviders.RemoveAll(p => p.Alias != "alvo");
        c.WebserviceURL = string.Format("http://127.0.0.1:{0}/lab/wsgarverel.asmx", port);
        Serializer.SerializeObjectXml(Path.Combine(dir, "config.xml"), c);
    }

    public void Dispose()
    {
        if (standIn != null) { standIn.Kill(); standIn.WaitForExit(); }
        foreach (string d in new[] { dir, cloud })
            if (Directory.Exists(d)) Directory.Delete(d, true);
    }

    void StartStandIn()
    {
        standIn = Start("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(Bin, "CloudStandIn.exe"), port, cloud));
        // Its first output line is taken as the sign that it is listening.
        standIn.StandardOutput.ReadLine();
    }

    public Process Start(string file, string args)
    {
        ProcessStartInfo psi = new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
        // MONO_IOMAP=all lets Mono resolve Windows-style paths in the config, such as @".\alvo2\",
        // regardless of case and separator.
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        return Process.Start(psi);
    }

    string Run(string file, string args)
    {
        Process p = Start(file, args);
        // Output is read to the end before waiting for exit, so a full pipe cannot stall the
        // child.
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    Config ReadConfig() => Serializer.DeSerializeObjectXml<Config>(Path.Combine(dir, "config.xml"));

    [Fact]
    public void QuickConfigRewritesConfigRegistersUserAndRemovesCopy()
    {
        StartStandIn();
        // Given twice, as when quick config is run again: the copy is made once.
        for (int i = 0; i < 2; i++)
            Run("mono", $"NordeTra.exe -c -client:Acme -cloud:127.0.0.1:{port} -path:lab/ -location:2 -pwpost:Pw -copy:alvo;alvo2");
        Config c = ReadConfig();
        // The link name is "GARVEREL" + client + "-" + location, giving "GARVERELAcme-2". The
        // upload password is client + pwpost, giving "AcmePw".
        Assert.Equal(($"http://127.0.0.1:{port}/lab/wsgarverel.asmx", "GARVERELAcme-2", "AcmePw"), (c.WebserviceURL, c.LABLinkName, c.WebserviceUploadPassword));
        Assert.Equal(new[] { "alvo", "alvo2" }, c.LABProviders.Select(p => p.Alias));
        // The copy gets its own base folder, named after its alias.
        Assert.Equal(@".\alvo2\", c.LABProviders[1].BasePath);
        Assert.Contains("Acme;AcmeLab;AcmePw", File.ReadAllLines(Path.Combine(cloud, "users.txt")));
        Assert.DoesNotContain("Cloud error", File.ReadAllText(Path.Combine(dir, "NordeTra.exe_c.log")));

        Run("mono", $"NordeTra.exe -c -client:Acme -cloud:127.0.0.1:{port} -remove:alvo2");
        // -remove drops only the named copy.
        Assert.Equal(new[] { "alvo" }, ReadConfig().LABProviders.Select(p => p.Alias));
    }

    [Fact]
    public void QuickConfigReachesACloudHostByNameOverTls()
    {
        // A cloud host by name rather than this machine's loopback: what quick config sends first is a TLS handshake.
        TcpListener l = new TcpListener(IPAddress.Any, 0);
        l.Start();
        string host = Dns.GetHostName() + ":" + ((IPEndPoint)l.LocalEndpoint).Port;
        // Records the first byte quick config sends.
        var first = System.Threading.Tasks.Task.Run(() => { using (TcpClient c = l.AcceptTcpClient()) return c.GetStream().ReadByte(); });
        Run("mono", $"NordeTra.exe -c -client:Acme -cloud:{host} -pwpost:Pw");
        l.Stop();
        // 0x16 is the TLS handshake record type.
        Assert.Equal(0x16, first.Result);
        // A host given by name gets https; loopback got http above.
        Assert.Equal($"https://{host}/lab/wsgarverel.asmx", ReadConfig().WebserviceURL);
    }

    [Fact]
    public void QuickConfigIsSkippedWithoutExeConfig()
    {
        File.Delete(Path.Combine(dir, "NordeTra.exe.config"));
        Run("mono", "NordeTra.exe -c -client:Acme");
        Assert.Contains("quick config is skiped", File.ReadAllText(Path.Combine(dir, "NordeTra.exe_c.log")));
        Assert.NotEqual("GARVERELAcme-1", ReadConfig().LABLinkName);
    }

    [Fact]
    public void ServiceSendsReplayedResultAndHandsWorkRequestToPlugin()
    {
        StartStandIn();
        // The user line has the same client;lab;password form as the one quick config registers.
        File.WriteAllText(Path.Combine(cloud, "users.txt"), "DemoClient;DemoClientLab;DemoClientDemoPost\n");
        Directory.CreateDirectory(Path.Combine(cloud, "wr", "alvo"));
        File.Copy(Path.Combine(Bin, "..", "..", "..", "stubs", "CloudStandIn", "sample-wr.xml"), Path.Combine(cloud, "wr", "alvo", "1.xml"));
        File.WriteAllText(Path.Combine(dir, "data", "alvo_1.xml"), "<sample><smpinfo><p><n>ID</n><v>R-7</v></p></smpinfo><smpresults><p><n>WBC</n><v>6.5</v></p></smpresults></sample>");
        // Runs in the foreground with its lock file inside the copy, so nothing is left outside
        // dir.
        Process svc = Start("mono-service", $"--no-daemon -l:{dir}/lock -d:{dir} NordeTra.exe");
        string results = Path.Combine(cloud, "results", "DemoClient");
        // Polls every 0.5 s for up to 30 s, until results exist and the work request file has been
        // taken.
        for (int i = 0; i < 60 && (!Directory.Exists(results) || Directory.GetFiles(Path.Combine(cloud, "wr", "alvo")).Length > 0); i++)
            Thread.Sleep(500);
        // The service is killed first: ReadToEnd would otherwise block until it exits.
        svc.Kill();
        string output = svc.StandardOutput.ReadToEnd();
        Assert.Contains("SendMessage alvo: REQ-1", output);
        Assert.Empty(Directory.GetFiles(Path.Combine(cloud, "wr", "alvo")));
        Assert.Contains("<requisitionid>R-7</requisitionid>", File.ReadAllText(Directory.GetFiles(results).Single()));
    }

    [Fact]
    public void QuitEndsTheOtherInstance()
    {
        // Under Mono a process is named after its runtime binary: the instance runs from a link to it named NordeTra,
        // in its own PID namespace so that -q sees no one else's.
        string output = Run("unshare", "-fp --mount-proc bash -c \"ln -f $(readlink -f $(which mono)) NordeTra || cp $(readlink -f $(which mono)) NordeTra;"
            + " ./NordeTra NordeTra.exe -ui >/dev/null 2>&1 & sleep 4; mono NordeTra.exe -q; wait $!; echo exit=$?\"");
        Assert.Contains("Now quit", output);
        // 137 = 128 + 9, the shell's exit code for a process ended by SIGKILL.
        Assert.Contains("exit=137", output);
    }

    [Fact]
    public void WindowRunsServiceShowsAndSavesSettings()
    {
        // The new domain loads Window from this copy of the test assembly, since its base is dir.
        File.Copy(typeof(NordeTraTests).Assembly.Location, Path.Combine(dir, "Tests.dll"));
        // Using NordeTra.exe.config makes the window's configuration reads come from the copy.
        AppDomain d = AppDomain.CreateDomain("window", null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "NordeTra.exe.config") });
        d.DoCallBack(Window);
        Assert.Equal("8000 alvo: AlvoVo, COM9:9600,n,8,1", d.GetData("shown"));
        Assert.Equal("EnabledLog: String was not recognized as a valid Boolean. 8000 open", d.GetData("typo"));
        AppDomain.Unload(d);
        // The second click, with a valid Boolean, is the one that saves CloseCode.
        Assert.Equal("9000", ReadConfig().CloseCode);
    }

    // Runs in a domain whose base is the copy, so the service inside the window reads the copy's config.xml.
    static void Window()
    {
        MainForm f = new MainForm();
        f.Show();
        Application.DoEvents();
        TableLayoutPanel t = f.Controls.OfType<TableLayoutPanel>().Single();
        // Each setting's input is the control after its label in the table's collection.
        Control Box(string name) => t.Controls[t.Controls.IndexOf(t.Controls.OfType<Label>().Single(l => l.Text == name)) + 1];
        Control box = Box("CloseCode");
        AppDomain.CurrentDomain.SetData("shown", box.Text + " " + f.Controls.OfType<ListBox>().Single().Items[0]);
        box.Text = "9000";
        // A typo in a True/False setting: a message box names it (Mono keeps its text in msgbox_text), nothing is saved.
        Control log = Box("EnabledLog");
        log.Text = "yes";
        string said = null;
        // A WinForms timer ticks on this thread inside the message box's modal loop. That is the
        // only place the box can be read and closed.
        System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
        answer.Tick += (s, e) => { foreach (Form o in Application.OpenForms.Cast<Form>().Where(o => o.GetType().Name == "MessageBoxForm").ToList())
            { said = (string)o.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); o.Close(); } };
        f.Controls.OfType<Button>().Single().PerformClick();
        answer.Stop();
        // BaseDirectory is the copy, so this reads what the click wrote.
        string saved = Serializer.DeSerializeObjectXml<Config>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml")).CloseCode;
        AppDomain.CurrentDomain.SetData("typo", said + " " + saved + (f.Visible ? " open" : " closed"));
        log.Text = "True";
        f.Controls.OfType<Button>().Single().PerformClick();
        f.Close();
    }
}
