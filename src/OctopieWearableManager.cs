/*
 * Enables the wearable named by the unlockable's enum name inside the slot object indexed by the
 * slot enum's value.
 */
using UnityEngine;

public class OctopieWearableManager : WearableManager
{
    public GameObject[] mSlots;
    public void UpdateWearable(UnlockManager.OctopusUnlockables octopusUnlockable, UnlockManager.OctopusUnlockSlots octopusSlot)
    {
        EnableWearable(mSlots[(int)octopusSlot], octopusUnlockable.ToString());

    }
}
