/*
 * Logs a fixed label at start, then whether Unity reports this run as a debug build.
 */
using UnityEngine;

public class ConfigManagerTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Debug.Log("ConfigManagerTest: " + "UNITY_ANDROID");

        if (Debug.isDebugBuild) {
			Debug.Log("Unity: This is a debug build");
		}
		else {
			Debug.Log("Unity: This is not a debug build");
		}
	}
}
