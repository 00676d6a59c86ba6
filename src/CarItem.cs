using UnityEngine;

/// <summary>
/// One car of a skin page: a lock mark while locked, a frame while selected, and a tap that selects it.
/// </summary>
public class CarItem : MonoBehaviour {
    [SerializeField]
    private GameObject lockMark;
    [SerializeField]
    private GameObject selectFrame;

    private System.Action<CarItem> onSelect;

    public SkinInfo MySkinInfo { get; private set; }
    public GroupType MyGroupType { get; private set; }

    private string UnlockKey {
        get {
            return "UnlockSkin_" + (int)MyGroupType + "_" + MySkinInfo.id;
        }
    }

    public SkinDataManager.SkinSaveData MySkinSaveData {
        get {
            return SkinDataManager.Instance.LoadSkinSaveData(MyGroupType, MySkinInfo.id, UnlockKey, MySkinInfo.name);
        }
    }

    public bool IsUnlocked {
        get {
            return SkinDataManager.Instance.IsUnlocked(UnlockKey, MySkinInfo.name);
        }
    }

    public void Prepare(SkinInfo info, GroupType type, System.Action<CarItem> onSelect) {
        MySkinInfo = info;
        MyGroupType = type;
        this.onSelect = onSelect;
        lockMark.SetActive(!IsUnlocked);
        selectFrame.SetActive(false);
    }

    public void OnClick() {
        onSelect(this);
    }

    public bool Unlock() {
        bool ret = SkinDataManager.Instance.Unlock(UnlockKey, MySkinInfo.name);
        lockMark.SetActive(!IsUnlocked);
        return ret;
    }

    public void OnSelect() {
        selectFrame.SetActive(true);
    }

    public void OnCancel() {
        selectFrame.SetActive(false);
    }

    /// <summary>
    /// Unlocks the first locked colour and returns its index, or -1 when none was unlocked.
    /// </summary>
    public int UnlockNewColor() {
        int colorId = MySkinSaveData.unlockList.IndexOf(false);
        if (colorId < 0)
            return -1;
        if (SkinDataManager.Instance.UnlockNewColor(MyGroupType, MySkinInfo.id, MySkinInfo.name, colorId) == null)
            return -1;
        return colorId;
    }
}
