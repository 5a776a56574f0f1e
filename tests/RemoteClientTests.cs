using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NordeTra;
using RALNOVOBase.Xml;
using TQANETRemotableClient;
using Xunit;

// R1: the remote client's calls reach the store that the service hosts on the port of InternIPCiPAddress.
public class RemoteClientTests
{
    [Fact]
    public void ClientStoresAndReadsBackThroughTheService()
    {
        using (NordeTraTests copy = new NordeTraTests())
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int ipc = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string file = System.IO.Path.Combine(copy.Dir, "config.xml");
            Config c = Serializer.DeSerializeObjectXml<Config>(file);
            // The service reads its IPC port from this value, in the form "host:port;".
            c.InternIPCiPAddress = "127.0.0.1:" + ipc + ";";
            Serializer.SerializeObjectXml(file, c);
            Process svc = copy.Start("mono-service", $"--no-daemon -l:{copy.Dir}/lock -d:{copy.Dir} NordeTra.exe");
            try
            {
                // Waits up to 60 × 500 ms = 30 s for the service to accept connections.
                for (int i = 0; i < 60 && !Listening(ipc); i++)
                    Thread.Sleep(500);
                RemoteForm form = new RemoteForm();
                form.OpenChannel($"tcp://127.0.0.1:{ipc}/IPCHelloWorld.soap");
                form.SendToChannel("id:hello");
                Assert.Equal("id:hello", form.GetCommand("id:hello"));
                Assert.Empty(form.SendToChannelAndDo("id", "XML"));
                form.CloseChannel();
                // Open/Send/Close: a click whose call fails leaves no channel registered, so the next click reaches the service.
                var said = new List<string>();
                // A message box runs its own modal loop. This WinForms timer ticks inside that
                // loop, records the box's text and closes it, so the click handler can return.
                var answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
                answer.Tick += (s, e) => { foreach (Form o in Application.OpenForms.Cast<Form>().Where(o => o.GetType().Name == "MessageBoxForm").ToList())
                    { said.Add((string)o.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o)); o.Close(); } };
                // Port 1 has no listener, so the first click fails. The second click must still
                // reach the service on the real port.
                foreach (int port in new[] { 1, ipc })
                {
                    typeof(RemoteForm).GetField("IPCPort", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, port);
                    typeof(RemoteForm).GetMethod("btnOpenClose_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                }
                answer.Stop();
                // Only the failed click may show a message.
                Assert.Equal(new[] { "Connection refused" }, said);
            }
            finally
            {
                // In finally, so the service process never outlives the test.
                svc.Kill();
            }
        }
    }

    static bool Listening(int port)
    {
        try { using (new TcpClient("127.0.0.1", port)) return true; }
        catch (SocketException) { return false; }
    }
}
