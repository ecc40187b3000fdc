using UnityEngine;

public class EnemyGroups : ScriptableObject
{
    public EnemyGroupsData[] dataArray;
}
