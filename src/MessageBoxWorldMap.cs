/*
 * A world-map dialog with a row of difficulty images, of which the first i_rate are shown, and a
 * lock image that is hidden when the entry is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxWorldMap : MessageBoxOkCancel
{
    public Image[] mImageDifficultSet;
    public Image mImageLock;

    public void SetDifficultRating(int i_rate)
    {
        UnsetAllDifficultRating();

        // i_rate can't exceed mImageDifficultSet.Length. For example, 3 shows indices 0 to 2 after
        // all of them have been cleared.
        for (int i = 0; i < i_rate; i++)
        {
            mImageDifficultSet[i].enabled = true;
        }
    }

    public void SetLock(bool i_unlocked)
    {
        if (i_unlocked)
        {
            mImageLock.enabled = false;
        }
        else
        {
            mImageLock.enabled = true;
        }
    }

    private void UnsetAllDifficultRating()
    {
        for (int i = 0; i < mImageDifficultSet.Length; i++)
        {
            mImageDifficultSet[i].enabled = false;
        }
    }
}
