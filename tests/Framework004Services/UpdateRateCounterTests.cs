using System;
using CYVEREX.Framework;
using Xunit;

namespace Tests.Framework004Services
{
    public class UpdateRateCounterTests
    {
        [Fact]
        public void ReportsTheRateItWasFed()
        {
            var counter = new UpdateRateCounter();
            for (var second = 0; second < 2; second++)
            {
                for (var frame = 0; frame < 10; frame++)
                {
                    counter.OnBeginApplicationUpdate();
                    counter.OnEndApplicationUpdate();
                    counter.UpdateRate(TimeSpan.FromMilliseconds(100));
                }

                Assert.Equal(10, counter.CurrentRate);
            }

            Assert.True(counter.AverageUpdateTime >= 0);
        }
    }
}
