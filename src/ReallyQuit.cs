using UnityEngine;

public class ReallyQuit : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Application.Quit does nothing in the editor, so the log shows the call was made.
	/// </summary>
	public void OnQuit()
	{
		Debug.Log("Quit Game");
		Application.Quit();
	}

	/// <summary>
	/// The dialog is hidden rather than destroyed, so it can be shown again.
	/// </summary>
	public void OnClose()
	{
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		this.gameObject.SetActive(false);
	}

}
