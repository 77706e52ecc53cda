/*
 * Hosts an obstacle's controllers in two lists: update controllers run every frame in Update, and
 * physics controllers every FixedUpdate, both only while the actor is active. Controllers register
 * through AddPhysicController and AddUpdateController, which skip duplicates and create the lists
 * on demand, so registering before Awake works. Setting Active starts or stops the obstacle's
 * AudioSource (or plays an idle clip through AudioManager) and passes the flag on to every
 * registered controller. Activation also starts a random 1 to 5 second countdown, after which a
 * distraction voice line may play.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Obstacles
{
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(Collider))]
	public class ActorObstacle : MonoBehaviour 
	{
		#region members
		public bool isAnnoying;
		
		private Rigidbody mRigidbody;
		private SpriteRenderer mSpriteRender;
		private List<IObstacleController> mUpdateControllers;
		private List<IObstacleController> mPhysicsControllers;
		[SerializeField]
		private string mAudioKey;
		/// <summary>
		/// Starts false, so no controller runs and no countdown ticks until Active is set to true.
		/// </summary>
		bool mActive;
		#endregion


		#region unity messages
		public virtual void Awake()
		{
			mRigidbody = GetComponent<Rigidbody>();
			mSpriteRender = GetComponentInChildren<SpriteRenderer>();
			// The null checks keep lists that controllers filled before Awake from being replaced.
			if(mUpdateControllers == null)
			{
				mUpdateControllers = new List<IObstacleController>();
			}
			if(mPhysicsControllers == null)
			{
				mPhysicsControllers = new List<IObstacleController>();
			}
		}
		
		public virtual void Update()
		{
			if(mActive)
			{
				for(int i = 0; i < mUpdateControllers.Count; i++)
				{
					mUpdateControllers[i].UpdateController();
				}

				// voDelayTime counts down only while the actor is active; once it reaches zero,
				// PlayDistractionVO rolls for a line and restarts the countdown.
				if (voDelayTime > 0)
				{
					voDelayTime -= Time.deltaTime;
				}
				else
				{
					PlayDistractionVO();
				}
			}
		}
		
		void FixedUpdate()
		{
			if(mActive)
			{
				for(int i = 0; i < mPhysicsControllers.Count; i++)
				{
					mPhysicsControllers[i].UpdateController();
				}
			}
		}
		#endregion
		
		#region public static
		public static Vector3 MultVectors(Vector3 i_lhs, Vector3 i_rhs)
		{
			return new Vector3(i_lhs.x * i_rhs.x, i_lhs.y * i_rhs.y, i_lhs.z * i_rhs.z);
		}
		
		
		public static bool FlipObject()
		{
			// Range(0, 100) yields 0..99, which has fifty even values, so this is a fair coin
			// flip.
			int rand = Random.Range(0, 100) % 2;
			if(rand == 0)
			{
				return true;
			}
			return false;
		}
		
		public static Quaternion SpawnRotation(bool i_flip)
		{
			Quaternion rot;
			if(i_flip)
			{
				// A 180 degree turn about Y makes the object face the other way.
				rot = Quaternion.Euler(0, 180, 0);
			}
			else
			{
				rot = Quaternion.Euler(0, 0, 0);
			}
			return rot;
		}
		#endregion
		
		#region public properties
		public Rigidbody GetRigidbody
		{
			get
			{
				return mRigidbody;
			}
		}
		public SpriteRenderer GetSpriteRenderer
		{
			get
			{
				return mSpriteRender;
			}
		}

		public string AudioKey
		{
			get
			{
				return mAudioKey;
			}
		}
		
		public bool Active
		{
			get
			{
				return mActive;
			}
			set
			{
				mActive = value;
				// The AudioSource is looked up on this GameObject every time Active is set.
				AudioSource source = GetComponent<AudioSource>();
				if(mActive)
				{

					if(source != null)
					{
						source.gameObject.SetActive(true);
						source.enabled = true;
						source.Play();
					}
					else
					{
						AudioManager.Instance.PlayObstacleClip(mAudioKey, AudioManager.ClipType.Idle);
					}
					// Each activation restarts the distraction countdown at a random value between
					// 1 and 5 seconds.
					voDelayTime = UnityEngine.Random.Range(MIN_VO_DISTRACTION_TIME, MAX_VO_DISTRACTION_TIME);
				}
				else
				{
					if(source != null)
					{
						source.Stop();
					}
				}
				
				// Pushing the flag down lets each controller's own Active follow the actor, in
				// addition to Update and FixedUpdate skipping them.
				SetActiveAllControllers(mActive);
			}
		}

		public void FlipSprite()
		{
			if(mSpriteRender == null)
			{
				return;
			}
			mSpriteRender.flipX = !mSpriteRender.flipX;
		}
		
		public void SwapSprite(Sprite i_sprite)
		{
			if(mSpriteRender == null)
			{
				return;
			}
			mSpriteRender.sprite = i_sprite;
		}
		
		public void Spawn()
		{
			// Only physics controllers receive Spawn; update controllers are not told.
			for(int i = 0; i < mPhysicsControllers.Count; i++)
			{
				mPhysicsControllers[i].Spawn();
			}
		}
		#endregion
		
		#region public methods
		public void AddPhysicController(IObstacleController i_controller)
		{
			if(mPhysicsControllers == null)
			{
				mPhysicsControllers = new List<IObstacleController>();
			}
			
			// A controller already in the list is not added again, so repeated registration is a
			// no-op.
			if(mPhysicsControllers.Contains(i_controller))
			{
				return;
			}
			
			mPhysicsControllers.Add(i_controller);
		}
		
		public void AddUpdateController(IObstacleController i_controller)
		{
			if(mUpdateControllers == null)
			{
				mUpdateControllers = new List<IObstacleController>();
			}
			
			if(mUpdateControllers.Contains(i_controller))
			{
				return;
			}
			
			mUpdateControllers.Add(i_controller);
		}
		
		/// <summary>
		/// Removes at most the first controller of type T from each list; any further matches stay
		/// registered.
		/// </summary>
		public void RemoveController<T>()
		{
			int index = -1;
			for(int i = 0; i < mPhysicsControllers.Count; i++)
			{
				if(mPhysicsControllers[i] is T)
				{
					index = i;
					break;
				}
			}
			
			if(index >= 0)
			{
				mPhysicsControllers.RemoveAt(index);
			}
			
			index = -1;
			for(int i = 0; i < mUpdateControllers.Count; i++)
			{
				if(mUpdateControllers[i] is T)
				{
					index = i;
					break;
				}
			}
			
			if(index >= 0)
			{
				mUpdateControllers.RemoveAt(index);
			}
		}
		
		public void SetActiveAllControllers(bool i_value)
		{
			if(mPhysicsControllers == null)
			{
				mPhysicsControllers = new List<IObstacleController>();
			}
			if(mUpdateControllers == null)
			{
				mUpdateControllers = new List<IObstacleController>();
			}
			
			for(int i = 0; i < mPhysicsControllers.Count; i++)
			{
				mPhysicsControllers[i].Active = i_value;
			}
			
			for(int i = 0; i < mUpdateControllers.Count; i++)
			{
				mUpdateControllers[i].Active = i_value;
			}
			 
		}
		
		/// <summary>
		/// Unlike the Add methods, these clear methods expect Awake to have created the lists
		/// already.
		/// </summary>
		public void RemoveAllControllers()
		{
			mPhysicsControllers.Clear();
			mUpdateControllers.Clear();
		}

		public void RemovePhysicsControllers()
		{
			mPhysicsControllers.Clear();
		}

		public void RemoveUpdateControllers()
		{
			mUpdateControllers.Clear();
		}
		
		/// <summary>
		/// Returns the first physics controller assignable to T, or default(T) (null for reference
		/// types) when none matches.
		/// </summary>
		public T GetPhysicController<T>()
		{
			for(int i = 0; i < mPhysicsControllers.Count; i++)
			{
				if(mPhysicsControllers[i] is T)
				{
					return (T)mPhysicsControllers[i];
				}
			}
			return default(T);
		}
		
		public T GetUpdateController<T>()
		{
			for(int i = 0; i < mUpdateControllers.Count; i++)
			{
				if(mUpdateControllers[i] is T)
				{
					return (T)mUpdateControllers[i];
				}
			}
			return default(T);
		}
		#endregion



		float voDelayTime;
		float MIN_VO_DISTRACTION_TIME = 1;
		float MAX_VO_DISTRACTION_TIME = 5;
		float mOctopieVOProbability = 0.4f;

		private void PlayDistractionVO()
		{
			// A line plays only on an annoying obstacle, and with a 0.4 chance per roll: a roll of
			// 0.3 plays, while 0.5 does not.
			if(Random.Range(0, 1f) < mOctopieVOProbability && isAnnoying)
			{
				OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.obstacleDistraction);
			}

			voDelayTime = UnityEngine.Random.Range (MIN_VO_DISTRACTION_TIME, MAX_VO_DISTRACTION_TIME);
		}
	}
}
