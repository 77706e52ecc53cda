using UnityEngine;
using Obstacles;

/// <summary>
/// Gives points on pizza collision without playing an effect
/// </summary>
public class GivePointsAtCollision : MonoBehaviour
{
    /// <summary>
    /// Points awarded per pizza hit; the popup appears where the hit was made.
    /// </summary>
    public int mPoints;


    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Pizza>() != null)
        {
            Signal.Send<int>("AddScore", mPoints);
            // The first contact point places the popup where the pizza struck.
            Signal.Send<Vector3, int>("PlusScore", collision.contacts[0].point, mPoints);
        }
    }
}
