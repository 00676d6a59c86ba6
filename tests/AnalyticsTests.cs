/*
 * Checks that one AnalyticsManager.SendEvent call reaches Facebook, Firebase, Tenjin and Unity
 * Analytics, each in its own shape, by reading back what each service recorded. Every test starts
 * from Scene.Reset, so the recorded lists hold only that test's events.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using HyperCasual.Analytics;
using Xunit;

namespace Tests
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Shared key with stage name, success flag and score parameters. The Tenjin test expects
        /// the score, 120, as the one value Tenjin gets for this event.
        /// </summary>
        static readonly EventKey<string, bool, int> StageEnd = new EventKey<string, bool, int>(
            "stage_first_end", DefaultEventKeys.ParameterName.StageName, DefaultEventKeys.ParameterName.Success, DefaultEventKeys.ParameterName.Score, 2);

        /// <summary>
        /// xUnit builds a new instance for each test, so the reset runs before every test method.
        /// </summary>
        public AnalyticsTests()
        {
            Scene.Reset();
        }

        [Fact]
        public void FacebookReceivesMappedNamesBoolsAsNumbersAndTheScoreToSum()
        {
            AnalyticsManager.Instance.SendEvent(StageEnd, "forest", true, 120);
            AnalyticsManager.Instance.SendEvent(new EventKey<int>("post_rate_score", DefaultEventKeys.ParameterName.Score), 4);

            var level = FB.Received[0];
            Assert.Equal("fb_mobile_level_achieved", level.Name);
            Assert.Equal("forest", level.Parameters["fb_level"]);
            // Facebook gets the success flag as the number 1, not true, and the score 120 as the
            // float ValueToSum.
            Assert.Equal(1, level.Parameters["fb_success"]);
            Assert.Equal(120f, level.ValueToSum);
            var rate = FB.Received[1];
            Assert.Equal("fb_mobile_rate", rate.Name);
            // The rate event carries a max rating of 5 even though only the score 4 was sent.
            Assert.Equal(5, rate.Parameters["fb_max_rating_value"]);
            Assert.Equal(4f, rate.ValueToSum);
        }

        [Fact]
        public void FirebaseConvertsByDeclaredType()
        {
            var key = new EventKey<int, float, bool, string>("stage_end", "level", "time", "cleared", "stage");
            AnalyticsManager.Instance.SendEvent(key, 3, 1.5f, false, "forest");

            var parameters = FirebaseAnalytics.Received.Single().Value;
            // Firebase gets ints and bools as longs, so false becomes 0L, and floats as doubles,
            // so 1.5f becomes 1.5. Values keep the declared parameter order.
            Assert.Equal(new object[] { 3L, 1.5, 0L, "forest" }, parameters.Select(p => p.Value));
            Assert.Equal(key.ParameterNames, parameters.Select(p => p.Name));
        }

        [Fact]
        public void TenjinReceivesOnlyItsListedEventsWithTheMainParameter()
        {
            AnalyticsManager.Instance.SendEvent(StageEnd, "forest", true, 120);
            AnalyticsManager.Instance.SendEvent(new EventKey(DefaultEventKeys.EventName.UnlockAchievement));
            // Three events go out but only two reach Tenjin, because post_rate_score is left out.
            // The parameterless achievement event arrives with a null value.
            AnalyticsManager.Instance.SendEvent(new EventKey<int>("post_rate_score", "score"), 4);

            var received = AnalyticsServices.Instance.TenjinService.Received;
            Assert.Equal(2, received.Count);
            Assert.Equal("stage_first_end", received[0].Key);
            Assert.Equal("120", received[0].Value);
            Assert.Equal(DefaultEventKeys.EventName.UnlockAchievement, received[1].Key);
            Assert.Null(received[1].Value);
        }

        [Fact]
        public void UnityAnalyticsReceivesTheParametersByNameAndTheLogTheLine()
        {
            // Console output is captured to read the log line. It is restored in finally, so a
            // throwing SendEvent cannot leave later tests writing into this StringWriter.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                AnalyticsManager.Instance.SendEvent(StageEnd, "forest", true, 120);
            }
            finally
            {
                Console.SetOut(console);
            }

            var data = UnityEngine.Analytics.Analytics.Received.Single();
            Assert.Equal("stage_first_end", data.Key);
            Assert.Equal(true, data.Value[DefaultEventKeys.ParameterName.Success]);
            Assert.Equal(120, data.Value[DefaultEventKeys.ParameterName.Score]);
            // The log line lists every parameter as name=value in declared order, with the bool
            // printed as True.
            Assert.Contains("AnalyticsEvent:stage_first_end, stage_name=forest, success=True, score=120", log.ToString());
        }
    }
}
