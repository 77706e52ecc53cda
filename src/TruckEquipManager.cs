/*
 * Maps each truck unlock slot to the TruckSlot that shows its models, built from the inspector
 * array in Start. EquipItem switches a slot's model and also sets the separate tire object, which
 * a Space item hides and a Submarine item swaps. EquipFromManager asks UnlockManager which item is
 * equipped in every slot and replays those choices through the same tire logic and EquipItem.
 * SetTires applies the tire rule on its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class TruckEquipManager : MonoBehaviour {

    [System.Serializable]
    public struct Part
    {
        public UnlockManager.TruckUnlockSlots Slot;
        public TruckSlot Parts;
    }
    
    /// <summary>
    /// Each Slot value may appear only once; SetupDictionary throws on a repeat.
    /// </summary>
    [SerializeField]
    private Part[] mSlots = null;

    [SerializeField]
    private TruckSlot mTires = null;

    private UnlockManager mUnlockManager = null;
    private Dictionary<UnlockManager.TruckUnlockSlots, TruckSlot> mSlotParts = null;

    private void Start()
    {
        mUnlockManager = WorldManager.Instance.UnlockManager;
        SetupDictionary();
    }

    public Dictionary<UnlockManager.TruckUnlockSlots, TruckSlot> SlotParts { get { return mSlotParts; } }

    /// <summary>
    /// Does nothing until Start has built the dictionary. Tires are set from the item only for the
    /// Tires slot; any other slot leaves them as they are.
    /// </summary>
    public void EquipItem(UnlockManager.TruckUnlockSlots i_slot, UnlockManager.TruckUnlockables i_item)
    {
        if (mSlotParts == null)
        {
            return;
        }

        if (mSlotParts.ContainsKey(i_slot))
        {
            // Tire rule for the Tires slot: Space selects Base tires and hides them, Submarine
            // selects and shows submarine tires, and any other item shows Base tires.
            if (i_item == UnlockManager.TruckUnlockables.Space && i_slot == UnlockManager.TruckUnlockSlots.Tires)
            {
                mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
                mTires.gameObject.SetActive(false);
            }
            else if (i_item == UnlockManager.TruckUnlockables.Submarine && i_slot == UnlockManager.TruckUnlockSlots.Tires)
            {
                mTires.SetEquipItem(UnlockManager.TruckUnlockables.Submarine);
                mTires.gameObject.SetActive(true);
            }
            else if (i_slot == UnlockManager.TruckUnlockSlots.Tires)
            {
                mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
                mTires.gameObject.SetActive(true);
            }
            // Runs after the tire step, so the Tires slot's own TruckSlot also receives the item;
            // a slot missing from the dictionary changes neither.
            mSlotParts[i_slot].SetEquipItem(i_item);
        }
    }

    /// <summary>
    /// Scans every item × slot pair by casting the loop counters to the enums. The tire handling
    /// here repeats the same step that EquipItem does.
    /// </summary>
    public void EquipFromManager()
    {
        // The casts treat every number from 0 to Count minus 1 as an enum member, so with N items
        // and M slots IsEquipped is asked N×M times.
        for (int i = 0; i < (int)UnlockManager.TruckUnlockables.Count; i++)
        {
            for (int j = 0; j < (int)UnlockManager.TruckUnlockSlots.Count; j++)
            {
                UnlockManager.TruckUnlockables item = (UnlockManager.TruckUnlockables)i;
                UnlockManager.TruckUnlockSlots slot = (UnlockManager.TruckUnlockSlots)j;

                // problem with world manager calling this function as the unlock manager is null
                if (mUnlockManager == null)
                {
                    mUnlockManager = WorldManager.Instance.UnlockManager;
                }

                if (mUnlockManager.IsEquipped(item, slot))
                {
                    if (item == UnlockManager.TruckUnlockables.Space && slot == UnlockManager.TruckUnlockSlots.Tires)
                    {
                        mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
                        mTires.gameObject.SetActive(false);
                    }
                    else if (item == UnlockManager.TruckUnlockables.Submarine && slot == UnlockManager.TruckUnlockSlots.Tires)
                    {
                        mTires.SetEquipItem(UnlockManager.TruckUnlockables.Submarine);
                        mTires.gameObject.SetActive(true);
                    }
                    else if (slot == UnlockManager.TruckUnlockSlots.Tires)
                    {
                        mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
                        mTires.gameObject.SetActive(true);
                    }

                    // The tires above are set even when EquipItem then returns early because Start
                    // has not yet built the dictionary.
                    EquipItem(slot, item);
                }
            }
        }
    }

    /// <summary>
    /// Same three-way tire choice without the slot dictionary, so it works before Start but throws
    /// if mTires is unassigned.
    /// </summary>
    public void SetTires(UnlockManager.TruckUnlockables i_item)
    {       
        if (i_item == UnlockManager.TruckUnlockables.Space)
        {
            mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
            mTires.gameObject.SetActive(false);
        }
        else if (i_item == UnlockManager.TruckUnlockables.Submarine)
        {
            mTires.SetEquipItem(UnlockManager.TruckUnlockables.Submarine);
            mTires.gameObject.SetActive(true);
        }
        else
        {
            mTires.SetEquipItem(UnlockManager.TruckUnlockables.Base);
            mTires.gameObject.SetActive(true);
        }
    }

    private void SetupDictionary()
    {
        // size of gameobject array will eventually become the dictionary's size!
        mSlotParts = new Dictionary<UnlockManager.TruckUnlockSlots, TruckSlot>(mSlots.Length);

        // add parts to dictionary
        for (int i = 0; i < mSlots.Length; i++)
        {
            // Add throws ArgumentException if two entries share a Slot, which stops Start and
            // leaves the dictionary partly filled.
            mSlotParts.Add(mSlots[i].Slot, mSlots[i].Parts);
        }
    }
}
