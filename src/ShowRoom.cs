/*
 * Shows a car skin on a turntable: the showroom transform spins slowly, the model holder pulses,
 * and a prefab for the chosen skin and colour is instantiated under the holder. UpdateModel,
 * ShowNewSkin, ChangeColor and ChangeNewColor each destroy the previous instance before making a
 * new one, so modelTrans holds at most one copy. currentInfo and colorId hold the skin and colour
 * on show. ChangeColor and ChangeNewColor read currentInfo, so Prepare, UpdateModel or ShowNewSkin
 * must run first. ChangeNewColor swaps the model only after a two-second speeding spin, and a
 * guard window stays active for that spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowRoom : Dralavel.MapObject {
    [SerializeField]
    private Transform pedestalTrans;
    [SerializeField]
    private Dralavel.MapObject model;
    [SerializeField]
    private Dralavel.BaseEffect praiseEffect;

    private Transform modelTrans;
    private SkinInfo currentInfo;
    private int colorId;

    [SerializeField]
    private Dralavel.ImageParts guardWindow;
    private Coroutine rollCor;
    private Coroutine playCor;
    [SerializeField]
    private AnimationCurve newColorCurve;

    public void Prepare(SkinInfo currentSkin) {
        UpdateModel(currentSkin);
    }

    /// <summary>
    /// Both coroutines loop forever, and only Hide stops them.
    /// </summary>
    public override void Show() {
        rollCor = StartCoroutine(Roll());
        playCor = StartCoroutine(Idling());
    }

    public override void Hide() {
        if (rollCor != null)
            StopCoroutine(rollCor);
        if (playCor != null)
            StopCoroutine(playCor);
    }

    /// <summary>
    /// Spins this showroom about its local up axis at 20 degrees per second. The yield comes first,
    /// so nothing turns in the frame Show is called.
    /// </summary>
    private IEnumerator Roll() {
        var upVec = Vector3.up;
        var trans = transform;
        while (true) {
            yield return null;
            trans.Rotate(upVec * Time.deltaTime * 20f);
        }
    }

    private IEnumerator Idling() {
        var baseScale = Vector3.one;
        // One wait object is reused by every loop. Every 0.25 seconds a new scale change from unit
        // scale to 1.05 high is requested, with 0.3 passed as its duration.
        var interval = new WaitForSeconds(0.25f);
        while (true) {
            model.ChangeScale(baseScale, baseScale + Vector3.up * 0.05f, 0.3f);
            yield return interval;
        }
    }

    /// <summary>
    /// Resets to colour 0 of the given skin, then lifts the holder.
    /// </summary>
    public void UpdateModel(SkinInfo info) {
        currentInfo = info;
        colorId = 0;
        if (modelTrans != null)
            Destroy(modelTrans.gameObject);
        modelTrans = Instantiate(info.skins[colorId]).transform;
        // SetParent keeps the world pose, so the local position, rotation and scale are set
        // afterwards to place the copy 0.1 above the holder's origin.
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    /// <summary>
    /// Does the same rebuild as UpdateModel, but ends with a scale change of the holder to 1.5 and
    /// the praise effect instead of the small lift.
    /// </summary>
    public void ShowNewSkin(SkinInfo info) {
        currentInfo = info;
        colorId = 0;
        if (modelTrans != null)
            Destroy(modelTrans.gameObject);
        modelTrans = Instantiate(info.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();

        model.ChangeScale(Vector3.one, Vector3.one * 1.5f, 0.5f);
        praiseEffect.Play();
    }

    public void ChangeColor(int colorId) {
        // Picking the colour already shown only replays the lift and keeps the instance.
        if (this.colorId == colorId) {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }
        this.colorId = colorId;
        if (modelTrans != null)
            Destroy(modelTrans.gameObject);
        // Uses the skin stored by the last UpdateModel or ShowNewSkin. colorId must be a valid
        // index into its skins list.
        modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
        modelTrans.SetParent(model.transform);
        modelTrans.transform.localPosition = Vector3.up * 0.1f;
        modelTrans.transform.localRotation = Quaternion.identity;
        modelTrans.transform.localScale = Vector3.one;
        modelTrans.GetComponent<CarSkin>().BecomeReplica();
        model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
    }

    public void ChangeNewColor(int colorId, System.Action<int> onFinish) {
        if (this.colorId == colorId) {
            model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
            return;
        }
        // colorId is stored before the spin ends, so a second call with the same id during the
        // spin only lifts the model.
        this.colorId = colorId;
        guardWindow.Activate();
        // The model is replaced only inside this callback, once the spin has finished, and the
        // guard window goes off first.
        StartCoroutine(NewColorAction(2f, () => {
            guardWindow.Deactivate();
            if (modelTrans != null)
                Destroy(modelTrans.gameObject);
            modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
            modelTrans.SetParent(model.transform);
            modelTrans.transform.localPosition = Vector3.up * 0.1f;
            modelTrans.transform.localRotation = Quaternion.identity;
            modelTrans.transform.localScale = Vector3.one;
            modelTrans.GetComponent<CarSkin>().BecomeReplica();
            praiseEffect.Play();
            // Hands the unlocked colour id back to the caller once the new model is in place.
            onFinish(colorId);
        }));
    }

    /// <summary>
    /// Spins the showroom for duration seconds, speeding up from 20 to 3000 degrees per second as
    /// shaped by newColorCurve. For example, with duration 2, rate is 0.5 after 1 second; if the
    /// curve gives 0.25 there, the speed is 20 + 0.25 × 2980 = 765 degrees per second.
    /// </summary>
    private IEnumerator NewColorAction(float duration, System.Action onFinish) {
        var trans = transform;
        var upVec = Vector3.up;
        float timer = 0f;
        float rate = 0f;
        int startSpeed = 20;
        int endSpeed = 3000;
        while (rate < 1f) {
            timer += Time.deltaTime;
            // Clamping ends the loop on the first frame where timer reaches duration, after one
            // last rotation at the curve's end value.
            rate = Mathf.Clamp01(timer / duration);
            float animeRate = newColorCurve.Evaluate(rate);
            trans.Rotate(upVec * Time.deltaTime * Mathf.Lerp(startSpeed, endSpeed, animeRate));
            yield return null;
        }
        if (onFinish != null)
            onFinish();
    }
}
