/*
 * Drives the game from standard input. Main fixes a 1080x1920 Android debug device, loads the
 * scene, runs its start code and steps five seconds before the first screen print. Each input line
 * is split into a command and its arguments and handed to Run. Run either returns a refusal
 * message, or acts on the scene's objects or the ad manager and sets secondsToStep. Only an
 * accepted command advances game time through Host.Run and reprints the screen, so a refused
 * command leaves game state and the clock unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using HyperCasual.Ads;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: fixes the device, loads the scene, calls the game's start code, then
    /// turns each line of standard input into a tap, swipe or turn of the device, or an ad call of the
    /// game, steps a few seconds of game time and prints what the screen shows.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Default game time stepped after each accepted command; wait replaces it for one command
        /// only, because Run resets secondsToStep to this value first.
        /// </summary>
        const float SecondsAfterCommand = 5f;

        /// <summary>
        /// Commands that Run refuses when any argument follows, e.g. 'rotate 1'; this is checked
        /// before the switch, so such a line never reaches its case.
        /// </summary>
        static readonly string[] CommandsWithoutArgument = { "decide", "random", "newcolor", "banner", "hidebanner", "interstitial", "reward", "rotate" };

        static SkinScene scene;
        static float secondsToStep;

        static void Main()
        {
            // The device is set before the scene loads; isDebugBuild must already be true when
            // AnalyticsManager is first used for it to add its log adapter.
            Application.platform = RuntimePlatform.Android;
            Debug.isDebugBuild = true;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 420f;
            Screen.orientation = ScreenOrientation.AutoRotation;

            scene = SkinScene.Load();
            scene.StartGame();
            Host.Run(SecondsAfterCommand);
            Console.WriteLine("Commands: car N, swipe N, color N, decide, random, newcolor, consent yes|no, banner, hidebanner, interstitial, reward, rotate, wait SECONDS, quit");
            PrintScreen();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                // RemoveEmptyEntries collapses runs of spaces: '  car   2 ' becomes ['car', '2'],
                // and a blank line becomes an empty array.
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // quit only counts when it stands alone; 'quit now' reaches Run and is refused as
                // an unknown command.
                if (words.Length == 1 && words[0] == "quit")
                {
                    return;
                }
                string refusal = words.Length == 0 ? "empty line" : Run(words[0], words.Skip(1).ToArray());
                // A refusal skips both the step and the print, so no game time passes.
                if (refusal != null)
                {
                    Console.WriteLine("Refused: " + refusal + "; nothing changed.");
                    continue;
                }
                // Steps five seconds, or the seconds that a wait just accepted.
                Host.Run(secondsToStep);
                PrintScreen();
            }
        }

        /// <summary>
        /// Carries out one command; returns why it was refused, or null.
        /// </summary>
        static string Run(string command, string[] args)
        {
            var ads = AdManager.Instance;
            // Reset on every call: a refused 'wait 700' has already written 700 into secondsToStep
            // through TryParse, and this line clears it before the next accepted command steps.
            secondsToStep = SecondsAfterCommand;
            if (CommandsWithoutArgument.Contains(command) && args.Length != 0)
            {
                return command + " takes no argument";
            }
            // Either guard window being active blocks the six tap commands; the consent, ad,
            // rotate and wait commands ignore it.
            bool tapsBlocked = scene.TapGuard.gameObject.activeSelf || scene.ShowRoomGuard.gameObject.activeSelf;
            int n = 0;
            // True only for exactly one argument that parses as an int; 'car 2 3' and 'car x' both
            // leave it false.
            bool hasNumber = args.Length == 1 && int.TryParse(args[0], out n);
            switch (command)
            {
                case "car":
                case "swipe":
                case "color":
                    // The upper bound depends on the command: cars on the current page, number of
                    // pages, or number of colour buttons. The range check runs before the tap
                    // guard, so an out-of-range number is reported even while taps are blocked.
                    int count = command == "car" ? scene.CarsOfPage().Count : command == "swipe" ? scene.Pages.childCount : scene.ColorButtonList().Count;
                    if (!hasNumber || n < 1 || n > count)
                    {
                        return command + " takes a number from 1 to " + count;
                    }
                    if (tapsBlocked)
                    {
                        return "the screen takes no tap now";
                    }
                    if (command == "car")
                    {
                        scene.CarsOfPage()[n - 1].OnClick();
                    }
                    else if (command == "swipe")
                    {
                        scene.ScrollSnap.OnBeginDrag();
                        // Drags from the current page straight to page n. The position starts at
                        // -CurrentPage*1080, and the delta adds (CurrentPage-(n-1))*1080, leaving
                        // -(n-1)*1080, which OnEndDrag rounds to index n-1. For example, on page
                        // 1, 'swipe 3' drags -2160 and lands on index 2.
                        scene.ScrollSnap.OnDrag((scene.ScrollSnap.CurrentPage - (n - 1)) * SkinScene.PageWidth);
                        scene.ScrollSnap.OnEndDrag();
                    }
                    else if (!scene.ColorButtonList()[n - 1].interactable)
                    {
                        return "colour " + n + " is locked";
                    }
                    else
                    {
                        scene.ColorButtonList()[n - 1].OnPointerClick();
                    }
                    return null;
                case "decide":
                case "random":
                case "newcolor":
                    if (tapsBlocked)
                    {
                        return "the screen takes no tap now";
                    }
                    // decide is not checked for visibility; random and newcolor are refused while
                    // their button is hidden.
                    if (command == "decide")
                    {
                        scene.SkinList.OnDecide();
                    }
                    else if (!(command == "random" ? scene.RandomButton.gameObject : scene.NewColorButton.gameObject).activeSelf)
                    {
                        return "that button is not on the screen";
                    }
                    else if (command == "random")
                    {
                        scene.RandomButton.OnClick();
                    }
                    else
                    {
                        scene.NewColorButton.OnClick();
                    }
                    return null;
                case "consent":
                    if (args.Length != 1 || (args[0] != "yes" && args[0] != "no"))
                    {
                        return "consent takes yes or no";
                    }
                    // Checked after the argument, so a bad argument is reported even when no
                    // dialog is shown.
                    if (!scene.ConsentDialog.activeSelf)
                    {
                        return "no consent dialog is on the screen";
                    }
                    scene.Consent.Decide(args[0] == "yes");
                    return null;
                case "banner":
                    // The success and failure callbacks print the outcome; the failure text is
                    // whatever the ad manager passes.
                    ads.ShowBanner(() => Console.WriteLine("Banner shown."), e => Console.WriteLine("Banner refused: " + e));
                    return null;
                case "hidebanner":
                    ads.HideBanner();
                    return null;
                case "interstitial":
                    ads.ShowInterstitial(() => Console.WriteLine("Interstitial closed."), e => Console.WriteLine("Interstitial refused: " + e));
                    return null;
                case "reward":
                    ads.ShowRewardBasedVideo(r => Console.WriteLine("Reward paid: " + r.Label + " x" + r.Amount), e => Console.WriteLine("Rewarded video refused: " + e));
                    return null;
                case "rotate":
                    // Swaps width and height, e.g. 1080x1920 becomes 1920x1080; the orientation
                    // stays AutoRotation.
                    int width = Screen.width;
                    Screen.width = Screen.height;
                    Screen.height = width;
                    return null;
                case "wait":
                    // Parses with the invariant culture, so '2.5' reads the same on every locale;
                    // the value goes straight into secondsToStep, and 'wait 0' reprints after a
                    // zero-second step.
                    if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out secondsToStep) || secondsToStep < 0f || secondsToStep > 600f)
                    {
                        return "wait takes seconds from 0 to 600";
                    }
                    return null;
                default:
                    return "unknown command '" + command + "'";
            }
        }

        /// <summary>
        /// Reports the object's own active flag, not whether its parents are active.
        /// </summary>
        static string Shown(GameObject go)
        {
            return go.activeSelf ? "shown" : "hidden";
        }

        static void PrintScreen()
        {
            // Page numbers print 1-based; the cast names page index i by GroupType value i.
            int page = scene.ScrollSnap.CurrentPage;
            Console.WriteLine("-- page " + (page + 1) + " of " + scene.Pages.childCount + " (" + (GroupType)page + ")");
            // Child 1 of each car item is its select frame, because SkinScene adds Lock before
            // Frame to the CarItem prefab.
            Console.WriteLine("   cars: " + string.Join("  ", scene.CarsOfPage().Select((car, i) => (i + 1) + " " + car.MySkinInfo.name
                + (car.IsUnlocked ? "" : " [locked]") + (car.transform.GetChild(1).gameObject.activeSelf ? " [selected]" : ""))));
            var buttons = scene.ColorButtonList();
            // Colour names come from SkinScene.Colors by button index, which holds while no skin
            // has more than three colours.
            Console.WriteLine("   colours: " + (buttons.Count == 0 ? "none (no car selected)" : string.Join("  ", buttons.Select((b, i) => (i + 1) + " " + SkinScene.Colors[i]
                + (b.interactable ? "" : " [locked]") + (i == scene.ColorButtons.CurrentColorId ? " [current]" : "")))));
            Console.WriteLine("   preview: " + SkinScene.CarUnder(scene.Model) + "   player: " + SkinScene.CarUnder(scene.Player.transform)
                + "   unlocked " + scene.SkinList.GetTotalUnlockedAmount() + " of " + scene.SkinList.GetTotalItemAmount());
            Console.WriteLine("   new colour button: " + Shown(scene.NewColorButton.gameObject) + "   random button: " + Shown(scene.RandomButton.gameObject));
            // The banner area height starts at 0, as set in SkinScene; a null BannerOnScreen
            // prints as none.
            Console.WriteLine("   banner area: " + Shown(scene.BannerArea.gameObject) + ", " + ((RectTransform)scene.BannerArea.transform).sizeDelta.y + " high"
                + "   banner: " + (MoPubManager.BannerOnScreen == null ? "none" : MoPubManager.BannerOnScreen + " at " + MoPubManager.BannerPosition)
                + "   screen: " + Screen.width + "x" + Screen.height);
            // The consent hint appears only while the dialog is active.
            if (scene.ConsentDialog.activeSelf)
            {
                Console.WriteLine("   consent dialog: shown (consent yes|no)");
            }
        }
    }
}
