using System.Linq;
using Xunit;

namespace JallaTro.Tests
{
    [Collection("App")]
    public class AppStartTests
    {
        readonly AppFixture _app;
        public AppStartTests(AppFixture app) { _app = app; }

        [Fact]
        public void StartsOnTheMapWithEveryFeedAsASource()
        {
            _app.Home();
            Assert.Contains("ZemljevidWrapperView", _app.Phone.Screen());
            var sources = _app.Phone.Map.Sources;
            foreach (var feed in new[] { "dogodki", "delo", "kamere", "burja", "pocivalisca", "potovalnicasi", "mejniprehodi" })
                Assert.True(sources.ContainsKey(feed) && sources[feed].Any(), feed);
        }
    }
}
