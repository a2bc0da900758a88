using Xunit;

namespace Main.Tests
{
    public class PlaceholderTests
    {
        [Fact]
        public void Builds() { }
    }
}
