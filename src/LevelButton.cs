/*
 * Shows a level's name and best score, and draws its star rating by switching each star image
 * between an empty and a full sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
	[SerializeField]
	private Button mButtonLevel;

	[SerializeField]
	private Image[] mImageStars; 

	[SerializeField]
	private Text mTextName;
	[SerializeField]
	private Text mtextBestScore;

	public Sprite mSpriteEmptyStar;
	public Sprite mSpriteFullStar;

	private int mStars;

	private void Start()
	{
		mStars = 0;
		UpdateStars(mStars);
	}

	public Button BtnLevel { get { return mButtonLevel; } }
	public Text TextName { get { return mTextName; } }
	public Text TextBest { get { return mtextBestScore; } }

	public int Stars { get { return mStars; } }

	/// <summary>
	/// Fills the first i_number stars and empties the rest. With three images, 2 gives full, full,
	/// empty, and 0 (as Start uses) empties all.
	/// </summary>
	public void UpdateStars(int i_number)
	{
		mStars = i_number;

		for(int i = 0; i < mImageStars.Length; ++i)
		{
			if(i < i_number)
			{
				mImageStars[i].sprite = mSpriteFullStar;
			}
			else
			{
				mImageStars[i].sprite = mSpriteEmptyStar;
			}
		}
	}
}
