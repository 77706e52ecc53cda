/*
 * Keeps the player's true currency, capped at 99999, and saves it on every change. mShowAmount is
 * a separate display value that Update steps toward the true amount one frame at a time after
 * AddAmount, until the two match.
 */
using UnityEngine;

public class CurrencyManager : MonoBehaviour
{
    // smooth the graphical currency increase
    private int mShowAmount;
    [SerializeField]
    private int mTrueAmount;
    private bool mUpdateCurrency;

    private void Start()
    {
        LoadCurrency();
    }

    private void Update()
    {
        if (mUpdateCurrency)
        {
            mUpdateCurrency = CheckAmount();
        }
    }
    public bool Updating
    {
        get { return mUpdateCurrency; }
    }
    public int Currency
    {
        get { return mTrueAmount; }
    }

    public int ShowAmount
    {
        get { return mShowAmount; }
    }

    /// <summary>
    /// The display value first snaps to the old total, so the animation counts from the previous
    /// amount even if an earlier count was unfinished. There is no lower bound, so negative
    /// additions can take the total below zero.
    /// </summary>
    public void AddAmount( int i_add )
    {
        mShowAmount = mTrueAmount;
        mTrueAmount += i_add;
        if ( mTrueAmount > 99999 )
        {
            mTrueAmount = 99999;
        }
        mUpdateCurrency = true;

        SaveCurrency();
    }

    /// <summary>
    /// Sets both values at once with no animation. The update flag is left unchanged.
    /// </summary>
    public void SetAmount( int i_amount )
    {
        mTrueAmount = i_amount;
        if ( mTrueAmount > 99999 )
        {
            mTrueAmount = 99999;
        }
        mShowAmount = mTrueAmount;
        SaveCurrency();
    }

    /// <summary>
    /// Steps by 10 while the gap is over 100, then by 1, so it never overshoots. Example: show 0
    /// and true 250 takes 15 steps of 10 to reach 150, then 100 steps of 1. Returning false makes
    /// Update stop calling this.
    /// </summary>
    private bool CheckAmount()
    {
        if ( mShowAmount == mTrueAmount )
        {
            return false;
        }
        if ( mShowAmount < mTrueAmount )
        {
            int difference = mTrueAmount - mShowAmount;
            int inc = 1;
            if ( difference > 100 )
            {
                inc = 10;
            }
            mShowAmount += inc;
        }
        else 
        {
            int difference = mShowAmount - mTrueAmount;
            int inc = 1;
            if ( difference > 100 )
            {
                inc = 10;
            }
            mShowAmount -= inc;
        }
        return true;
    }

    private void SaveCurrency()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord currencyRecord = saveFile.GetSaveLoadRecord( "currency" , true );
        SaveLoadManager.SaveLoadField field = currencyRecord.GetSaveLoadField( "trueAmount" , true );
        field.Integer = mTrueAmount;
        SaveLoadManager.Instance.WriteSaveFileToDisk();
    }

    /// <summary>
    /// Loading through SetAmount clamps the stored value and saves it back right away.
    /// </summary>
    private void LoadCurrency()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord currencyRecord = saveFile.GetSaveLoadRecord( "currency" , true );
        SaveLoadManager.SaveLoadField field = currencyRecord.GetSaveLoadField( "trueAmount" , true );
        SetAmount(field.Integer);

    }
}
