using UnityEngine;
using HyperCasual.Ads;

/// <summary>
/// A rewarded video pays for a random unlock on the current page; no tap is taken until it is paid.
/// </summary>
public class UnlockRandomButton : Dralavel.ImageParts {
    [SerializeField]
    private SkinList skinList;

    private bool isPaying;

    public void OnClick() {
        if (isPaying)
            return;
        isPaying = true;
        AdManager.Instance.ShowRewardBasedVideo(reward => skinList.StartRandomUnlock(), error => isPaying = false);
    }

    public void OnPaid() {
        isPaying = false;
    }

    public void UpdateState() {
        if (skinList.CanRandomUnlock())
            Activate();
        else
            Deactivate();
    }
}
