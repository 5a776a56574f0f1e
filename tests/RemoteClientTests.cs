using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
            c.InternIPCiPAddress = "127.0.0.1:" + ipc + ";";
            Serializer.SerializeObjectXml(file, c);
            Process svc = copy.Start("mono-service", $"--no-daemon -l:{copy.Dir}/lock -d:{copy.Dir} NordeTra.exe");
            try
            {
                for (int i = 0; i < 60 && !Listening(ipc); i++)
                    Thread.Sleep(500);
                RemoteForm form = new RemoteForm();
                form.OpenChannel($"tcp://127.0.0.1:{ipc}/IPCHelloWorld.soap");
                form.SendToChannel("id:hello");
                Assert.Equal("id:hello", form.GetCommand("id:hello"));
                Assert.Empty(form.SendToChannelAndDo("id", "XML"));
                form.CloseChannel();
            }
            finally
            {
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
