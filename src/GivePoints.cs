using UnityEngine;
using Obstacles;

/// <summary>
/// Gives points to the player when the pizza collides with this object and plays a visual effect
/// </summary>
public class GivePoints : MonoBehaviour
{
    /// <summary>
    /// Points awarded each time a pizza hits; the popup appears at this object's position.
    /// </summary>
    public int mPoints;


    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Pizza>() != null)
        {
            // AddScore changes the score; PlusScore only shows the floating number at the given
            // position.
            Signal.Send<int>("AddScore", mPoints);
            Signal.Send<Vector3, int>("PlusScore", transform.position, mPoints);
        }
    }
}
