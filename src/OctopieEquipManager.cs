using UnityEngine;
using System;

public class OctopieEquipManager : MonoBehaviour
{
    [Serializable]
    public struct Part
    {
        /// <summary>
        /// Links one unlockable to the GameObject shown while it is equipped.
        /// </summary>
        public UnlockManager.OctopusUnlockables Item;
        public GameObject ItemObject;
    }

    UnlockManager mUnlockManager;
    [SerializeField]
    Part[] mItems;
    public Part[] Items { get { return mItems; } }

    /// <summary>
    /// Turn on specific item on the octopus
    /// </summary>
    /// <param name="i_unlock">the item to turn on</param>
    public void EquipItem(UnlockManager.OctopusUnlockables i_unlock)
    {
        // Exactly one item, the matching one, is shown and all others hidden; entries with no
        // object are skipped. Equipping a value with no entry hides them all.
        for (int i = 0; i < mItems.Length; i++)
        {
            if (mItems[i].ItemObject != null)
            {
                if (mItems[i].Item == i_unlock)
                {
                    mItems[i].ItemObject.SetActive(true);
                }
                else
                {
                    mItems[i].ItemObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Get the current equipment from the manager and enable it
    /// </summary>
    public void EquipFromManager()
    {
        // The unlock manager is looked up on first use and cached.
        if (mUnlockManager == null)
        {
            mUnlockManager = WorldManager.Instance.UnlockManager;
        }

        UnlockManager.OctopusUnlockables equippedItem = mUnlockManager.OctopusEquipped();

        EquipItem(equippedItem);
    }
}
