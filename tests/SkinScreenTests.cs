/*
 * Drives the skin selection screen through its UI objects and uses Host.Run to advance time so
 * that model swaps, videos and spins can finish. Start loads the scene, decides consent and starts
 * the game before any clicks. The tests cover previewing and equipping cars and colours, random
 * and new-colour unlocks paid by a video, page swipes, and the banner area's height and
 * visibility.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class SkinScreenTests
    {
        SkinScene scene;

        public SkinScreenTests()
        {
            Scene.Reset();
        }

        /// <summary>
        /// Consent is decided before StartGame, then half a second of run time passes before any
        /// test inspects the scene.
        /// </summary>
        void Start()
        {
            this.scene = SkinScene.Load();
            this.scene.Consent.Decide(true);
            this.scene.StartGame();
            Host.Run(0.5f);
        }

        [Fact]
        public void ASelectedCarIsPreviewedWithItsColourButtonsAndDecideEquipsIt()
        {
            Start();
            Assert.Equal("DefaultCar Red", SkinScene.CarUnder(this.scene.Player.transform));
            var coupe = this.scene.CarsOfPage()[1];
            coupe.OnClick();
            Host.Run(0.5f);

            Assert.Equal("Coupe Red", SkinScene.CarUnder(this.scene.Model));
            // Coupe has its first colour unlocked and its second locked. Clicking the locked
            // button leaves the colour id at 0.
            Assert.Equal(new[] { true, false }, this.scene.ColorButtonList().Select(b => b.interactable));
            Assert.True(this.scene.NewColorButton.gameObject.activeSelf);
            this.scene.ColorButtonList()[1].OnPointerClick();
            Assert.Equal(0, this.scene.ColorButtons.CurrentColorId);
            // OnDecide puts the previewed car on the player and makes it the current skin, id 1.
            this.scene.SkinList.OnDecide();
            Assert.Equal("Coupe Red", SkinScene.CarUnder(this.scene.Player.transform));
            Assert.Equal(1, SkinDataManager.Instance.GetCurrentSkinInfo().id);
        }

        [Fact]
        public void AColourButtonChangesTheShowRoomModel()
        {
            Start();
            this.scene.CarsOfPage()[0].OnClick();
            var before = this.scene.Model.GetChild(0);
            this.scene.ColorButtonList()[0].OnPointerClick();
            // Clicking the colour already shown keeps the same model object. Choosing colour 2
            // replaces it with a single Green replica, leaving one child.
            Assert.Same(before, this.scene.Model.GetChild(0));
            this.scene.ColorButtonList()[2].OnPointerClick();
            Host.Run(0.5f);

            Assert.Equal("DefaultCar Green", SkinScene.CarUnder(this.scene.Model));
            Assert.Equal(1, this.scene.Model.childCount);
            Assert.NotNull(this.scene.Model.GetChild(0).GetComponent<SkinReplica>());
            this.scene.SkinList.OnDecide();
            Assert.Equal("DefaultCar Green", SkinScene.CarUnder(this.scene.Player.transform));
        }

        [Fact]
        public void ARandomUnlockPaidByAVideoUnlocksOneLockedCarOfThePage()
        {
            Start();
            // The second click, made while the first is still running, does not start another
            // video, so only one ad_reward_start is logged.
            this.scene.RandomButton.OnClick();
            this.scene.RandomButton.OnClick();
            Host.Run(2.5f);
            // At 2.5 seconds the tap guard still blocks input. By 5.5 seconds the spin is over and
            // the guard is gone.
            Assert.True(this.scene.TapGuard.gameObject.activeSelf);
            Host.Run(3f);

            Assert.False(this.scene.TapGuard.gameObject.activeSelf);
            // Two cars are unlocked: the default car and the one won car, which is then shown in
            // its first colour.
            Assert.Equal(2, this.scene.SkinList.GetTotalUnlockedAmount());
            Assert.Equal(2, this.scene.CarsOfPage().Count(c => c.IsUnlocked));
            var won = this.scene.CarsOfPage().Single(c => c.IsUnlocked && c.MySkinInfo.id != 0);
            Assert.Equal(won.MySkinInfo.name + " Red", SkinScene.CarUnder(this.scene.Model));
            Assert.True(this.scene.RandomButton.gameObject.activeSelf);
            Assert.Equal(1, Firebase.Analytics.FirebaseAnalytics.Received.Count(e => e.Key == "ad_reward_start"));
        }

        [Fact]
        public void TheRandomButtonFollowsThePageSoEveryPageCanUnlock()
        {
            Start();
            // Two random unlocks plus the default car leave no locked car on page 0, so the random
            // button hides there. It shows again on page 1, where cars are still locked.
            for (int i = 0; i < 2; i++)
            {
                this.scene.RandomButton.OnClick();
                Host.Run(6f);
            }
            Assert.False(this.scene.RandomButton.gameObject.activeSelf);
            Swipe(1);
            Assert.True(this.scene.RandomButton.gameObject.activeSelf);
            this.scene.RandomButton.OnClick();
            Host.Run(6f);
            Assert.Equal(1, this.scene.CarsOfPage().Count(c => c.IsUnlocked));
            Swipe(0);
            Assert.False(this.scene.RandomButton.gameObject.activeSelf);
        }

        void Swipe(int page)
        {
            this.scene.ScrollSnap.OnBeginDrag();
            // The drag distance is the pages to move times the page width. Going from page 0 to
            // page 1 drags by -PageWidth.
            this.scene.ScrollSnap.OnDrag((this.scene.ScrollSnap.CurrentPage - page) * SkinScene.PageWidth);
            this.scene.ScrollSnap.OnEndDrag();
        }

        [Fact]
        public void ANewColourPaidByAVideoIsUnlockedAfterTheSpin()
        {
            Start();
            this.scene.CarsOfPage()[2].OnClick();
            this.scene.NewColorButton.OnClick();
            Host.Run(3f);
            // During the spin the show room guard blocks taps and the model stays Red. At 4.2
            // seconds in total, Blue (colour 1) is unlocked and selected.
            Assert.True(this.scene.ShowRoomGuard.gameObject.activeSelf);
            Assert.Equal("Cabrio Red", SkinScene.CarUnder(this.scene.Model));
            Host.Run(1.2f);

            Assert.False(this.scene.ShowRoomGuard.gameObject.activeSelf);
            Assert.Equal("Cabrio Blue", SkinScene.CarUnder(this.scene.Model));
            Assert.Equal(1, this.scene.ColorButtons.CurrentColorId);
            Assert.Equal(new[] { true, true, false }, this.scene.ColorButtonList().Select(b => b.interactable));
            Assert.True(this.scene.NewColorButton.gameObject.activeSelf);
        }

        [Fact]
        public void ASkinIdInTwoGroupsStaysTwoCarsForSelectionColoursAndUnlocks()
        {
            this.scene = SkinScene.Load();
            // The first car of group 1 is given id 1, the same id as Coupe in group 0. The rest of
            // the test checks that selection, colours and unlocks keep the two cars apart.
            SkinDataManager.Instance.MySkinTableList[1].skinList[0].id = 1;
            this.scene.Consent.Decide(true);
            this.scene.StartGame();
            this.scene.CarsOfPage()[1].OnClick();
            this.scene.NewColorButton.OnClick();
            Host.Run(4.5f);
            Assert.Equal("Coupe Blue", SkinScene.CarUnder(this.scene.Model));

            Swipe(1);
            this.scene.CarsOfPage()[0].OnClick();
            Host.Run(0.5f);
            Assert.Equal("Racer Red", SkinScene.CarUnder(this.scene.Model));
            Assert.Equal(new[] { true, false, false }, this.scene.ColorButtonList().Select(b => b.interactable));
            for (int i = 0; i < 2; i++)
            {
                this.scene.RandomButton.OnClick();
                Host.Run(6f);
            }
            Swipe(0);
            // Page 0 still has only the default car unlocked, so the unlocks on page 1 left Coupe
            // alone even though it shares id 1.
            Assert.Equal(new[] { true, false, false }, this.scene.CarsOfPage().Select(c => c.IsUnlocked));
        }

        [Fact]
        public void ADragSnapsToAPageWithinThePages()
        {
            Start();
            this.scene.ScrollSnap.OnBeginDrag();
            // A drag of -5000, far past the end, snaps to the last page, 2, and only that page's
            // tab dot is lit.
            this.scene.ScrollSnap.OnDrag(-5000f);
            this.scene.ScrollSnap.OnEndDrag();

            Assert.Equal(2, this.scene.ScrollSnap.CurrentPage);
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => this.scene.TabDot.GetChild(i).GetChild(0).gameObject.activeSelf));
            Assert.Equal("Pickup", this.scene.CarsOfPage()[0].MySkinInfo.name);
        }

        [Theory]
        [InlineData(160f, 400, 32f)]
        [InlineData(160f, 1920, 90f)]
        [InlineData(420f, 1920, 236.25f)]
        [InlineData(0f, 1920, 90f)]
        public void TheBannerAreaHeightFollowsTheScreen(float dpi, int height, float expected)
        {
            Screen.dpi = dpi;
            Screen.height = height;
            Start();

            Assert.Equal(expected, ((RectTransform)this.scene.BannerArea.transform).sizeDelta.y);
            Assert.True(this.scene.BannerArea.gameObject.activeSelf);
        }

        [Fact]
        public void TheBannerAreaIsHiddenForAnOwnedNoAdsProduct()
        {
            // Owning the no-ads product's receipt before start hides the banner area.
            AppStore.GiveReceipt("trafficrun-noads");
            Start();

            Assert.False(this.scene.BannerArea.gameObject.activeSelf);
        }
    }
}
