/*
 * Drives the skin selection screen. It keeps one SkinGroup page per SkinTable in a snapping scroll
 * view, plus the ShowRoom preview, the colour buttons and the random and new-colour unlock
 * buttons. Selecting an item updates the highlight, the colour buttons and the preview, and
 * OnDecide saves the choice and refreshes the player model. A page index, a groupList index and a
 * GroupType value are used as the same number, so the tables must follow the enum's order. Random
 * and new-colour unlocks block input with guard windows while their animations run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dralavel;
using DG.Tweening;

public class SkinList : MonoBehaviour {
    [SerializeField]
    private Spawner spawner;
    [SerializeField]
    private RectTransform frameTrans;
    [SerializeField]
    private ScrollSnap scrollSnap;
    [SerializeField]
    private ShowRoom showRoom;
    [SerializeField]
    private ImageParts tapGuardWindow;
    [SerializeField]
    private UnlockRandomButton unlockRandomButton;
    [SerializeField]
    private TabDot tabDot;
    [SerializeField]
    private ColorButtonSpawner colorButtonSpawner;
    [SerializeField]
    private NewColorButton newColorButton;

    /// <summary>
    /// Holds the highlighted item, which stays null until the first selection.
    /// </summary>
    private CarItem currentSelectItem;
    private GroupType currentGroupType;

    private List<SkinGroup> groupList;

    public void Prepare(SkinInfo info) {
        groupList = new List<SkinGroup>();
        var skinTableList = SkinDataManager.Instance.MySkinTableList;
        int groupCnt = skinTableList.Count;
        for (int i = 0; i < groupCnt; ++i) {
            var group = spawner.Spawn().GetComponent<SkinGroup>();
            group.Prepare(skinTableList[i], OnSelect);
            groupList.Add(group);
        }
        // Pages open on the Skin group, index 0.
        scrollSnap.InitPages(groupCnt, (int)GroupType.Skin);
        scrollSnap.OnFinishSnap += OnFinishSnap;
        scrollSnap.OnStartDrag += OnStartDrag;
        currentGroupType = GroupType.Skin;
        tabDot.Prepare(groupCnt);
        tabDot.UpdateState((int)GroupType.Skin);
        // Colour buttons call ShowRoom.ChangeColor directly.
        colorButtonSpawner.Prepare(showRoom.ChangeColor);
        newColorButton.Deactivate();
    }

    private void OnSelect(CarItem item) {
        bool ret = UpdateCurrentSkin(item);
        if (!ret)
            return;
        currentSelectItem = item;
        showRoom.UpdateModel(item.MySkinInfo);
    }

    private bool UpdateCurrentSkin(CarItem item) {
        // Selecting the skin already selected returns false and leaves the model as it is. An id
        // can stand in another group too, so the group is compared as well.
        if (currentSelectItem != null && currentSelectItem.MySkinInfo.id == item.MySkinInfo.id && currentSelectItem.MyGroupType == item.MyGroupType)
            return false;
        if (currentSelectItem != null)
            currentSelectItem.OnCancel();
        currentSelectItem = item;
        currentSelectItem.OnSelect();
        colorButtonSpawner.OnSelect(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData);
        newColorButton.UpdateState(currentSelectItem.MySkinSaveData);
        return true;
    }

    /// <summary>
    /// Does nothing when there is no selection or the saved choice is unchanged. Otherwise it
    /// rebuilds the player's model.
    /// </summary>
    public void OnDecide() {
        if (currentSelectItem == null)
            return;
        var ret = SkinDataManager.Instance.UpdateCurrentSkin(new SkinData(currentSelectItem.MyGroupType, currentSelectItem.MySkinInfo.id, colorButtonSpawner.CurrentColorId));
        if (!ret)
            return;
        (GameManager.Instance as ThisGameManager).Player.GetComponent<PlayerModel>().ChangeModel();
    }

    public void StartRandomUnlock() {
        StartCoroutine(RandomUnlock());
    }

    private void OnStartDrag() {
    }

    /// <summary>
    /// Scrolling switches the group that the random unlock uses.
    /// </summary>
    private void OnFinishSnap(int idx) {
        currentGroupType = (GroupType)idx;
        tabDot.UpdateState(idx);
        unlockRandomButton.UpdateState();
    }

    /// <summary>
    /// The nested coroutine runs to its end before the guard window goes off. The button's OnPaid
    /// and UpdateState run even when nothing was unlocked.
    /// </summary>
    private IEnumerator RandomUnlock() {
        tapGuardWindow.Activate();
        if (currentSelectItem != null)
            currentSelectItem.OnCancel();
        yield return groupList[(int)currentGroupType].RandomUnlock((item) => {
            // Called directly instead of OnSelect, so ShowNewSkin plays its scale-up and praise
            // effect rather than the plain model swap.
            UpdateCurrentSkin(item);
            showRoom.ShowNewSkin(item.MySkinInfo);
        });
        tapGuardWindow.Deactivate();
        unlockRandomButton.OnPaid();
        unlockRandomButton.UpdateState();
    }

    public bool CanRandomUnlock() {
        return groupList[(int)currentGroupType].CanRandomUnlock();
    }

    public int GetTotalUnlockedAmount() {
        int cnt = 0;
        foreach (var group in groupList)
            cnt += group.GetTotalUnlockedAmount();
        return cnt;
    }

    public int GetTotalItemAmount() {
        int cnt = 0;
        foreach (var group in groupList)
            cnt += group.GetTotalItemAmount();
        return cnt;
    }

    public void ShowNewColor() {
        // A result of -1 or less means no colour was unlocked. currentSelectItem must already be
        // set.
        var colorId = currentSelectItem.UnlockNewColor();
        if (colorId <= -1)
            return;
        showRoom.ChangeNewColor(colorId, OnUnlockNewColor);
    }

    public void UnlockNewColorByAds() {
        SkinDataManager.SkinSaveData saveData = SkinDataManager.Instance.CurrentSkinSaveData;
        for (int i = 0; i < groupList.Count; ++i) {
            // A skin id can recur in other groups, so the group type is checked too. OnSelect
            // leaves the item as it is if it is already selected.
            CarItem foundItem = groupList[i].GetCarItem(saveData.skinId);
            if (foundItem != null && foundItem.MyGroupType == saveData.groupType) {
                OnSelect(foundItem);
            }
        }
        ShowNewColor();
        newColorButton.Deactivate();
    }

    /// <summary>
    /// Runs after the ShowRoom spin and refreshes the colour buttons and the new-colour button.
    /// </summary>
    private void OnUnlockNewColor(int colorId) {
        colorButtonSpawner.OnUnlockNewColor(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData, colorId);
        newColorButton.UpdateState(currentSelectItem.MySkinSaveData);
    }
}
