/*
 * Stores the player's chosen skin and the colour unlocks of each skin in encrypted PlayerPrefs,
 * and looks skins up in the SkinTable assets. The chosen group, skin and colour live in one
 * SkinData under the "Skin" key. Each skin's colour flags live in a SkinSaveData under
 * "Skin_<group number>_<skin id>", so Sports skin 4 uses "Skin_1_4". Load runs on Awake and fills
 * both current records, writing defaults when nothing is stored. LoadSkinSaveData and
 * UnlockNewColor replace CurrentSkinSaveData, which HasLockedColor then reads, and whole-skin
 * unlocks are separate encrypted bools under keys the caller gives.
 */
using System.Collections.Generic;
using UnityEngine;
using HyperCasual;
using HyperCasual.IOUtility;
using HyperCasual.User;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>
/// Holds the current selection. With nothing saved it is the Skin group, skin 0, colour 0.
/// </summary>
[System.Serializable]
public class SkinData {
    public GroupType groupType;
    public int skinId;
    public int colorId;

    public SkinData() {
        groupType = GroupType.Skin;
        skinId = 0;
        colorId = 0;
    }

    public SkinData(GroupType type, int id, int cId = 0) {
        groupType = type;
        skinId = id;
        colorId = cId;
    }
}

public class SkinDataManager : Dralavel.SingletonMonoBehaviour<SkinDataManager> {
    [System.Serializable]
    public class SkinSaveData {
        public GroupType groupType;
        public int skinId;
        public List<bool> unlockList;

        public SkinSaveData() {
            skinId = 0;
            unlockList = new List<bool>();
        }

        /// <summary>
        /// Colour 0 always starts unlocked, and isUnlockAll unlocks every colour. colorCount must
        /// be at least 1, or the write to index 0 throws. For example, (Skin, 5, 3) gives [true,
        /// false, false].
        /// </summary>
        public SkinSaveData(GroupType type, int id, int colorCount, bool isUnlockAll = false) {
            groupType = type;
            skinId = id;
            unlockList = new List<bool>();
            for (int i = 0; i < colorCount; ++i)
                unlockList.Add(false);
            unlockList[0] = true;
            if (isUnlockAll) {
                for (int i = 0; i < colorCount; ++i)
                    unlockList[i] = true;
            }
        }
    }

    [SerializeField]
    private List<SkinTable> skinTableList;

    private SkinData CurrentSkinData { get; set; }
    public SkinSaveData CurrentSkinSaveData { get; private set; }

    private const string PlayerSkinKey = "PlayerSkin";
    private const string SkinKey = "Skin";
    /// <summary>
    /// Skin names matching an entry here count as unlocked with no save, both as whole skins and
    /// for all their colours in a new record.
    /// </summary>
    private readonly string[] DefaultUnlockSkinKeys = { "DefaultCar" };

    public List<SkinTable> MySkinTableList {
        get {
            return skinTableList;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        SetParent(Dralavel.GameStructure.Type.Manager);
        Load();
    }

    private void Load() {
        // Runs once per instance: after the first load, later calls return at once.
        if (CurrentSkinData != null)
            return;
        CurrentSkinData = PlayerPrefs.LoadEncryptedObject<SkinData>(SkinKey);
        if (CurrentSkinData == null) {
            CurrentSkinData = new SkinData();
            PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
        }

        CurrentSkinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + (int)CurrentSkinData.groupType + "_" + CurrentSkinData.skinId);
        if (CurrentSkinSaveData == null) {
            // A missing colour record is built from the current skin's colour count and saved
            // straight away. The skin's info must exist, or reading info.skins throws a
            // NullReferenceException.
            var info = GetCurrentSkinInfo();
            CurrentSkinSaveData = new SkinSaveData(CurrentSkinData.groupType, CurrentSkinData.skinId, info.skins.Count, IsDefaultUnlock(info.name));
            PlayerPrefs.SaveEncryptedObject("Skin_" + (int)CurrentSkinData.groupType + "_" + CurrentSkinData.skinId, CurrentSkinSaveData);
        }
    }

    /// <summary>
    /// Searches only the first table of the requested group. Returns null when no table has the
    /// group or that table lacks the id.
    /// </summary>
    public SkinInfo GetInfo(GroupType type, int skinId) {
        for (int i = 0; i < skinTableList.Count; ++i) {
            if (skinTableList[i].groupType != type)
                continue;
            return skinTableList[i].GetInfo(skinId);
        }
        return null;
    }

    public SkinInfo GetCurrentSkinInfo() {
        // Calls Load again if called before Awake has loaded the data.
        if (CurrentSkinData == null)
            Load();
        for (int i = 0; i < skinTableList.Count; ++i) {
            if (skinTableList[i].groupType != CurrentSkinData.groupType)
                continue;
            return skinTableList[i].GetInfo(CurrentSkinData.skinId);
        }
        return null;
    }

