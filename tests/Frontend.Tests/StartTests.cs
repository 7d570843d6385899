using Xunit;

namespace Frontend.Tests
{
    [Collection("phone")]
    public class StartTests
    {
        private readonly ServerFixture _server;

        public StartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void TheAppStartsOnTheLoadingScreen()
        {
            using (var phone = new Phone(_server.Url))
            {
                var screen = phone.Do("wait 100");
                Assert.Contains("== screen StartApplication", screen);
                Assert.Contains("ProgressBar progress", screen);
            }
        }
    }
}
