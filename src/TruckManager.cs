/*
 * Forwards equip, replay and tire calls to every TruckEquipManager in its inspector array.
 */
using UnityEngine;

public class TruckManager : MonoBehaviour {

    [SerializeField]
    private TruckEquipManager[] mTruckManagers = null;

	// Use this for initialization
	void Start () {
	
	}
	
    /// <summary>
    /// Unlike TruckEquipManager.EquipItem, this sets only the slot's models and leaves the tires
    /// alone; managers whose dictionary is not built yet are skipped.
    /// </summary>
    public void EquipItem(UnlockManager.TruckUnlockSlots i_slot, UnlockManager.TruckUnlockables i_item)
    {
        for (int i = 0; i < mTruckManagers.Length; i++)
        {
            if (mTruckManagers[i].SlotParts == null)
            {
                continue;
            }

            if (mTruckManagers[i].SlotParts.ContainsKey(i_slot))
            {
                mTruckManagers[i].SlotParts[i_slot].SetEquipItem(i_item);
            }
        }
    }

    public void EquipFromManager()
    {
        for (int i = 0; i < mTruckManagers.Length; i++)
        {
            mTruckManagers[i].EquipFromManager();
        }
    }

    public void UpdateTires(UnlockManager.TruckUnlockables i_item)
    {
        for (int i = 0; i < mTruckManagers.Length; i++)
        {
            // Applies the same tire item to every truck.
            mTruckManagers[i].SetTires(i_item);
        }
    }
}
