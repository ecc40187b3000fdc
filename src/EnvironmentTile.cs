/*
 * Stores a public length value for one environment tile object.
 */
using UnityEngine;

public class EnvironmentTile : MonoBehaviour
{
   public float length;
}
