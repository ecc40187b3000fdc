/*
 * Serializable bundle of five integer indices for category, item, subitem, playlist and
 * playlist-entry positions.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AudioController_CurrentInspectorSelection
{
	public int currentCategoryIndex;
	public int currentItemIndex;
	public int currentSubitemIndex;
	public int currentPlaylistEntryIndex;
	public int currentPlaylistIndex;
}
