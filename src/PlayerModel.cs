using UnityEngine;

/// <summary>
/// The player's car, built from the equipped skin from the start.
/// </summary>
public class PlayerModel : MonoBehaviour {
    private Transform modelTrans;

    void Start() {
        ChangeModel();
    }

    public void ChangeModel() {
        if (modelTrans != null)
            Destroy(modelTrans.gameObject);
        modelTrans = Instantiate(SkinDataManager.Instance.GetCurrentSkin(), transform).transform;
    }
}
