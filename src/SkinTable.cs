/*
 * Defines skin tables as assets: each table lists one group's skins, and each skin lists its
 * colour prefabs, found by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GroupType {
    Skin, Sports, Truck
}

[System.Serializable]
public class SkinInfo {
    public int id;
    public string name;
    public List<GameObject> skins;
}

[CreateAssetMenu(menuName = "traffic-run/Create SkinTable", fileName = "SkinTable")]
public class SkinTable : ScriptableObject
{
    [SerializeField]
    public GroupType groupType;
    [SerializeField, OneLine.OneLine]
    public List<SkinInfo> skinList;

    public int SkinCount {
        get {
            return skinList.Count;
        }
    }

    public SkinInfo GetInfo(int id) {
        return skinList.FirstOrDefault(n => n.id == id);
    }

    /// <summary>
    /// Colour ids past the end fall back to the last prefab. With 3 colours, colorId 5 returns
    /// index 2.
    /// </summary>
    public GameObject GetSkin(int id, int colorId = 0) {
        var info = GetInfo(id);
        if (info == null)
            return null;
        return info.skins[Mathf.Min(colorId, info.skins.Count - 1)];
    }
}
