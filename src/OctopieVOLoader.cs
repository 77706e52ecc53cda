/*
 * Loads the voice-over manager prefab from Resources on Awake and parents the instance under this
 * object.
 */
using UnityEngine;

public class OctopieVOLoader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		LoadOctopieVO ();
	}

	private void LoadOctopieVO() {
		Object octopieVO = Resources.Load ("Audio/OctopieVOManager");
		GameObject voManager = Instantiate (octopieVO) as GameObject;
		voManager.transform.parent = transform;
	}
}
