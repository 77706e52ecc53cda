/*
 * Shows one model out of several for a single truck slot: Start maps each item to its model, and
 * SetEquipItem hides every model and activates the chosen one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TruckSlot : MonoBehaviour {

    [System.Serializable]
	public struct Slot
	{
        public GameObject Model;
        public UnlockManager.TruckUnlockables Item;
	}

	[SerializeField]
	private Slot[] mSlots = null;

	private Dictionary<UnlockManager.TruckUnlockables, GameObject> mItems = null;

	// Use this for initialization
	void Start () {
        SetupDictionary();
	}
	
    public void SetEquipItem(UnlockManager.TruckUnlockables i_item)
    {
        if (mItems == null)
        {
            return;
        }

		if(!mItems.ContainsKey(i_item))
        {
			// An unknown item falls back to Base, so the array needs a Base entry or the lookup
			// below throws.
			i_item = UnlockManager.TruckUnlockables.Base;
        }

        for (int i = 0; i < mSlots.Length; i++)
        {
            mSlots[i].Model.SetActive(false);
        }

        mItems[i_item].SetActive(true);
    }

    private void SetupDictionary()
    {
        // size of gameobject array will eventually become the dictionary's size!
        mItems = new Dictionary<UnlockManager.TruckUnlockables, GameObject>(mSlots.Length);

        // add items to dictionary
        for (int i = 0; i < mSlots.Length; i++)
        {
            // Two entries with the same Item make Add throw.
            mItems.Add(mSlots[i].Item, mSlots[i].Model);
        }
    }
}
