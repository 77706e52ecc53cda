/*
 * Applies one wearable item to every listed OctopieEquipManager and sets the "Goiter" bool on each
 * animator that is active and enabled. The bool is true only for Football, Ninja or Space.
 * EquipItem takes the item as an argument, while EquipFromManager has each equip manager read the
 * unlock manager itself and reads the same equipped item for the animators.
 */
using UnityEngine;

public class OctopieManager : MonoBehaviour
{
    [SerializeField]
    private OctopieEquipManager[] mOctopieManagers;
    [SerializeField]
    private Animator[] mOctopieAnimators;

    /// <summary>
    /// activate specific wear item on the octopies
    /// </summary>
    public void EquipItem(UnlockManager.OctopusUnlockables i_item)
    {
        Debug.Log("Hat: " + i_item.ToString());
        for(int i = 0; i < mOctopieManagers.Length; i++)
        {
            mOctopieManagers[i].EquipItem(i_item);
        }
        for (int i = 0; i < mOctopieAnimators.Length; i++)
        {
            // An animator that is inactive or disabled is skipped and keeps its previous "Goiter"
            // value.
            if (mOctopieAnimators[i].isActiveAndEnabled)
            {
                if (i_item == UnlockManager.OctopusUnlockables.Football ||
                    i_item == UnlockManager.OctopusUnlockables.Ninja ||
                    i_item == UnlockManager.OctopusUnlockables.Space)
                {
                    mOctopieAnimators[i].SetBool("Goiter", true);
                }
                else
                {
                    mOctopieAnimators[i].SetBool("Goiter", false);
                }
            }
        }
    }

    /// <summary>
    /// activate current equipment from the unlock manager
    /// </summary>
    public void EquipFromManager()
    {
        for (int i = 0; i < mOctopieManagers.Length; i++)
        {
            // Each equip manager looks up the equipped item on its own through the unlock manager.
            mOctopieManagers[i].EquipFromManager();
        }

        // The equipped item is read once here and used for every animator below.
        UnlockManager.OctopusUnlockables equippedItem = WorldManager.Instance.UnlockManager.OctopusEquipped();

        for (int i = 0; i < mOctopieAnimators.Length; i++)
        {
            if(mOctopieAnimators[i].isActiveAndEnabled)
            {
                if (equippedItem == UnlockManager.OctopusUnlockables.Football || 
                    equippedItem == UnlockManager.OctopusUnlockables.Ninja ||
                    equippedItem == UnlockManager.OctopusUnlockables.Space)
                {
                    mOctopieAnimators[i].SetBool("Goiter", true);
                }
                else
                {
                    mOctopieAnimators[i].SetBool("Goiter", false);
                }
            }            
        }
    }
}
