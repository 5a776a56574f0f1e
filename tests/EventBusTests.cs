using DEBClientLib2;
using DEBCommon2;
using Xunit;

public class EventBusTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty subscription.
    /// </summary>
    readonly SubscriptionHandler h = new SubscriptionHandler();
    readonly Subscription s = new Subscription();

    [Fact]
    public void ParserSplitsLinesAndDropsWhitespace()
    {
        // CRLF separates records. The space inside a field is stripped.
        var r = h.Parser("1234.Microsoft Office.WorkSheetEdited\r\n5.S.E");
        Assert.Equal(2, r.Count);
        Assert.Equal(new[] { "1234", "MicrosoftOffice", "WorkSheetEdited" }, r[0]);
        Assert.Equal(new[] { "5", "S", "E" }, r[1]);
        Assert.Equal(new[] { "5", "S", "E" }, h.Parser("1.S.A\n5.S.E\n")[1]);
        Assert.Null(h.Parser(null));
    }

    [Fact]
    public void AddReplacesOldEntriesAndWildcardsDropNarrowerOnes()
    {
        h.AddEntry(s, "a.b.c");
        // The new set replaces "a.b.c". Entries covered by a wildcard are dropped, and blank lines
        // are ignored.
        h.AddEntry(s, "1.S.A\r\n1.S.B\r\n1.T.A\r\n2.S.A\r\n1.S.*\r\n1.*.A\r\n*.S.A\r\n\r\n");
        Assert.Equal(new[] { "1.S.*", "1.*.A", "*.S.A" }, h.EntriesAsStrings(s));
        // False, because 1.S.* already covers it.
        Assert.False(h.AddEntry(s, "1", "S", "Z"));
        h.AddEntry(s, "*", "*", "*");
        Assert.Equal(new[] { "*.*.*" }, h.EntriesAsStrings(s));
    }

    [Fact]
    public void RemoveEventLevelDropsThatServiceAndClearEmpties()
    {
        h.AddEntry(s, "1.S.A\r\n1.T.A\r\n2.S.A");
        // Removes every entry under client 1 and service S, whatever the event.
        h.RemoveEntry(s, SubscriptionType.EVENT, "1", "S");
        Assert.Equal(new[] { "1.T.A", "2.S.A" }, h.EntriesAsStrings(s));
        h.Clear(s);
        // A cleared subscription yields null, not an empty array.
        Assert.Null(h.EntriesAsStrings(s));
    }

    [Fact]
    public void MatchFallsBackToWildcardsAtEachLevel()
    {
        h.AddEntry(s, "1.*.A\r\n*.S.*");
        Assert.True(h.EntryExists(s, "1", "X", "A"));
        Assert.False(h.EntryExists(s, "1", "X", "B"));
        Assert.True(h.EntryExists(s, "2", "S", "B"));
        Assert.True(h.EntryExists(s, "1", "S", "B"));
        h.AddEntry(s, "1.S.A\r\n1.*.A\r\n2.S.B\r\n*.S.B\r\n*.T.C\r\n*.*.C");
        Assert.True(h.EntryExists(s, "1", "S", "A") && h.EntryExists(s, "2", "S", "B") && h.EntryExists(s, "3", "T", "C"));
    }

    [Fact]
    public void ConnectWithoutReachableServerReportsServerNotFound()
    {
        var c = new EventBusConnector { EventBusHostPoint = new EventBusHostPoint { Scheme = "net.tcp", Machine = "127.0.0.1", Port = "8181", Path = "EventServer" } };
        bool notFound = false, established = false;
        c.OnServerNotFound += () => notFound = true;
        c.OnConnectionEstablished += () => established = true;
        // Relies on nothing listening at that address.
        Assert.False(c.CreateProxy());
        Assert.True(notFound && !established);
        Assert.Null(c.GetStatusInfo());
        // Without a Machine, no address is built.
        Assert.Null(new EventBusHostPoint { Scheme = "net.tcp", Port = "8181", Path = "EventServer" }.Address);
        // Reporting while disconnected must not throw.
        c.ReportEventBytes("Added", new byte[] { 1 });
        Log.Instance.Clear();
        Assert.Empty(Log.Instance.Entries);
    }
}
