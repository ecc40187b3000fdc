/*
 * Serializable row types for data tables. Each keeps its values in private fields marked
 * SerializeField so Unity serializes them, and exposes them through get/set properties. String and
 * int arrays start as empty arrays instead of null, so a row created in code has zero-length lists
 * until filled.
 */
using System;
using UnityEngine;


[Serializable]
public class EnemiesData
{
  [SerializeField]
  private string name;
  public string Name { get => name; set { name = value; } }
}

[Serializable]
public class EnemyGroupsData
{
  [SerializeField]
  private string enemygroupname;
  public string Enemygroupname { get => enemygroupname; set { enemygroupname = value; } }
  [SerializeField]
  private string[] enemymodels = new string[0];
  public string[] Enemymodels { get => enemymodels; set { enemymodels = value; } }
  [SerializeField]
  private int[] difficulty = new int[0];
  public int[] Difficulty { get => difficulty; set { difficulty = value; } }
}

[Serializable]
public class LevelsData
{
  /// <summary>
  /// Level id as text; the level selector parses it to an int when a level is loaded.
  /// </summary>
  [SerializeField]
  private string level;
  public string Level { get => level; set { level = value; } }
  [SerializeField]
  private string name;
  public string Name { get => name; set { name = value; } }
  /// <summary>
  /// Lines of description, joined with line breaks by the level selector for display.
  /// </summary>
  [SerializeField]
  private string[] description = new string[0];
  public string[] Description { get => description; set { description = value; } }
  [SerializeField]
  private string[] sections = new string[0];
  public string[] Sections { get => sections; set { sections = value; } }
  [SerializeField]
  private string postproeffect;
  public string Postproeffect { get => postproeffect; set { postproeffect = value; } }
  [SerializeField]
  private string[] enemies = new string[0];
  public string[] Enemies { get => enemies; set { enemies = value; } }
}

[Serializable]
public class SectionsData
{
  [SerializeField]
  private string name;
  public string Name { get => name; set { name = value; } }
  [SerializeField]
  private string prefab;
  public string Prefab { get => prefab; set { prefab = value; } }
  [SerializeField]
  private float length;
  public float Length { get => length; set { length = value; } }
}

[Serializable]
public class SettingsData
{
  [SerializeField]
  private string name;
  public string Name { get => name; set { name = value; } }
  /// <summary>
  /// Setting value kept as text whatever its type.
  /// </summary>
  [SerializeField]
  private string variablevalue;
  public string Variablevalue { get => variablevalue; set { variablevalue = value; } }
}