    public GameObject GetCurrentSkin() {
        if (CurrentSkinData == null)
            Load();
        for (int i = 0; i < skinTableList.Count; ++i) {
            if (skinTableList[i].groupType != CurrentSkinData.groupType)
                continue;
            // SkinTable.GetSkin clamps the colour to the last prefab, so a saved colour past the
            // end still yields a model.
            return skinTableList[i].GetSkin(CurrentSkinData.skinId, CurrentSkinData.colorId);
        }
        return null;
    }

    /// <summary>
    /// Returns false without saving when group, skin and colour all match. Otherwise the stored
    /// record is changed in place and written back.
    /// </summary>
    public bool UpdateCurrentSkin(SkinData data) {
        if (CurrentSkinData.groupType == data.groupType && CurrentSkinData.skinId == data.skinId && CurrentSkinData.colorId == data.colorId)
            return false;
        CurrentSkinData.groupType = data.groupType;
        CurrentSkinData.skinId = data.skinId;
        CurrentSkinData.colorId = data.colorId;
        PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
        return true;
    }

    /// <summary>
    /// Returns false if already unlocked, by saved flag or default name. Otherwise it saves the
    /// flag, logs the key and returns true.
    /// </summary>
    public bool Unlock(string key, string skinName) {
        if (IsUnlocked(key, skinName))
            return false;
        PlayerPrefs.SaveEncryptedBool(key, true);
        InGameItemLogger.Instance.GetSkin(key);
        return true;
    }

    /// <summary>
    /// Loads a skin's colour record and makes it the current one. With no saved record, a fresh one
    /// is built and made current but not written here. Here the table is picked by using the group
    /// number as a list index, and null comes back when that table lacks the id.
    /// </summary>
    public SkinSaveData LoadSkinSaveData(GroupType type, int skinId, string key, string skinName) {
        var skinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + (int)type + "_" + skinId);
        if (skinSaveData == null) {
            var info = skinTableList[((int)type)].GetInfo(skinId);
            if (info == null)
                return null;
            return CurrentSkinSaveData = new SkinSaveData(type, skinId, info.skins.Count, IsDefaultUnlock(skinName));
        }
        var skin = GetInfo(type, skinId);
        // Skins that gained colours after their record was saved get padded. A record with 2 flags
        // for a skin with 4 prefabs gains two false entries and is saved again.
        if (skinSaveData.unlockList.Count < skin.skins.Count) {
            int count = skin.skins.Count - skinSaveData.unlockList.Count;
            for (int i = 0; i < count; ++i)
                skinSaveData.unlockList.Add(false);
            PlayerPrefs.SaveEncryptedObject("Skin_" + (int)type + "_" + skinId, skinSaveData);
        }
        CurrentSkinSaveData = skinSaveData;
        return skinSaveData;
    }

    /// <summary>
    /// Marks one colour of a skin as unlocked and saves the record. null means either that the skin
    /// is unknown or that the colour was already unlocked, and the return value doesn't tell these
    /// apart.
    /// </summary>
    public SkinSaveData UnlockNewColor(GroupType type, int skinId, string skinName, int colorId = 0) {
        var skinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>("Skin_" + (int)type + "_" + skinId);
        if (skinSaveData == null) {
            var info = GetInfo(type, skinId);
            if (info == null)
                return null;
            skinSaveData = new SkinSaveData(type, skinId, info.skins.Count, IsDefaultUnlock(skinName));
        }
        // Grows the list to cover colorId. With 3 flags and colorId 4, count is 4 - 3 + 1 = 2,
        // giving 5 flags.
        if (skinSaveData.unlockList.Count <= colorId) {
            int count = colorId - skinSaveData.unlockList.Count + 1;
            for (int i = 0; i < count; ++i)
                skinSaveData.unlockList.Add(false);
        }
        if (skinSaveData.unlockList[colorId])
            return null;
        skinSaveData.unlockList[colorId] = true;
        PlayerPrefs.SaveEncryptedObject("Skin_" + (int)type + "_" + skinId, skinSaveData);
        // Logged only when a colour is newly unlocked.
        InGameItemLogger.Instance.GetSkin("NewColor_" + skinId + "_" + colorId);
        CurrentSkinSaveData = skinSaveData;
        return skinSaveData;
    }

    /// <summary>
    /// Returns true if any colour of the current record is still locked. An empty list gives false.
    /// </summary>
    public bool HasLockedColor() {
        var flagList = CurrentSkinSaveData.unlockList;
        for (int i = 0; i < flagList.Count; ++i) {
            if (!flagList[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// With no saved flag, default names count as unlocked.
    /// </summary>
    public bool IsUnlocked(string key, string skinName) {
        bool defaultFlag = IsDefaultUnlock(skinName);
        return PlayerPrefs.LoadEncryptedBool(key, defaultFlag);
    }

    private bool IsDefaultUnlock(string uniqueKey) {
        // Compares with an exact, case-sensitive string match.
        for (int i = 0; i < DefaultUnlockSkinKeys.Length; ++i) {
            if (DefaultUnlockSkinKeys[i] == uniqueKey)
                return true;
        }
        return false;
    }
}
