/*
 * When a Pizza enters its trigger, this spawns an optional particle effect here and sends the
 * payout through the "AddScore" and "PlusScore" signals. It then scatters the pizza's velocity and
 * spins it, and plays a hit sound and a Spine "Hit" animation that falls back to "Idle" when it
 * completes.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BlockPizza : MonoBehaviour 
{
	public ParticleSystem mParticleEffect;
	public SkeletonAnimation mAnimation;
	public Obstacles.ActorObstacle mActor;
	public int mMoneyPayout;
	
	private void OnTriggerEnter(Collider collider)
	{
		Pizza pizza  =  collider.GetComponent<Pizza>();
		if(pizza != null)
		{
			if(mParticleEffect != null)
			{
				ParticleSystem effect  = Instantiate(mParticleEffect);
				effect.transform.position = transform.position; 
			}
			
			Signal.Send<int>("AddScore", mMoneyPayout);
			Signal.Send<Vector3, int>("PlusScore", transform.position, mMoneyPayout);
			
			Rigidbody body = collider.GetComponent<Rigidbody>();
			// The new speed on each axis is at most a quarter of the old speed, and the old
			// direction is dropped. For example, a pizza moving at 8 units/s gets random right and
			// up parts, each in -2..2.
			float velocityScale  = body.velocity.magnitude * 0.25f;
			Vector3 x = collider.transform.right * Random.Range(-velocityScale, velocityScale); 
			Vector3 y = collider.transform.up * Random.Range(-velocityScale, velocityScale);
			body.velocity = y + x;
			
			body.AddTorque(collider.transform.right * 0.25f, ForceMode.Impulse);
			
			if(mAnimation != null && mActor != null)
			{
				AudioManager.Instance.PlayObstacleClip(mActor.AudioKey, AudioManager.ClipType.Hit);
			}
			
			if(mAnimation != null)
			{
				if(mAnimation.state.Data.SkeletonData.FindAnimation("Hit") != null)
				{
					mAnimation.AnimationName = "Hit";
					// Removing the handler before adding it keeps a single ReturnToIdle
					// subscription, even when several pizzas hit before the animation completes.
					mAnimation.state.Complete -= ReturnToIdle;
					mAnimation.state.Complete += ReturnToIdle;
				}
				else
				{
					// Without a Hit animation, Idle is set at once, and the track and loop values
					// passed here are placeholders.
					ReturnToIdle(mAnimation.state, 0, 0);
				}
			}
		}
	}
	
	private void ReturnToIdle(Spine.AnimationState state , int trackIndex , int loopCount )
	{
		mAnimation.state.Complete -= ReturnToIdle;
		mAnimation.AnimationName = "Idle";
	}
}
