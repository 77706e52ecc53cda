/*
 * Adds a Cancel button to the OK dialog. Its listeners are added the same way and are cleared
 * together with the OK ones by the override.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxOkCancel : MessageBoxOk
{
	public Button mButtonCancel;

	public void AssignCancelCallback(MessageBoxCallback i_callback)
	{
		mButtonCancel.onClick.AddListener(() => { i_callback(); });
	}

	public override void UnAssignCallback()
	{
		mButtonOK.onClick.RemoveAllListeners();
		mButtonCancel.onClick.RemoveAllListeners();
	}
}
