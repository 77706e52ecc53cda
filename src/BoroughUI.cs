/*
 * Fills a borough card with a borough's name, lock state and one button per level, and hands level
 * clicks back to a caller. SetBoroughData activates the card, stores the borough and then fills
 * each level button from that stored borough, so the store must come before the loop.
 * SetCallbackButtons is called separately and routes each level button to a callback with that
 * button's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoroughUI : MonoBehaviour {
    // public interface
    public delegate void LevelSelectCallback(int i_index);

    // private members
    [SerializeField]
    private BoroughNode mBoroughData;

    [SerializeField]
    private Button mButtonClose;
    [SerializeField]
    private Button mButtonNext;
    [SerializeField]
    private Button mButtonPrev;
    [SerializeField]
    private LevelButton[] mButtonLevels;
    [SerializeField]
    private Image mImageLock;
    [SerializeField]
    private Text mTextName;

    [SerializeField]
    private LevelNode mSelectedLevel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public Button BtnNext
    {
        get { return mButtonNext; }
    }
    public Button BtnPrev
    {
        get { return mButtonPrev; }
    }
    public Button BtnClose
    {
        get { return mButtonClose; }
    }
    public LevelButton[] BtnLevels
    {
        get { return mButtonLevels; }
    }
    public Text TextName
    {
        get { return mTextName; }
    }

    public void SetBoroughData(BoroughNode i_borough)
    {
        // activate gameobject
        gameObject.SetActive(true);

        // determine if UI should be locked
        if (i_borough.Unlocked)
        {
            mImageLock.enabled = false;
        }
        else
        {
            mImageLock.enabled = true;
        }
        
        // borough name populations
        mBoroughData = i_borough;
        mTextName.text = i_borough.BoroughName;

        // update font
		Font font = Translator.Instance.GetFont();
		
		// The translator's font replaces the current one only when it returns one; otherwise the
		// text keeps its existing font.
		if(font != null)
		{
			mTextName.font = font;
		}

        // level population
        for (int i = 0; i < mButtonLevels.Length; ++i)
        {
            PopulateLevelInformation(i, i_borough.Unlocked);
        }
    }

    public void SetCallbackButtons(LevelSelectCallback i_callback)
    {
        // Each call adds listeners without removing earlier ones.
        for (int i = 0; i < mButtonLevels.Length; ++i)
        {
            // Copying i gives each closure its own index; capturing the loop variable directly
            // would hand every listener the value i has after the loop ends.
            int number = i;
            mButtonLevels[i].BtnLevel.onClick.AddListener(() => {
                i_callback(number);
            });
        }

    }


    void PopulateLevelInformation(int i_index, bool i_active)
    {
        // shorthand
        LevelButton curr = mButtonLevels[i_index];
        curr.BtnLevel.interactable = i_active;

        // current borough
        LevelNode level_data = mBoroughData.Levels[i_index];
        curr.TextName.text = level_data.LevelName;
        curr.TextBest.text = "Best: " + level_data.HighScore;
    }
}
