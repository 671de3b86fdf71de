/*
 * Builds the file URL of the streaming assets folder, ending in a slash.
 */
using UnityEngine;

public static class ResManager {

	public static string streamingAssetPath {
		get { return "file://" + Application.streamingAssetsPath + "/"; }
	}
}
