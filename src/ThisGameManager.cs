/*
 * A GameManager that exposes the player object set in the Inspector.
 */
using UnityEngine;

public class ThisGameManager : GameManager {
    [SerializeField]
    private GameObject player;

    public GameObject Player {
        get {
            return player;
        }
    }
}
