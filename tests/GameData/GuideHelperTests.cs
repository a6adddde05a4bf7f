namespace Tests.GameData
{
    using System.Collections.Generic;
    using CYVEREX.Framework.GamerServices;
    using Microsoft.Xna.Framework.GamerServices;
    using Xunit;

    /// <summary>
    /// <see cref="GuideHelper" /> shows its queued requests through the stand-in <see cref="Guide" />.
    /// </summary>
    public sealed class GuideHelperTests
    {
        [Fact]
        public void UpdateShowsOneQueuedRequestAtATimeAndRunsItsCallback()
        {
            var helper = new GuideHelper();
            var calls = new List<string>();
            helper.ShowMessageBox("title", "text", new[] { "OK" }, (button, state) => calls.Add("box " + state + " " + button), MessageBoxIcon.None, 0, "s1");
            helper.ShowKeyboardInput("title", "description", "default", (text, state) => calls.Add("keys " + state + " " + text), "s2");
            helper.ShowTitleUpdateMessageBox(() => calls.Add("update"));
            Assert.Empty(calls);

            helper.Update();
            Assert.Equal(new[] { "box s1 " }, calls);
            helper.Update();
            Assert.Equal(new[] { "box s1 ", "keys s2 " }, calls);
            Assert.False(helper.IsVisible);

            // A box closed without a button is not Yes, so no marketplace is queued after it.
            helper.Update();
            Assert.Equal(new[] { "box s1 ", "keys s2 ", "update" }, calls);
            helper.Update();
            Assert.False(helper.IsVisible);
        }

        [Fact]
        public void TitleUpdateBoxOfAPaidGameQueuesNoMarketplace()
        {
            var helper = new GuideHelper();
            bool wasTrial = Guide.IsTrialMode;
            Guide.SimulateTrialMode = false;
            try
            {
                helper.ShowTitleUpdateMessageBox(null);
                helper.Update();
                helper.Update();
            }
            finally
            {
                Guide.SimulateTrialMode = wasTrial;
            }

            Assert.False(helper.IsVisible);
        }
    }
}
