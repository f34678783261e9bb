using SolteTia.Extensions;
using Xunit;

namespace BackEnd.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void IntToRuString_WritesNumberInWords()
        {
            Assert.Equal("двенадцать", 12.IntToRuString());
        }
    }
}
