using UnityEngine;

public class OctopieVOManager : MonoBehaviour {
	private static OctopieVOManager mInstance;

	public AudioClip[] hitEnemyVO;
	public AudioClip[] deliveredPizzaVO;
	public AudioClip[] missedACustomerVO;
	public AudioClip[] roundStartVO;
	public AudioClip[] titleScreenVO;
	public AudioClip[] gameplayRandomVO;
	public AudioClip[] gameplayAscendingVO;
	public AudioClip[] pizzaPieVO;
	public AudioClip[] imReallyHighVO;
	public AudioClip[] zebra;

	//Plinko
	public AudioClip[] plinkoLaunch;
	public AudioClip[] plinkoPreLaunch;
	public AudioClip[] plinkoCollision;
	public AudioClip[] obstacleDistraction;

	//Powerups
	public AudioClip[] powerUpGeneric;
	public AudioClip[] powerUpPizzaSplosion;
	public AudioClip[] powerUpPizzaMagnet;
	public AudioClip[] powerUpRPP;
	public AudioClip[] powerUpMachineGun;
	public AudioClip[] powerUpFreeDesert;
	public AudioClip[] powerUpPizzaplier;
	public AudioClip[] powerUpCleared;
	public AudioClip[] powerUpInkLauncher;

	//Octopie gets hit
	public AudioClip[] octopieHitByEnemy;
	public AudioClip[] moneyCollected;

	//Results
	public AudioClip[] resultsScreenPositive;
	public AudioClip[] resultsScreenNegative;

	//Borough Name
	public AudioClip[] boroughName;

	//Garage
	public AudioClip[] upgradeUnlock;
	public AudioClip[] garageWelcome;
	public AudioClip[] garageTruckIntro;
	public AudioClip[] garageTruckUpgrade;
	public AudioClip[] garageOctopusUpgrade;
	
	public AudioClip titleScreenWaitingForVO;

    public AudioSource mAudioSource;

	private float mVolume = 1.0f;
	private bool mIsTalking = false;
	private bool mMute = false;

	bool doPizzaPie = false;
	int pizzaPieIndex = 0;
	AudioClip delayedAudioClip;
	
	public static OctopieVOManager Instance
	{
		get{ return mInstance; }
	}
	
	public float Volume
	{
		get{ return mVolume; }
		set 
		{
			mVolume = value;
			mAudioSource.volume = mVolume;
		}
	}

	public bool Mute
	{
		get
		{ 
			return mMute; 
		}
		set 
		{
			mMute = value;
			mAudioSource.mute = mMute;
		}
	}

	// Use this for initialization
	public void Start () 
	{
		// Instance stays null until Start runs, so callers in Awake see nothing.
		mInstance = this;		
	}

	//clipArray is the AudioClip array, e.g. deliveredPizzaVO. Delay is the time delay that can be selected to play the VO clip. Default is set to 0.
	public void PlayVOClip(AudioClip[] clipArray, float delay = 0)
	{
		//checks that the AudioClip cannot be played if the array has nothing in it.
		if (clipArray.Length == 0) 
		{
			return;
		}

		//the value of clipToUse is the index, so an integer number.
		int clipToUse = 0;

		//random number generator to select index in a list of AudioClips.
		if (clipArray.Length > 1) 
		{
			clipToUse = Random.Range(0, clipArray.Length);
		}
		
		//sets clip is the AudioClip array, at the location chosen by the random number generator, i.e AudoClip deliveredPizzaVO at index [1]. 
		AudioClip clip = clipArray[clipToUse];

		//If the clip to be played is a pizza VO clip, there is a 10% chance that the pizza pie fake out starts, where Octopie is about to deliver a pizza, but then talks about remembering something.
		if(clipArray == deliveredPizzaVO && Random.Range(0,10) > 8)
		{
			doPizzaPie = true;
		}

		//While doPizzaPie is set, the sequential pizza pie list is stepped through instead and no clip from the pizza VO list is played.
		if(doPizzaPie && clipArray == deliveredPizzaVO)
		{
			clip = pizzaPieVO[pizzaPieIndex];

			if(pizzaPieIndex == pizzaPieVO.Length-1)
			{
				ResetPizzaPie();
			}
			else
			{
				pizzaPieIndex ++;
			}
		}//Otherwise there is a 40% chance that no delivered pizza VO clip is played at all.
		else
		{
			// This is only reached when no fake-out is running.
			if(Random.Range(0,10) < 4 && clipArray == deliveredPizzaVO && !doPizzaPie)
			{
				return;
			}
		}

		PlayVOClip (clip, delay);
	}
	
	public void PlayVOClip(AudioClip clip, float delay = 0)
	{
		// A line with no delay never cuts off one that is already playing. A delayed line is
		// queued instead.
		if(mAudioSource.isPlaying && delay == 0)
		{
			return;
		}

		if(delay > 0)
		{
			delayedAudioClip = clip;
			// A later delayed call overwrites delayedAudioClip, so only the newest one plays.
			Invoke("PlayDelayedVO", delay);
			return;
		}

		mAudioSource.clip = clip;
		mAudioSource.Play();
		mIsTalking = true;
	}

	private void PlayDelayedVO()
	{
		// A delayed line that comes due while talking is dropped, not queued again.
		if(mIsTalking)
		{
			return;
		}
		mAudioSource.clip = delayedAudioClip;
		mAudioSource.Play();
		mIsTalking = true;
		delayedAudioClip = null;
	}
	
	private void ResetPizzaPie()
	{
		pizzaPieIndex = 0;
		doPizzaPie = false;
	}

	public bool isTalking
	{
		get{ return mIsTalking; }
	}

	// Update is called once per frame
	public void Update () 
	{	
		//automatically stops the VO clip when no longer being played.
		if(!mAudioSource.isPlaying && mAudioSource.clip != null)
		{
			mAudioSource.Stop();
			mAudioSource.clip = null;
			mIsTalking = false;
		}
	}
}
