using UnityEngine;

public class Enemies : ScriptableObject
{
    public EnemiesData[] dataArray;
}
