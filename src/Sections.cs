using UnityEngine;

public class Sections : ScriptableObject
{
    public SectionsData[] dataArray;
}
