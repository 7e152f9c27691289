using GARTEDOR.LogChecker.CalcEngine;
using Xunit;

namespace CalcEngine.Tests
{
    public class SmokeTest
    {
        [Fact]
        public void FactoryMakesEngine()
        {
            Assert.NotNull(RulesetFactory.ForUS70Property(false, false, false));
        }
    }
}
