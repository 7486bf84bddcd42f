/*
 * Prepends the stubs folder to PATH and points BROWSER_LOG at a temporary file, then runs queries
 * through the shared SearchAssistant. It checks suggestion order and case-insensitive prefix
 * matching, then waits for the log to fill before checking the launched address.
 */
namespace GarlaVio.DesktopSearch.Tests
{
    using System;
    using System.IO;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Jobs 3 and 4: queries run through the stand-in browser in stubs/ and come back as
    /// suggestions.
    /// </summary>
    public class SearchAssistantTests
    {
        [Fact]
        public void RunQueryOpensTheSearchAndRemembersItForSuggestions()
        {
            var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
            var log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("BROWSER_LOG", log);
            // The instance is process-wide, so queries run here stay remembered afterwards.
            var assistant = SearchAssistant.Instance;

            assistant.RunQuery("weather today");
            assistant.RunQuery("web mail");

            // "WE" matches both because case is ignored; "web mail" comes first because it ran
            // last.
            Assert.Equal(new[] { "web mail", "weather today" }, assistant.GetQueryRecommendations("WE"));
            Assert.Equal(new[] { "weather today" }, assistant.GetQueryRecommendations("wea"));
            Assert.Empty(assistant.GetQueryRecommendations("news"));

            // A query run again moves to the front instead of standing twice.
            assistant.RunQuery("weather today");
            // The repeat run removed the old entry and reinserted it at index 0.
            Assert.Equal(new[] { "weather today", "web mail" }, assistant.GetQueryRecommendations("we"));

            // Polls at most 100 times at 50 ms, about five seconds, for three lines, one per
            // RunQuery call, since Process.Start returns without waiting.
            for (var i = 0; i < 100 && File.ReadAllLines(log).Length < 3; i++)
            {
                Thread.Sleep(50);
            }
            // EscapeDataString turns the space into %20.
            Assert.Contains("https://www.bing.com/search?q=weather%20today", File.ReadAllLines(log));
            File.Delete(log);
        }
    }
}
