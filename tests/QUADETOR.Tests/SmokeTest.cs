using GARTEDOR.LogChecker.CalcEngine;
using Xunit;

namespace QUADETOR.Tests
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
