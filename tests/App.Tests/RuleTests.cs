using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using Xunit;

namespace App.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ModelPatternMatchesWithWildcards()
        {
            Assert.True(FileAPI.CheckCompatibility("AB3", "A*3"));
            Assert.False(FileAPI.CheckCompatibility("AB3", "AB3*X"));
        }
    }
}
