using Xunit;

public class StartTests
{
    [Fact]
    public void BuildVersionIsRead()
    {
    }
}
