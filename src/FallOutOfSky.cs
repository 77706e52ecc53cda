/*
 * Reacts to an Ink object entering its trigger. It plays hit audio and a Spine Hit animation, pays
 * out mMoney when that is positive, and sends an "Inked" signal carrying its actor.
 */
using UnityEngine;


public class FallOutOfSky : MonoBehaviour 
{
	public Obstacles.ActorObstacle mActor;
	public SkeletonAnimation mAnimation;

	public int mMoney;

	/// <summary>
	/// Holds the Ink that last triggered, so the same Ink entering again is ignored until a
	/// different one has hit.
	/// </summary>
	private Ink mLastInk;
	private void OnTriggerEnter(Collider i_collider)
	{
		Ink ink  =  i_collider.GetComponent<Ink>();
		if(ink != null && ink != mLastInk)
		{
			mLastInk = ink;
			
			if(mAnimation != null && mActor != null)
			{
				AudioManager.Instance.PlayObstacleClip(mActor.AudioKey, AudioManager.ClipType.Hit);
			}

			if(mAnimation != null)
			{
				if(mAnimation.state.Data.SkeletonData.FindAnimation("Hit") != null)
				{
					// Hit plays once on track 0, and its Complete event switches to a looping
					// Idle.
					mAnimation.state.SetAnimation(0, "Hit", false);
					mAnimation.state.Complete -= ReturnToIdle;
					mAnimation.state.Complete += ReturnToIdle;
				}
				else
				{
					ReturnToIdle(mAnimation.state, 0, 0);
				}
			}

			// A zero or negative mMoney sends no score, but the Inked signal below is still sent.
			if(mMoney > 0)
			{
				Signal.Send<Vector3, int>("PlusScore", transform.position, mMoney);
				Signal.Send<int>("AddScore", mMoney);
			}

			Signal.Send<Obstacles.ActorObstacle>("Inked", mActor);
		}
	}
	
	private void ReturnToIdle(Spine.AnimationState state , int trackIndex , int loopCount )
	{
		mAnimation.state.Complete -= ReturnToIdle;
		mAnimation.state.SetAnimation(0, "Idle", true);
	}

}
