/*
 * Destroys the game object of anything whose collision with this collider starts here.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class DeathBox : MonoBehaviour {

	void OnCollisionEnter(Collision collision) 
	{
        Destroy(collision.gameObject);
	}
}
