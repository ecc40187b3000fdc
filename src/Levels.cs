using UnityEngine;

public class Levels : ScriptableObject
{
    public LevelsData[] dataArray;
}
