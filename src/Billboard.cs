using UnityEngine;

public class Billboard : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Faces the main camera every frame. This needs a camera tagged MainCamera.
        this.transform.LookAt(Camera.main.transform);
	}
}
