using Xunit;

// Stored values: text read back from a save converts to a number without throwing.
public class RuleTests
{
    [Fact]
    public void StoredTextConvertsWithoutThrowing()
    {
        Assert.Equal(0, "".ToFloat());
    }
}
