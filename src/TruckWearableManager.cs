/*
 * Applies a truck unlockable to one slot through the base class's EnableWearable and, for the
 * tire, roof and bumper slots, also toggles an extra upgraded part.
 */
using UnityEngine;

public class TruckWearableManager : WearableManager{
	
	public GameObject[] mSlots;
	
	//These items replace their corresponding parts
	public GameObject mUpgradedWheels;
	public GameObject mUpgradedTop;
	public GameObject mUpgradedBumpers;

	public void UpdateWearable(UnlockManager.TruckUnlockables truckUnlockable, UnlockManager.TruckUnlockSlots truckSlot){
		// mSlots is indexed by the slot enum's integer value, so its order must follow that enum;
		// the unlockable is passed by its enum name.
		EnableWearable(mSlots[(int)truckSlot],truckUnlockable.ToString());
		// For each upgraded part, Base hides it, any other unlockable shows it, a different slot
		// leaves it unchanged, and a null part is skipped.
		if(mUpgradedWheels != null &&truckUnlockable != UnlockManager.TruckUnlockables.Base && truckSlot == UnlockManager.TruckUnlockSlots.Tires){
			mUpgradedWheels.SetActive(true);
		}else if(mUpgradedWheels != null&& truckUnlockable == UnlockManager.TruckUnlockables.Base&& truckSlot == UnlockManager.TruckUnlockSlots.Tires){
			mUpgradedWheels.SetActive(false);
		}
		if(mUpgradedTop != null && truckUnlockable != UnlockManager.TruckUnlockables.Base && truckSlot == UnlockManager.TruckUnlockSlots.Roof){
			mUpgradedTop.SetActive(true);
		}else if(mUpgradedTop != null && truckUnlockable == UnlockManager.TruckUnlockables.Base && truckSlot == UnlockManager.TruckUnlockSlots.Roof){
			mUpgradedTop.SetActive(false);
		}
		if(mUpgradedBumpers != null && truckUnlockable != UnlockManager.TruckUnlockables.Base && truckSlot == UnlockManager.TruckUnlockSlots.Bumbers){
			mUpgradedBumpers.SetActive(true);
		}else if(mUpgradedBumpers != null && truckUnlockable == UnlockManager.TruckUnlockables.Base && truckSlot == UnlockManager.TruckUnlockSlots.Bumbers){
			mUpgradedBumpers.SetActive(false);
		}

	}

	
}
