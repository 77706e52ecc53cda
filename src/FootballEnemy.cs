/*
 * Enemy whose periodic attack throws a football at the player's octopus from mThrowSpot, but only
 * while the enemy is on screen.
 */
using UnityEngine;

public class FootballEnemy : PeriodicEnemy {

    public GameObject mFootball;
    public GameObject mThrowSpot;

    public float mFootballSpeed = 10;
    public float mFootballThrowPower = 3000;

    protected override void FireUniqueAttack()
    {
        if (!Camera.main.GetComponent<MainCamera>().OnScreen(transform.position))
            return;

        GameObject newWeapon = Instantiate(mFootball);
        newWeapon.transform.position = mThrowSpot.transform.position;

        Vector3 direction = WorldManager.CalculateForward(gameObject.transform.position, WorldManager.Instance.mGameplayOctopus.transform.position);
        Rigidbody rigidBody = newWeapon.GetComponent<Rigidbody>();

        // The force scales the enemy-to-octopus direction by mFootballThrowPower.
        rigidBody.AddForce(mFootballThrowPower * direction);
    }
}
