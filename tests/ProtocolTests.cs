using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Protocol;
using ServerLibrary;
using Xunit;

public class ProtocolTests
{
    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// Builds an ASTM frame: STX, frame number, text, then ETB for a continued record or CR ETX for
    /// its end, then a two-digit hex checksum and CR LF. The checksum sums the body only, without
    /// STX, modulo 256. For Frame(1, "A") the body is 0x31+0x41+0x0D+0x03 = 130, which gives "82".
    /// </summary>
    static byte[] Frame(int fn, string text, bool etb = false)
    {
        var body = Encoding.ASCII.GetBytes(fn + text + (etb ? "\x17" : "\r\x03"));
        return body.Prepend((byte)2).Concat(Encoding.ASCII.GetBytes((body.Sum(b => b) % 256).ToString("X2") + "\r\n")).ToArray();
    }

    /// <summary>
    /// Sends the bytes and returns the single reply byte (ACK 0x06 or NAK 0x15).
    /// </summary>
    static char Ask(Socket s, byte[] b)
    {
        s.Send(b);
        var r = new byte[1];
        s.Receive(r);
        return (char)r[0];
    }

    /// <summary>
    /// Port 0 lets the OS pick a free port. Stopping the listener after the accept leaves the
    /// accepted pair connected.
    /// </summary>
    static Socket[] Pair()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var c = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        c.Connect(l.LocalEndpoint);
        var s = l.AcceptSocket();
        l.Stop();
        return new[] { c, s };
    }

    // Runs the host protocol on the server end and returns the data of its one transmission.
    static Task<string> Host(Socket s)
    {
        var done = new TaskCompletionSource<string>();
        var p = new ASTMHostProtocol(s);
        p.OnDataReady += (o, e) => done.SetResult(p.DataQueue.DequeueData());
        new Thread(p.Run) { IsBackground = true }.Start();
        return done.Task;
    }

    [Fact]
    public void ServerPrintsWholeMultiRecordTransmissionWithEtbContinuations()
    {
        // Finds a free port and releases it so that ASTMHostV2 can bind it itself.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        var host = new ASTMHostV2 { IPAddress = "127.0.0.1", Port = port };
        var listening = new ManualResetEventSlim();
        var data = new TaskCompletionSource<string>();
        host.OnServerNotification += (o, e) =>
        {
            var a = (ServerNotificationEventArgs)e;
            if (a.Notification == ServerNotification.LISTENING_FOR_CLIENTS) listening.Set();
            if (a.Notification == ServerNotification.CLIENT_DATA_READY) data.TrySetResult((string)a.Additional);
        };
        new Thread(host.Start) { IsBackground = true }.Start();
        // Connecting before LISTENING_FOR_CLIENTS could find no listener yet.
        Assert.True(listening.Wait(5000));

        var c = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        c.Connect("127.0.0.1", port);
        // ENQ opens the transmission and must be ACKed before any frame is sent.
        Assert.Equal('\x06', Ask(c, new byte[] { 5 }));
        Assert.Equal('\x06', Ask(c, Frame(1, "H|\\^&")));
        // Frames 2 and 3 end in ETB, so frames 3 and 4 continue the GLU record instead of starting
        // new ones.
        Assert.Equal('\x06', Ask(c, Frame(2, "R|1|^^^GLU|5", true)));
        Assert.Equal('\x06', Ask(c, Frame(3, ".4|mmol/", true)));
        Assert.Equal('\x06', Ask(c, Frame(4, "L||N")));
        Assert.Equal('\x06', Ask(c, Frame(5, "L|1|N")));
        c.Send(new byte[] { 4 });

        Assert.True(data.Task.Wait(5000));
        // Each frame becomes one tagged line. A frame that follows an ETB frame is stored as a
        // C|1|REMn record, numbered from 1 within the record.
        Assert.Equal("<35039F>H|\\^&</35039F>" + NL + "<35039F>R|1|^^^GLU|5</35039F>" + NL +
            "<35039F>C|1|REM1|.4|mmol/</35039F>" + NL + "<35039F>C|1|REM2|L||N</35039F>" + NL +
            "<35039F>L|1|N</35039F>" + NL, data.Task.Result);
        c.Close();
    }

    [Fact]
    public void OutOfSequenceFrameIsNakedAndNotStored()
    {
        var p = Pair();
        var data = Host(p[1]);
        Assert.Equal('\x06', Ask(p[0], new byte[] { 5 }));
        // After ENQ the host expects frame 1, so frame 2 is refused and its text is not kept.
        Assert.Equal('\x15', Ask(p[0], Frame(2, "X")));
        Assert.Equal('\x06', Ask(p[0], Frame(1, "A")));
        p[0].Send(new byte[] { 4 });
        Assert.True(data.Wait(5000));
        Assert.Equal("<35039F>A</35039F>" + NL, data.Result);
    }

    [Fact]
    public void CorruptedFrameIsNakedAndItsResendKeepsTheContinuation()
    {
        var p = Pair();
        var data = Host(p[1]);
        Assert.Equal('\x06', Ask(p[0], new byte[] { 5 }));
        Assert.Equal('\x06', Ask(p[0], Frame(1, "R|1|^^^GLU|5", true)));
        var good = Frame(2, ".4|mmol/");
        var bad = (byte[])good.Clone();
        // Index 3 is the first text byte, after STX and the frame digit, so the frame now fails
        // its checksum.
        bad[3] = (byte)'9'; // ".9|mmol/" with the checksum of ".4|mmol/"
        Assert.Equal('\x15', Ask(p[0], bad));
        // The resent frame is still REM1: the NAKed frame did not advance the continuation count.
        Assert.Equal('\x06', Ask(p[0], good));
        p[0].Send(new byte[] { 4 });
        Assert.True(data.Wait(5000));
        Assert.Equal("<35039F>R|1|^^^GLU|5</35039F>" + NL + "<35039F>C|1|REM1|.4|mmol/</35039F>" + NL, data.Result);
    }

    [Fact]
    public void HostDropsStrayBytesAndClosesAConnectionThePeerDropped()
    {
        var p = Pair();
        var closed = new ManualResetEventSlim();
        var h = new ClientHandler(new ClientData(p[1]));
        h.OnClientNotification += (o, e) => { if (((ClientNotificationEventArgs)e).Notification == ClientNotification.DISCONNECTED) closed.Set(); };
        h.Connect();
        p[0].ReceiveTimeout = 5000;
        // The host must ignore these and still answer a later ENQ.
        p[0].Send(new byte[] { 4, 10 }); // EOT before any ENQ, a stray LF
        Assert.Equal('\x06', Ask(p[0], new byte[] { 5 }));
        p[0].Close();
        Assert.True(closed.Wait(5000));

        // A connection closed from outside, as ServerLogic.Stop does, is reported once.
        p = Pair();
        int reported = 0;
        h = new ClientHandler(new ClientData(p[1]));
        h.OnClientNotification += (o, e) => { if (((ClientNotificationEventArgs)e).Notification == ClientNotification.DISCONNECTED) Interlocked.Increment(ref reported); };
        h.Connect();
        Assert.Equal('\x06', Ask(p[0], new byte[] { 5 }));
        h.CloseConnection();
        // Gives a second DISCONNECTED report time to arrive before counting.
        Thread.Sleep(300);
        Assert.Equal(1, reported);
    }

    [Fact]
    public void InstrumentSideDropsAStrayByteAndThrowsWhenTheHostCloses()
    {
        var p = Pair();
        var send = Task.Run(() => new ASTMInstrumentProtocol(p[0]).Send("AB"));
        var b = new byte[1];
        p[1].ReceiveTimeout = 5000;
        // Reads the ENQ.
        p[1].Receive(b);
        p[1].Send(new byte[] { 10, 6 }); // a stray LF, then ACK to the ENQ
        // LF is the last byte of a frame, so this consumes the first frame whole before the host
        // end is closed.
        do p[1].Receive(b); while (b[0] != 10); // the whole first frame
        p[1].Close();
        // The send fails once the host is gone. Task.Wait wraps that failure in
        // AggregateException.
        Assert.Throws<AggregateException>(() => send.Wait(5000));
    }

    [Fact]
    public void InstrumentSideFramesDataInThreesNumberedPastSeven()
    {
        var p = Pair();
        var data = Host(p[1]);
        // Frame numbers run modulo 8, so after frames 1 to 7 the eighth is numbered 0.
        string text = "H|\\^&\rP|1||PID42\rL|1|N\r"; // 8 frames of three, the last one number 0
        new ASTMInstrumentProtocol(p[0]).Send(text);
        Assert.True(data.Wait(5000));
        var frames = data.Result.Split(new[] { NL }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(8, frames.Length);
        // With the tags removed, the frames joined in order must give back the exact text.
        Assert.Equal(text, string.Concat(frames.Select(f => f.Replace("<35039F>", "").Replace("</35039F>", ""))));
    }

    [Fact]
    public void InstrumentSideGivesUpAfterSixNaksWithEotAndThrows()
    {
        var p = Pair();
        var send = Task.Run(() => new ASTMInstrumentProtocol(p[0]).Send("AB"));
        int frames = 0, eot = 0;
        var b = new byte[1];
        // Keeps draining until the sender has finished and nothing is left unread, so the final
        // EOT is counted.
        while (!send.IsCompleted || p[1].Available > 0)
        {
            // Poll waits 100 ms (100000 microseconds) at a time.
            if (p[1].Poll(100000, SelectMode.SelectRead) && p[1].Receive(b) == 1)
            {
                if (b[0] == 5) p[1].Send(new byte[] { 6 });
                // Every frame ends in LF. Each one is NAKed, so the sender retries until it gives
                // up.
                if (b[0] == 10) { frames++; p[1].Send(new byte[] { 0x15 }); }
                if (b[0] == 4) eot++;
            }
        }
        Assert.Equal(6, frames);
        Assert.Equal(1, eot);
        Assert.True(send.IsFaulted);
    }
}
