using UnityEngine;

public class CarSkin : MonoBehaviour {
    /// <summary>
    /// Marks this instance as the showroom's replica.
    /// </summary>
    public void BecomeReplica() {
        gameObject.AddComponent<SkinReplica>();
    }
}
