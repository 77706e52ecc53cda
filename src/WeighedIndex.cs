using UnityEngine;

public static class WeighedIndex
{
    /// <summary>
    /// Draws an index with a chance in proportion to its weight; weights of 0 or less are never
    /// drawn. Returns -1 when nothing can be drawn (null, empty, or no positive weight).
    /// </summary>
    public static int RandomWeighedIndex(int[] i_weights)
    {
        if (i_weights == null)
        {
            return -1;
        }
        int total = 0;
        for (int i = 0; i < i_weights.Length; i++)
        {
            if (i_weights[i] > 0)
            {
                total += i_weights[i];
            }
        }
        if (total <= 0)
        {
            return -1;
        }
        // The int upper bound is excluded, so the draw is 0..total-1.
        int draw = Random.Range(0, total);
        for (int i = 0; i < i_weights.Length; i++)
        {
            if (i_weights[i] <= 0)
            {
                continue;
            }
            if (draw < i_weights[i])
            {
                return i;
            }
            draw -= i_weights[i];
        }
        return -1;
    }
}
