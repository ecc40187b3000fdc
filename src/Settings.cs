using UnityEngine;

public class Settings : ScriptableObject
{
    public SettingsData[] dataArray;
}
