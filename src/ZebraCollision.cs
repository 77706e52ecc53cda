/*
 * Starts a bonus stage the first time a Pizza enters its trigger. It dims the main light, destroys
 * the pizza, places the bonus level on top of the highest floor, switches off the launcher, ascent
 * and obstacle systems, and clears the level. It then hangs the camera, octopus and fire location
 * under the scissor lift, moves the lift to the top floor height plus mOffsetY, and plays a voice
 * line.
 */
using UnityEngine;

public class ZebraCollision : MonoBehaviour
{
	public float mOffsetY;
	/// <summary>
	/// Set on the first pizza hit and never reset, so the stage starts only once for each instance
	/// of this component.
	/// </summary>
	private bool mHit = false;

	private void OnTriggerEnter(Collider collider)
	{
		if (!mHit)
		{
			Pizza pizza = collider.GetComponent<Pizza>();
			if(pizza != null)
			{
				mHit = true;

				WorldManager.Instance.mMainDirectionalLight.DimLight();
				Destroy(pizza.gameObject);

				// Determine Top Position
				Vector3 topPos = WorldManager.Instance.mLevelManager.Floors[WorldManager.Instance.mLevelManager.TopFloor].transform.position;
				// Get the cameras current position for its x and z positions
				Vector3 cameraPos = Camera.main.transform.position;
				// Override y with the top floors y pos.
				cameraPos.y = topPos.y + mOffsetY;

				Debug.Log ("Top Y: " + topPos.y);

				GameObject zeribasLevel = WorldManager.Instance.mGameplayZerbaParty; 
				Vector3 pos = topPos;
				BoxCollider boxCollider =  zeribasLevel.GetComponent<BoxCollider>();
				// Raises the level by half its collider's scaled height, minus one; for example,
				// size.y 4 and scale 2 give 4*0.5*2-1 = 3 units above topPos.
				pos.y += (boxCollider.size.y * 0.5f * zeribasLevel.transform.localScale.y) - 1;

				zeribasLevel.transform.position = pos;
				zeribasLevel.SetActive(true);

				WorldManager.Instance.mGameplayLauncher.SetActive(false);
				WorldManager.Instance.mAscentManager.SetActive(false);
				WorldManager.Instance.mLevelManager.ClearScreen();
				WorldManager.Instance.mObstacleManager.SetActive(false);

				// This chain makes the camera, octopus and fire location follow the scissor lift
				// as it moves.
				Camera.main.transform.SetParent(WorldManager.Instance.mGameplayOctopus.transform);
				WorldManager.Instance.mGameplayOctopus.transform.SetParent(WorldManager.Instance.mGameplayScissorLift.transform);
				WorldManager.Instance.mGameplayFireLocation.transform.SetParent(WorldManager.Instance.mGameplayOctopus.transform);

				ObjectMover.MoveObject(WorldManager.Instance.mGameplayScissorLift, ObjectMover.MoveType.Move, cameraPos, 15, "BonusLevel", 0.05f);

				OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.zebra);
			}
		}
	}
}
