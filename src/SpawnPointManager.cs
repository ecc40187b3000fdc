/*
 * Adds each direct child of this object to the spawn point list at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPointManager : MonoBehaviour
{
    public List<GameObject> spawnpoints;

    void Start()
    {
        foreach (Transform child in transform)
        {
            spawnpoints.Add(child.gameObject);
        }
    }
}
