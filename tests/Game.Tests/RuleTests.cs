using Xunit;

// The rules the jobs rest on: stored values.
public class RuleTests
{
    [Fact]
    public void StoredTextConvertsWithoutThrowing()
    {
        Assert.Equal(0, "".ToFloat());
    }
}
