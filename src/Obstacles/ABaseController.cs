/*
 * Abstract base that gives obstacle controllers a cached ActorObstacle and an active flag, both
 * set in Start; subclasses may override Start and Active.
 */
using UnityEngine;
namespace Obstacles
{
	[RequireComponent(typeof(ActorObstacle))]
	public abstract class ABaseController : MonoBehaviour 
	{
		protected ActorObstacle mActor;
		protected bool mActive;

		public virtual void Start()
		{
			mActive = true;
			mActor = GetComponent<ActorObstacle>();
		}

		public virtual bool Active
		{
			get
			{
				return mActive;
			}
			set
			{
				mActive = value;
			}
		}
	}
}
