/*
 * Turns touch input into launches from the shared gameplay Launcher, either throwing a pizza or
 * flinging the octopus itself when LaunchSelf is set. Each touch runs TouchDown, then
 * TouchContinue on each drag update, then TouchEnd, which fires and then calls EndWithoutLaunch to
 * reset the reticle, held pizza, animator and camera. mTouchStarted gates the later calls, and
 * mCanFire and mCanLaunchSelf record whether the current drag may fire. Subclasses hook in through
 * the virtual Update, Enter, Exit and AugmentPizza.
 */
using UnityEngine;

public class BaseLauncher : ILauncherTech
{
	public Transform mFireFromJoint;

	Animator mOctopieAnimation;
	Launcher mLauncher;
	Vector3 mAimLocation = Vector3.zero;
	Vector3 mStartLocation = Vector3.zero;
	//Releasing location
	Vector3 mScreenLocation;
	//Position on the screen that we are first touching
	Vector2 mStartScreenSpace;
	bool mTouchStarted = false;
	bool mCanLaunchSelf;
	bool mCanFire;

	/// <summary>
	/// Reads the launcher from WorldManager when constructed, so WorldManager.Instance and its
	/// gameplay launcher must already exist when a launcher tech is created.
	/// </summary>
	public BaseLauncher()
	{
		mLauncher = WorldManager.Instance.mGameplayLauncher;
		mOctopieAnimation = mLauncher.mOctopieAnimation;
		mFireFromJoint = mLauncher.mFireFromJoint;
	}

	public virtual void Update ()
	{
		// Power charges only while a reticle exists: it rises by 200 per call, jumps to mMaxPower
		// in self-launch mode, and is then clamped to 0..mMaxPower.
		if (mLauncher.ReticleObject != null)
		{
			mLauncher.HoldPower += 200f;

			if (mLauncher.LaunchSelf)
			{
				mLauncher.HoldPower = mLauncher.mMaxPower;
			}

			mLauncher.HoldPower = Mathf.Clamp (mLauncher.HoldPower, 0, mLauncher.mMaxPower);
		}
	}

	public virtual void Enter()
	{

	}

	public virtual void Exit()
	{

	}

	public void TouchDown(Vector2 position)
	{
		mTouchStarted = true;
		mStartScreenSpace = position;
		// A fixed reference point at half the screen width and a quarter of its height, e.g. (540,
		// 480) on a 1080x1920 screen; arc and blends are measured from it, not from where the
		// finger landed.
		mStartLocation.x = Screen.width * 0.5f;
		mStartLocation.y = Screen.height * 0.25f;
		mAimLocation = Vector3.zero;

		if (mLauncher.ReticleObject != null)
		{
			Object.Destroy(mLauncher.ReticleObject);
		}

		if (mLauncher.LaunchSelf)
		{
			mLauncher.ReticleObject = Object.Instantiate(mLauncher.mOctopusRet);
			mCanLaunchSelf = false;

			//Animation time
			mOctopieAnimation.ResetTrigger("Fire");
			mOctopieAnimation.SetTrigger("PullBack");

			//Camera time
			mLauncher.CameraDistance = mLauncher.PulledCamDistance;
		}

		mLauncher.TouchModifier = 2f;
	}

	public void TouchContinue(Vector2 position)
	{
		if (!mTouchStarted)
			return;

		// Pizza mode waits until the drag passes DeltaMovement; CanFire then also shows the held
		// pizza and starts the pull-back animation.
		if (!mLauncher.LaunchSelf)
		{
			if (!CanFire(position))
				return;

			Vector3 offsetPosition = mLauncher.mFireFromJoint.position;
			offsetPosition.y = offsetPosition.y - 0.35f;
			offsetPosition.z = offsetPosition.z + 1.2f;
			mLauncher.HoldPizza.transform.position = offsetPosition;

			mLauncher.UpdateArcAngle(mStartLocation, position);

			mLauncher.SetRotations(position.x);

			// Blends scale pixel offsets from mStartLocation: 200 px right gives XBlend 0.5, and X
			// saturates at ±400 px, Y at ±1000 px.
			mOctopieAnimation.SetFloat("XBlend", Mathf.Clamp((position.x - mStartLocation.x) * 0.0025f, -1, 1));
			mOctopieAnimation.SetFloat("YBlend", Mathf.Clamp((position.y - mStartLocation.y) * 0.001f, -1, 1));
		}
		else
		{
			var originFloorScreen = WorldManager.Instance.mLevelManager.Floors[WorldManager.Instance.mAscentManager.AimFloor];
			Vector3 newLocation = originFloorScreen.transform.position;
			newLocation = mLauncher.GetWindowPosition(position, originFloorScreen);
			mAimLocation = newLocation;

			mLauncher.AimAtLocation(mAimLocation);

			if (mLauncher.ReticleObject != null)
			{
				mLauncher.ReticleObject.transform.position = newLocation;
				mCanLaunchSelf = true;
			}

			// FindAngle returns radians; 57.29578 is 180/π.
			float angle = FindAngle(mLauncher.mFireFromJoint.position, mAimLocation, Launcher.PIZZAFORCE);
			angle = angle * 57.29578f;      //Rad to degree

			mLauncher.ArcAngle = angle;
			mCanFire = true;
		}

		mLauncher.CreateBallisticArcAimAssist(mFireFromJoint, Launcher.PIZZAFORCE);
	}


