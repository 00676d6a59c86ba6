/*
 * Tests what the skin data manager saves and reports after a fresh SkinScene load. It covers the
 * defaults written on first start, then how the current skin, skin unlocks and colour unlocks are
 * stored and logged. HyperCasual's PlayerPrefs is aliased as SavedPrefs to read the encrypted
 * records, while Unity's PlayerPrefs reads the raw strings.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using SavedPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Tests
{
    public class SkinDataManagerTests
    {
        readonly SkinDataManager data;

        public SkinDataManagerTests()
        {
            Scene.Reset();
            // Loading the scene makes SkinDataManager.Instance available, and on this fresh start
            // the default records are in place afterwards.
            SkinScene.Load();
            this.data = SkinDataManager.Instance;
        }

        [Fact]
        public void TheFirstStartSavesTheDefaultsEncryptedWithDefaultCarUnlocked()
        {
            // The raw Skin string must not show the field name, which shows the record is not
            // stored as readable text.
            Assert.DoesNotContain("skinId", PlayerPrefs.GetString("Skin"));
            Assert.Equal(0, SavedPrefs.LoadEncryptedObject<SkinData>("Skin").skinId);
            // Per-car records use the key Skin_<group>_<skin id>, here group 0 and skin 0. The
            // default car starts with all three colours unlocked.
            Assert.Equal(new[] { true, true, true }, SavedPrefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_0_0").unlockList);
            Assert.Equal("DefaultCar", this.data.GetCurrentSkinInfo().name);
            Assert.True(this.data.IsUnlocked("UnlockSkin_0", "DefaultCar"));
            Assert.False(this.data.IsUnlocked("UnlockSkin_1", "Coupe"));
            Assert.Equal("DefaultCar Red", this.data.GetCurrentSkin().name);
        }

        [Fact]
        public void UpdateCurrentSkinSavesOnlyAChange()
        {
            // A default SkinData equals the current choice, so false is returned. A new Sports
            // choice with colour 2 is a change, so it is saved and true is returned.
            Assert.False(this.data.UpdateCurrentSkin(new SkinData()));
            Assert.True(this.data.UpdateCurrentSkin(new SkinData(GroupType.Sports, 3, 2)));

            var saved = SavedPrefs.LoadEncryptedObject<SkinData>("Skin");
            Assert.Equal(GroupType.Sports, saved.groupType);
            Assert.Equal(2, saved.colorId);
            Assert.Equal("Racer Green", this.data.GetCurrentSkin().name);
        }

        [Fact]
        public void UnlockIsTrueOnceAndLogged()
        {
            // Unlock returns true only on the first call for a skin, and the already unlocked
            // default car returns false. The single true unlock sends one Facebook event, with the
            // unlock key as content id, and one Firebase get_skin event.
            Assert.True(this.data.Unlock("UnlockSkin_1", "Coupe"));
            Assert.False(this.data.Unlock("UnlockSkin_1", "Coupe"));
            Assert.False(this.data.Unlock("UnlockSkin_0", "DefaultCar"));

            Assert.True(this.data.IsUnlocked("UnlockSkin_1", "Coupe"));
            Assert.Equal("UnlockSkin_1", Facebook.Unity.FB.Received.Single().Parameters["fb_content_id"]);
            Assert.Equal(new[] { "get_skin" }, Scene.FirebaseEventNames());
        }

        [Fact]
        public void LoadSkinSaveDataPadsAShortListAndMakesItCurrent()
        {
            // This stored record lists one colour. Loading pads it with false up to the car's
            // three colours and writes it back.
            SavedPrefs.SaveEncryptedObject("Skin_0_2", new SkinDataManager.SkinSaveData { skinId = 2, unlockList = new List<bool> { true } });

            var loaded = this.data.LoadSkinSaveData(GroupType.Skin, 2, "UnlockSkin_2", "Cabrio");

            Assert.Equal(new[] { true, false, false }, loaded.unlockList);
            Assert.Equal(3, SavedPrefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_0_2").unlockList.Count);
            Assert.Same(loaded, this.data.CurrentSkinSaveData);
            Assert.True(this.data.HasLockedColor());
        }

        [Fact]
        public void UnlockNewColorGrowsTheListAndRefusesASecondUnlock()
        {
            // Colour 3 lies past Coupe's three colours, so the list grows to four entries, [true,
            // false, false, true], with the gap left locked. Repeating the same unlock returns
            // null and logs nothing.
            var unlocked = this.data.UnlockNewColor(GroupType.Skin, 1, "Coupe", 3);

            Assert.Equal(new[] { true, false, false, true }, unlocked.unlockList);
            Assert.Null(this.data.UnlockNewColor(GroupType.Skin, 1, "Coupe", 3));
            Assert.Equal(new[] { "get_skin" }, Scene.FirebaseEventNames());
            // The get_skin value for a colour unlock is NewColor_<skin id>_<colour id>, here
            // NewColor_1_3.
            Assert.Equal("NewColor_1_3", AnalyticsValue());
            this.data.UnlockNewColor(GroupType.Skin, 1, "Coupe", 1);
            this.data.UnlockNewColor(GroupType.Skin, 1, "Coupe", 2);
            // Unlocking colours 1 and 2 fills the gaps, so no locked colour is left.
            Assert.False(this.data.HasLockedColor());
        }

        [Fact]
        public void GetSkinClampsTheColourAndMissesUnknownIds()
        {
            var table = this.data.MySkinTableList[(int)GroupType.Truck];

            // Colour 7 is out of range and is clamped, so skin 5 still yields Pickup Blue. The
            // Truck table has no id 0, so both lookups give null.
            Assert.Equal("Pickup Blue", table.GetSkin(5, 7).name);
            Assert.Null(table.GetSkin(0));
            Assert.Null(this.data.GetInfo(GroupType.Truck, 0));
        }

        static object AnalyticsValue()
        {
            return Firebase.Analytics.FirebaseAnalytics.Received.Single().Value[0].Value;
        }
    }
}
