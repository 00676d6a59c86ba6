/*
 * Runs the example program's entry point against a scripted console and checks its printed
 * replies. Each input line is one command. Bad inputs, such as car 99, the empty line and wait x,
 * must be refused with nothing changed. The banner command is tried once before consent and once
 * after it.
 */
using System;
using System.IO;
using Example;
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public void TheStartTakesCommandsAsANewUserTypesThem()
        {
            Scene.Reset();
            var console = (Console.In, Console.Out);
            var output = new StringWriter();
            // The first banner comes before consent and is refused. Of the two interstitials, one
            // is expected to close and the other to be refused by its show condition.
            Console.SetIn(new StringReader("banner\nconsent yes\nbanner\ncar 99\n\ncar 2\ndecide\nrandom\nwait x\ninterstitial\ninterstitial\nrotate\nquit\n"));
            Console.SetOut(output);
            try
            {
                // Passing an empty argument array only fits an entry point that takes no
                // parameters.
                typeof(SkinScene).Assembly.EntryPoint.Invoke(null, new object[0]);
            }
            finally
            {
                Console.SetIn(console.Item1);
                Console.SetOut(console.Item2);
            }

            string text = output.ToString();
            Assert.Contains("consent dialog: shown", text);
            Assert.Contains("Banner refused: NotDecidedConsent", text);
            Assert.Contains("banner: YOUR_MOPUB_DEMO_BANNER_ID_ANDROID at BottomCenter", text);
            Assert.Contains("Refused: car takes a number from 1 to 3; nothing changed.", text);
            Assert.Contains("Refused: empty line; nothing changed.", text);
            Assert.Contains("player: Coupe Red", text);
            Assert.Contains("unlocked 2 of 7", text);
            Assert.Contains("Refused: wait takes seconds from 0 to 600", text);
            Assert.Contains("Interstitial closed.", text);
            Assert.Contains("Interstitial refused: SkippedByConditionToShow", text);
            Assert.Contains("screen: 1920x1080", text);
            // Splitting on the MoPub line yields one more piece than there are matches. Three
            // pieces therefore means the banner was shown exactly twice.
            Assert.Equal(2, text.Split("MoPub: banner YOUR_MOPUB_DEMO_BANNER_ID_ANDROID shown at BottomCenter").Length - 1);
        }
    }
}
