/*
 * Animates an experience bar for one borough's four levels, placing milestone markers along it and
 * unlocking them as the fill passes. Initialize must run first to fetch the managers and measure
 * the bar. OnEnter then picks the borough, resets the markers and draws the current fill through
 * BeforeUpdateProgressBar. StartProgress sets a target that Update fills toward each frame through
 * UpdateBar. Each marker reached while the fill animates raises mLevel and sets NewUnlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	public Sprite[] mSpriteBarBase;
	public Sprite[] mSpriteBarFrameBase;
	public Sprite[] mSpriteBars;
	public Sprite[] mSpritesMileStones; //0 - full,  1 - empty, 2 - locked
	public Sprite[] mSpritesBoroughs; //0-9 Boroughs
	public Sprite[] mSpritesBoroughsLocked; //0-9 Boroughs locked	

	private BoroughManager mBoroughManager;
	private ExperienceManager mExpManager;

	[SerializeField]
	private MileStone[] mMilesStones = null;
	[SerializeField]
	private Image mImageFrame = null;
	[SerializeField]
	private Image mImageBase = null;
	[SerializeField]
	private Image mImageFiller = null;
	[SerializeField]
	private Image mImageBorough = null;
	[SerializeField]
	private Text mTextName = null;
	[SerializeField]
	private Text mTextNext = null;

	private Color mNormalColor;

	/// <summary>
	/// Full filler width read at Initialize; the fill width is this times mExpForBar over
	/// mExpToFillBar, capped at this value.
	/// </summary>
	private float mMaxWidth;
	/// <summary>
	/// Sum of the four level costs for the shown borough.
	/// </summary>
	private float mExpToFillBar;
	/// <summary>
	/// Experience shown in the bar, counted from the borough's first level.
	/// </summary>
	private float mExpForBar;
	[SerializeField]
	private float mAddRate = 1;
	/// <summary>
	/// Fill speed in experience per second, set to mAddRate times the borough's model index plus
	/// one; index 2 with mAddRate 1 gives 3.
	/// </summary>
	private float mIncreaseRate;
	private float mExpToAdd;
	private int mLevel;

    private string mAudioCounterKey = "ProgressBar";
    private string mAudioMileStoneUnlockKey = "Explosion";
    /// <summary>
    /// Seconds between counter sounds while the bar fills.
    /// </summary>
    private float BAR_AUDIO_DELAY = 0.05f;
    private float currentBarAudioDelay= 0f;
	private bool mUpdateBar;

	public bool Updating
	{
		get
		{
			return mUpdateBar;
		}
	}

	private bool mNewUnlock;
	public bool NewUnlock
	{
		get
		{
			return mNewUnlock;
		}
		set
		{
			mNewUnlock = value;
		}
	}

	//Should only be called after bar is completely loaded
	public int Level {
		get {
			return mLevel;		
		}
	}
	private bool mBarUpdateComplete;

	void Update()
	{
		if (mUpdateBar)
		{
			UpdateBar();
		}
	}

	public void Initialize()
	{
		mExpManager		= WorldManager.Instance.mExperienceManager;
		mBoroughManager	= WorldManager.Instance.mBoroughManager;
		mNormalColor	= mTextName.color;
		mMaxWidth		= mImageFiller.rectTransform.sizeDelta.x;
	}

	/// <summary>
	/// Once the fill has finished, unpausing does not restart it.
	/// </summary>
	public void Pause(bool i_value)
	{
		if(mBarUpdateComplete)
		{
			mUpdateBar = false;
		}
		else
		{
			mUpdateBar = !i_value;
		}
	}

	public void OnEnter(bool useHigh = false)
	{
		mNewUnlock = false;
		mUpdateBar = false;
		mBarUpdateComplete = false;

		mLevel = mExpManager.Level;

		ResetMileStones();

		BoroughNode current = null;
		BoroughNode next = null;

		if(useHigh)
		{
			// There are four levels per borough, so level / 4 gives the borough index. For
			// example, level 13 gives 3. The cap of 4 keeps boroughIndex+1 at 5 or below.
			int boroughIndex = mLevel / 4;
			if(boroughIndex >= 5) //greater than four might not be good anymore
			{
				boroughIndex = 4;
			}

			current = mBoroughManager.BoroughByIndex(boroughIndex);
			next = mBoroughManager.BoroughByIndex(boroughIndex+1);
			// When BoroughByIndex returns null, the current borough's name is shown, but the
			// sprite still uses boroughIndex.
			mTextName.text = (current != null ? current : mBoroughManager.Borough).BoroughName;
			mImageBorough.sprite = mSpritesBoroughs[boroughIndex];
		}
		else
		{
			current = mBoroughManager.Borough;
			next = mBoroughManager.NextBorough();
			mTextName.text = current.BoroughName;
			mImageBorough.sprite = mSpritesBoroughs[current.BuildingModelIndex];
		}

		Font font = Translator.Instance.GetFont();
		if(font != null)
		{
			mTextName.font = font;
		}

		if(next != null)
		{
			mTextNext.text = next.BoroughName;
		}
		else
		{
			mTextNext.text = Translator.Instance.Token("TruckUnlock_Space");
		}

		if(current != null)
		{
			// Without a current borough, the base rate is used and BeforeUpdateProgressBar falls
			// back to the first four levels.
			mIncreaseRate = mAddRate * (current.BuildingModelIndex + 1);
		}
		else
		{
			mIncreaseRate = mAddRate;
		}


		BeforeUpdateProgressBar(current != null ? current.BuildingModelIndex : 0);
	}

	/// <summary>
	/// The target is measured from the fill already shown, so a second call during a fill aims
	/// further from the partly filled value.
	/// </summary>
	public void StartProgress(float i_exp)
	{
		mExpToAdd = mExpForBar + i_exp;
		mUpdateBar = true;
	}

	public void ZeroBar()
	{
		Vector2 updatedSize = mImageFiller.rectTransform.sizeDelta;
		updatedSize.x = 0;
		mImageFiller.rectTransform.sizeDelta = updatedSize;
	}

	public void UnLocked(bool i_value)
	{
		//locked
		if(i_value == false)
		{
			// Index 1 sprites give the locked look and index 0 the unlocked one; locking also
			// greys the name and empties the bar.
			mImageBase.sprite = mSpriteBarBase[1];
			mImageFrame.sprite = mSpriteBarFrameBase[1];
			for(int i=0; i < mMilesStones.Length; ++i)
			{
				mMilesStones[i].SwapSprite(mSpritesMileStones[2]);
				mMilesStones[i].SwapBarSprite(mSpriteBars[1]);
			}

			mTextName.color = Color.gray;

			ZeroBar();
		}
		else
		{
			mImageBase.sprite = mSpriteBarBase[0];
			mImageFrame.sprite = mSpriteBarFrameBase[0];
			for(int i=0; i < mMilesStones.Length; ++i)
			{
				mMilesStones[i].SwapBarSprite(mSpriteBars[0]);
			}
			mTextName.color = mNormalColor;
		}
	}

	private void UpdateBar()
	{
		mExpForBar += mIncreaseRate * Time.deltaTime;

		// At the end of the bar, or at the target, fill is capped and filling stops; the filler and
		// the markers below then show it, and the last marker counts the level of a full bar.
		// ProgressBarUpdateComplete is sent only once per OnEnter.
		if(mExpForBar >= mExpToFillBar)
		{
			mExpForBar = mExpToFillBar;
			mUpdateBar = false;
			if(mBarUpdateComplete == false)
			{
				Signal.Send("ProgressBarUpdateComplete");
				mBarUpdateComplete = true;
			}
		}
		else if(mExpForBar > mExpToAdd)
		{
			mExpForBar = mExpToAdd;
			mUpdateBar = false;
			if(mBarUpdateComplete == false)
			{
				Signal.Send("ProgressBarUpdateComplete");
				mBarUpdateComplete = true;
			}
		}
		else
		{
			if(currentBarAudioDelay > 0)
			{
				currentBarAudioDelay -= Time.deltaTime;
			}
			else
			{
				currentBarAudioDelay = BAR_AUDIO_DELAY;
				AudioManager.Instance.PlayEffect(3, mAudioCounterKey);
			}
		}

		Vector2 updatedSize = mImageFiller.rectTransform.sizeDelta;
		updatedSize.x = (mExpForBar /mExpToFillBar ) * mMaxWidth;

		if(updatedSize.x > mMaxWidth)
		{
			updatedSize.x = mMaxWidth;
		}

		mImageFiller.rectTransform.sizeDelta = updatedSize;

		CheckMileStones(true);
	}
		
	//Meant to be called on entering the shop scene
	private void BeforeUpdateProgressBar(int i_index)
	{
		int start = 0;
		// Borough i_index owns entries i_index*4 to i_index*4+3 of mLevelExperienceValues; index 2
		// uses entries 8 to 11.
		start = i_index * 4; //4 is max level per borough;
		mExpToFillBar = 0f;

		int[] levelCosts = new int[4];
		for(int i= 0; i < 4; ++i)
		{
			mExpToFillBar += mExpManager.mLevelExperienceValues[start+i];
			levelCosts[i] = mExpManager.mLevelExperienceValues[start+i];
		}

		//Updated MileStone positions
		Vector3 position = mImageFiller.rectTransform.anchoredPosition;
		// Markers sit 0.7 of a marker's height below the filler, each at the x where the running
		// cost reaches its level, so there must be at most four; costs 10, 20, 30 and 40 place
		// them at 0.1, 0.3, 0.6 and 1.0 of mMaxWidth.
		position.y -= mMilesStones[0].MainImage.rectTransform.sizeDelta.y * 0.7f;
		float totalExpValue = 0f;

		for(int i=0; i < mMilesStones.Length; ++i)
		{
			Vector2 updatedPosition = position;
			totalExpValue += levelCosts[i];
			updatedPosition.x += (totalExpValue / mExpToFillBar) * mMaxWidth;
			mMilesStones[i].rectTransform.anchoredPosition = updatedPosition;
		}

		int level = mExpManager.Level;
		mExpForBar = 0f;
		// Adds the cost of each level already finished in this borough; level 10 in borough 2 adds
		// entries 9 and 8, and then the experience inside the current level.
		for(int i=level-1; i >= start; --i)
		{
			mExpForBar += mExpManager.mLevelExperienceValues[i];
		}

		mExpForBar += mExpManager.Experience;

		//Progress bar
		Vector2 updatedSize = mImageFiller.rectTransform.sizeDelta;
		updatedSize.x = (mExpForBar /mExpToFillBar ) * mMaxWidth;
		if(updatedSize.x > mMaxWidth)
		{
			updatedSize.x = mMaxWidth;
		}
		mImageFiller.rectTransform.sizeDelta = updatedSize;

		// Runs without audio, so markers already passed are unlocked without raising mLevel or
		// setting NewUnlock.
		CheckMileStones();
	}

	private void ResetMileStones()
	{
		for(int i=0; i < mMilesStones.Length; ++i)
		{
			mMilesStones[i].SwapSprite(mSpritesMileStones[1]);
			mMilesStones[i].Unlock(false);
		}
	}

	private void CheckMileStones(bool i_playAudio = false)
	{
		// The fill's anchored x plus its current width, in the same frame the markers were placed
		// in.
		float barAdvance = mImageFiller.rectTransform.anchoredPosition.x + mImageFiller.rectTransform.sizeDelta.x;
		for(int i=0; i < mMilesStones.Length; ++i)
		{
			if(mMilesStones[i].Unlocked == false)
			{
				// Approximately lets a marker at exactly the full width unlock despite float
				// error.
				if(barAdvance >= mMilesStones[i].rectTransform.anchoredPosition.x ||
					Mathf.Approximately(barAdvance, mMilesStones[i].rectTransform.anchoredPosition.x))
				{
					if(i_playAudio)
					{
                        AudioManager.Instance.PlayEffect(2, mAudioMileStoneUnlockKey);
						// increment level progression per unlock
						++mLevel;
						mNewUnlock = true;
					}

					mMilesStones[i].SwapSprite(mSpritesMileStones[0]);
					mMilesStones[i].Unlock(true);
				}
			}
		}
	}

}
