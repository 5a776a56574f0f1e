using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using AlvoVo;
using Xunit;

public class AlvoVoTests
{
    static string data, ack;

    static bool Feed(List<byte> buffer)
    {
        // Reset on every call, so a frame that raises no event leaves null rather than an earlier
        // result.
        data = ack = null;
        var p = new BM800Protocol();
        // The frame bytes arrive as sender. The event args are unused.
        p.LabProtocolData_Received += (s, e) => data = Encoding.UTF8.GetString((byte[])s);
        p.LabProtocolACK_DataReceived += (s, e) => ack = Encoding.UTF8.GetString((byte[])s);
        // Data removes what it consumes from the list passed in, which is why tests inspect buffer
        // afterwards.
        return p.Data(buffer);
    }

    static List<byte> Bytes(string s) => new List<byte>(Encoding.UTF8.GetBytes(s));

    [Fact]
    public void GoodFrameIsHandedOnAcknowledgedAndRemoved()
    {
        var buffer = Bytes(ZenmeZaTests.Sample + "\r\n");
        Assert.True(Feed(buffer));
        Assert.Equal(ZenmeZaTests.Sample, data);
        // CRLF counts as LF in the sum; the ack carries the End:Msg id and its own checksum.
        Assert.Equal("<!--:Begin:Chksum:1:-->\n<!--:Ack:Msg:7:0:-->\n<!--:End:Chksum:1:144:78:-->", ack);
        Assert.DoesNotContain("Begin", Encoding.UTF8.GetString(buffer.ToArray()));
        // A frame that ends the buffer leaves nothing behind.
        buffer = Bytes(ZenmeZaTests.Sample);
        Feed(buffer);
        Assert.Empty(buffer);
    }

    [Fact]
    public void FrameThenLoneLfThenPartialFrameWaitsForTheRest()
    {
        int half = ZenmeZaTests.Sample.Length / 2;
        var buffer = Bytes(ZenmeZaTests.Sample + "\n" + ZenmeZaTests.Sample.Substring(0, half));
        // Runs on a task with a timeout, so a parser that spins on the partial frame fails the
        // test instead of hanging it.
        var run = Task.Run(() => Feed(buffer));
        Assert.True(run.Wait(5000) && run.Result);
        // Only the unfinished half is left. The complete frame and the lone LF are gone.
        Assert.Equal(half, buffer.Count);
        buffer.AddRange(Bytes(ZenmeZaTests.Sample.Substring(half) + "\r\n"));
        Feed(buffer);
        Assert.Equal(ZenmeZaTests.Sample, data);
    }

    [Fact]
    public void AccentedFrameIsHandedOnWholeAndRemovedByItsBytes()
    {
        // Changing the text changes the checksum, so the End values are replaced to match. "ë"
        // takes two UTF-8 bytes, so removal has to count bytes, not chars.
        string accented = ZenmeZaTests.Sample.Replace("R-1001", "Zoë").Replace(":143:192:", ":11:209:");
        var buffer = Bytes(accented + "\n" + "<!--:Begin");
        Feed(buffer);
        Assert.Equal(accented, data);
        Assert.Equal("<!--:Begin", Encoding.UTF8.GetString(buffer.ToArray()));
    }

    [Fact]
    public void FrameWithoutMsgMarkerIsRemovedAndTheNextHandled()
    {
        // An acknowledgement frame, then a blank line (records are split on two NewLines), then a data frame.
        string ackFrame = "<!--:Begin:Chksum:1:-->\n<!--:Ack:Msg:7:0:-->\n<!--:End:Chksum:1:98:99:-->";
        Assert.True(Feed(Bytes(ackFrame + System.Environment.NewLine + System.Environment.NewLine + ZenmeZaTests.Sample + "\r\n")));
        Assert.Equal(ZenmeZaTests.Sample, data);
    }

    [Fact]
    public void ChecksumMismatchIsDroppedAndUnaskedFrameNotAcknowledged()
    {
        Feed(Bytes(ZenmeZaTests.Sample.Replace(":143:192:", ":143:193:")));
        Assert.Equal((null, null), (data, ack));
        // The flag is covered by the sum, so changing it alone makes the frame invalid.
        Feed(Bytes(ZenmeZaTests.Sample.Replace("Begin:Msg:7:1", "Begin:Msg:7:0")));
        Assert.Null(data);
        // With a matching sum the frame is handed on, but it asks for no acknowledgement.
        Feed(Bytes(ZenmeZaTests.Sample.Replace("Begin:Msg:7:1", "Begin:Msg:7:0").Replace(":143:192:", ":33:47:")));
        Assert.NotNull(data);
        Assert.Null(ack);
    }

    [Fact]
    public void MalformedFrameRaisesNothingAndOnlyItIsRemoved()
    {
        // A leading LF, a frame missing its closing tag, then a good frame. The good frame stays
        // in the buffer and is not raised in this call.
        var buffer = Bytes("\n" + ZenmeZaTests.Sample.Replace("</sample>", "") + ZenmeZaTests.Sample);
        Feed(buffer);
        Assert.Equal((null, null), (data, ack));
        Assert.Equal(ZenmeZaTests.Sample, Encoding.UTF8.GetString(buffer.ToArray()));
    }
}
