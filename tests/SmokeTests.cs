using Xunit;

public class SmokeTests
{
    [Fact]
    public void RunnerRuns() => Assert.True(true);
}