	public void TouchEnd(Vector2 position)
	{
		// mCanFire is not cleared here: the input sends each touch's first TouchContinue in the
		// frame it begins, and CanFire clears it for a touch that has not dragged past
		// DeltaMovement.
		if (!mTouchStarted || !mCanFire)
			return;

		GameObject ball;

		if (!mLauncher.LaunchSelf)
		{
			Pizza clone = Object.Instantiate(mLauncher.mPizza);
			clone.SetClipIndex(-1);
			ball = clone.gameObject;
			ball.transform.localScale = new Vector3(mLauncher.mPizza.transform.localScale.x * mLauncher.PizzaSizeModifier,
													mLauncher.mPizza.transform.localScale.y,
													mLauncher.mPizza.transform.localScale.z * mLauncher.PizzaSizeModifier);
			ball.transform.position = mFireFromJoint.position;
		}
		else
		{
			if (!mCanLaunchSelf)
				return;

			// The octopus is launched as its existing fly object with a Rigidbody added, and the
			// animator object and launcher are then hidden.
			ball = mLauncher.mOctopus.mOctopusFly;
			ball.AddComponent<Rigidbody>();
			mLauncher.HoldPower = mLauncher.mMaxPower;

			mOctopieAnimation.gameObject.SetActive(false);
			mLauncher.mOctopus.SetMode(Octopus.Mode.Fly);
			mLauncher.SetActive(false);

			OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.plinkoLaunch, 0f);
			MusicManager.Instance.PlayStinger(MusicTrackID.CurrentLevelID, false);
			AmbientAudioManager.Instance.Play(AmbientAudioTrackID.AMBIENT_CITY_SFX);
		}

		// Subclasses alter the projectile through AugmentPizza before FireProjectile sends it off.
		AugmentPizza(ball.GetComponent<Pizza>());
		mLauncher.FireProjectile(ball);

		if (!mLauncher.LaunchSelf)
		{
			Signal.Send("ShotFired");
		}

		EndWithoutLaunch();
	}

	/// <summary>
	/// Resets what a touch set up; it can run with no active touch, and then only the reticle, hold
	/// power, held pizza and ballistics are cleared.
	/// </summary>
	public void EndWithoutLaunch()
	{
		if (mLauncher.ReticleObject != null)
		{
			Object.Destroy(mLauncher.ReticleObject);
		}

		mLauncher.HoldPower = 0f;
		mLauncher.HoldPizza.SetActive(false);

		if (mTouchStarted)
		{
			// A self launch deactivates the animator's object just before this call, so the
			// triggers are set only while it is still active.
			if (mOctopieAnimation.isActiveAndEnabled)
			{
				mOctopieAnimation.ResetTrigger("PullBack");
				mOctopieAnimation.SetTrigger("Fire");
			}

			mLauncher.CameraDistance = mLauncher.NormalCamDistance;

			mTouchStarted = false;
		}

		mLauncher.CleanBallistics();
	}

	protected virtual void AugmentPizza(Pizza pizza)
	{

	}

	/// <summary>
	/// Runs on every pizza-mode drag update: below DeltaMovement it clears mCanFire, and above it
	/// repeats the pull-back trigger, camera pull and held-pizza setup each time.
	/// </summary>
	bool CanFire(Vector2 i_screenPos)
	{
		float distance = Vector2.Distance(mStartScreenSpace, i_screenPos);

		if (distance < mLauncher.DeltaMovement)
		{
			mCanFire = false;
			return false;
		}

		mOctopieAnimation.ResetTrigger("Fire");
		mOctopieAnimation.SetTrigger("PullBack");

		//Camera time
		mLauncher.CameraDistance = mLauncher.PulledCamDistance;

		mLauncher.HoldPizza.transform.position = mLauncher.mFireFromJoint.position;
		
		mLauncher.HoldPizza.transform.localScale = new Vector3(mLauncher.PizzaSizeModifier,
			mLauncher.HoldPizza.transform.localScale.y,
			mLauncher.PizzaSizeModifier);

		mLauncher.HoldPizza.SetActive(true);
		mCanFire = true;

		return true;
	}

	//Referenced from wiki http://en.wikipedia.org/wiki/Trajectory_of_a_projectile#Angle_required_to_hit_coordinate_.28x.2Cy.29
	//Because we are passing in deltax and deltay, we need a positive and a negative, however, it shouldn't matter since it is squared
	//in the first equation
	float FindAngle(Vector3 i_start, Vector3 i_end, float i_speed)
	{
		// Uses z as horizontal range and y as height and takes the lower of the two launch angles;
		// e.g. speed 10, g 9.81, range 5, height 0 gives theta 0.262 and about 0.256 rad (14.7°).
		// An out-of-reach target makes the root's argument negative and yields NaN.
		float deltax = i_end.z - i_start.z;
		float deltay = i_end.y - i_start.y;

		float g = Physics.gravity.magnitude;
		float v2 = Mathf.Pow(i_speed, 2);
		float v4 = Mathf.Pow(g, 2);
		float first = v2 * (v2 - (2 * g * deltay));
		float second = v4 * Mathf.Pow(deltax, 2);

		float theta = (v2 / (g * deltax)) - Mathf.Sqrt((first / second) - 1);

		return Mathf.Atan(theta);
	}
}
