using UnityEngine;
using HyperCasual.Ads;

/// <summary>
/// Shown while the selected skin has a locked colour; a rewarded video unlocks one.
/// </summary>
public class NewColorButton : Dralavel.ImageParts {
    [SerializeField]
    private SkinList skinList;

    public void UpdateState(SkinDataManager.SkinSaveData saveData) {
        if (SkinDataManager.Instance.HasLockedColor())
            Activate();
        else
            Deactivate();
    }

    public void OnClick() {
        AdManager.Instance.ShowRewardBasedVideo(reward => skinList.UnlockNewColorByAds());
    }
}
