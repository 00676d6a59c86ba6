using System.Collections.Generic;
using UnityEngine;
using Dralavel;

/// <summary>
/// One dot per page; the dot prefab's first child is the mark of the current page.
/// </summary>
public class TabDot : Spawner {
    private readonly List<GameObject> dots = new List<GameObject>();

    public void Prepare(int count) {
        for (int i = 0; i < count; ++i)
            dots.Add(Spawn());
    }

    public void UpdateState(int index) {
        for (int i = 0; i < dots.Count; ++i)
            dots[i].transform.GetChild(0).gameObject.SetActive(i == index);
    }
}
