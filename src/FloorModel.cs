/*
 * Holds one floor layout's inspector-set window slots, giving their world positions or toggling
 * them all together.
 */
using UnityEngine;

public class FloorModel : MonoBehaviour
{
    [SerializeField]
    Window[] mWindows;

    public Window[] Windows()
    {
        return mWindows;
    }

    public Vector3 WindowLocation(int i_index)
    {
        // Indices past the end return Vector3.zero.
        if(i_index < mWindows.Length)
        {
            return(mWindows[i_index].transform.position);
        }

        return Vector3.zero;
    }

    public void Active(bool i_value)
    {
        for (int i = 0; i < mWindows.Length; ++i)
        {
            if (mWindows[i] != null)
                mWindows[i].gameObject.SetActive(i_value);
        }
    }
}
