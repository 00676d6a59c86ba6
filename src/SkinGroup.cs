/*
 * Builds one page of car items from a SkinTable and runs a random-unlock roulette over that page's
 * locked items. Prepare must run first, because every other method reads the list it fills.
 * RandomUnlock highlights locked items in turn, slowing down as it goes, then unlocks the one it
 * stops on and hands it to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dralavel;
using DG.Tweening;

public class SkinGroup : MonoBehaviour {
    [SerializeField]
    private Spawner spawner;

    private List<CarItem> carItemList;

    public void Prepare(SkinTable table, System.Action<CarItem> onSelect) {
        carItemList = new List<CarItem>();

        // Resets the spawned page to z 0, unit scale and no rotation before filling it.
        var rect = GetComponent<RectTransform>();
        var pos = rect.anchoredPosition3D;
        pos.z = 0f;
        rect.anchoredPosition3D = pos;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        for (int i = 0, cnt = table.SkinCount; i < cnt; ++i) {
            var item = spawner.Spawn().GetComponent<CarItem>();
            var info = table.skinList[i];
            item.Prepare(info, table.groupType, onSelect);
            carItemList.Add(item);
        }
    }

    /// <summary>
    /// Does nothing when every item is already unlocked. onSuccess runs only when the final item's
    /// Unlock returns true.
    /// </summary>
    public IEnumerator RandomUnlock(System.Action<CarItem> onSuccess) {
        var lockSkinList = carItemList.Where(n => !n.IsUnlocked).ToList();
        int max = lockSkinList.Count;
        if (max == 0)
            yield break;
        // Unity's integer Random.Range excludes the upper bound, so this gives 18 to 20 flashes.
        int flashCount = Random.Range(18, 21);
        yield return null;

        lockSkinList = lockSkinList.OrderBy(a => System.Guid.NewGuid()).ToList();
        CarItem prevItem = null;
        int idx = 0;
        for (int i = 0; i < flashCount; ++i) {
            if (prevItem != null) {
                prevItem.OnCancel();
            }
            idx = i % max;
            lockSkinList[idx].OnSelect();
            prevItem = lockSkinList[idx];
            // Reshuffles each time the index wraps back to 0 after the first pass, so every cycle
            // visits the locked items in a new order.
            if (0 < i && idx == 0)
                lockSkinList = lockSkinList.OrderBy(a => System.Guid.NewGuid()).ToList();

            // The wait per flash grows from 4 to 9 frames. With 20 flashes, flashes 0–7 wait 4
            // frames, 8–11 wait 5, 12–15 wait 6 and 16–19 wait 9, for 112 frames in all.
            float rate = (float)i / flashCount;
            if (rate < 0.4f) {
                for (int j = 0; j < 4; ++j)
                    yield return null;
            } else if (rate < 0.6f) {
                for (int j = 0; j < 5; ++j)
                    yield return null;
            } else if (rate < 0.8f) {
                for (int j = 0; j < 6; ++j)
                    yield return null;
            } else {
                for (int j = 0; j < 9; ++j)
                    yield return null;
            }
        }
        prevItem.OnCancel();
        // flashCount is at least 18, so prevItem is always set here. The final pick continues the
        // cycle: with 5 locked items and 19 flashes it is index 19 % 5 = 4 of the current shuffle.
        idx = flashCount % max;
        lockSkinList[idx].OnSelect();
        prevItem = lockSkinList[idx];

        bool isSuccess = lockSkinList[idx].Unlock();
        if (!isSuccess)
            yield break;
        onSuccess(lockSkinList[idx]);
    }

    public bool CanRandomUnlock() {
        return carItemList.FirstOrDefault(n => !n.IsUnlocked) != null;
    }

    public int GetTotalUnlockedAmount() {
        int cnt = 0;
        foreach (var item in carItemList) {
            if (item.IsUnlocked)
                ++cnt;
        }
        return cnt;
    }

    public int GetTotalItemAmount() {
        return carItemList.Count;
    }

    /// <summary>
    /// Returns the first item with that skin id, or null.
    /// </summary>
    public CarItem GetCarItem(int skinId) {
        return carItemList.FirstOrDefault(n => n.MySkinInfo.id == skinId);
    }
}
