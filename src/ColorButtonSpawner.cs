/*
 * Rebuilds the colour buttons of one skin. OnSelect and OnUnlockNewColor set the current colour,
 * destroy the old buttons and spawn one per colour, tappable only where the save data's unlock
 * flag is true. A tap stores that colour as current and passes it to the callback from Prepare,
 * which must be called first.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Dralavel;

/// <summary>
/// One button per colour of the selected skin; the locked ones take no tap.
/// </summary>
public class ColorButtonSpawner : Spawner {
    private System.Action<int> onChangeColor;
    private readonly List<Button> buttons = new List<Button>();

    public int CurrentColorId { get; private set; }

    public void Prepare(System.Action<int> onChangeColor) {
        this.onChangeColor = onChangeColor;
    }

    public void OnSelect(SkinInfo info, SkinDataManager.SkinSaveData saveData) {
        CurrentColorId = 0;
        UpdateButtons(info, saveData);
    }

    public void OnUnlockNewColor(SkinInfo info, SkinDataManager.SkinSaveData saveData, int colorId) {
        CurrentColorId = colorId;
        UpdateButtons(info, saveData);
    }

    private void UpdateButtons(SkinInfo info, SkinDataManager.SkinSaveData saveData) {
        foreach (var button in buttons)
            Destroy(button.gameObject);
        buttons.Clear();
        for (int i = 0, cnt = info.skins.Count; i < cnt; ++i) {
            var button = Spawn().GetComponent<Button>();
            // Copied per iteration so each listener reports its own index.
            int colorId = i;
            button.interactable = saveData.unlockList[i];
            button.onClick.AddListener(() => OnTapColor(colorId));
            buttons.Add(button);
        }
    }

    private void OnTapColor(int colorId) {
        CurrentColorId = colorId;
        onChangeColor(colorId);
    }
}
