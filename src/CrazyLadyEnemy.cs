/*
 * Throws a football from the throw spot toward the octopus when the enemy attacks, unless the
 * enemy is off screen or the gameplay end screen is shown.
 */
using UnityEngine;

public class CrazyLadyEnemy : FootballEnemy
{
    //throws football
    protected override void FireUniqueAttack()
    {
        if (!Camera.main.GetComponent<MainCamera>().OnScreen(transform.position, 0f, 0f))
        {
            return;
        }

        if (WorldManager.Instance.mUIManager.mGameplayEndScreen.gameObject.activeSelf) {
            return;
        }
        
        GameObject football = Instantiate(mFootball);
        football.transform.position = mThrowSpot.transform.position;

        Vector3 direction = WorldManager.CalculateForward(gameObject.transform.position, WorldManager.Instance.mGameplayOctopus.transform.position);

        Rigidbody footballPhysics = football.GetComponent<Rigidbody>();
        footballPhysics.AddForce(mFootballThrowPower * direction);

        // The football prefab must carry a WaterBalloon; passing this enemy's ScreenAttack lets
        // the ball block the screen when it hits the octopus.
        football.GetComponent<WaterBalloon>().mScreenAttack = GetComponent<ScreenAttack>();

    }
}
