/*
 * Tracks the player's level and the experience earned within it. mLevelExperienceValues[level] is
 * the amount needed to leave that level, and any extra carries into the next. Experience arrives
 * through the "AddExperience" signal registered in Start. Each change is saved under the
 * "experience" record and written to disk.
 */
using UnityEngine;

public class ExperienceManager : MonoBehaviour
{
    public int[] mLevelExperienceValues;
    private int mLevel;
    private int mExperience;

    public int Level
    {
        get { return mLevel; }
    }

    public int Experience
    {
        get { return mExperience; }
    }

    /// <summary>
    /// Reads the entry after the current level, or the last entry once past the table. LevelUp and
    /// ExpForNextLevel use the entry at mLevel instead.
    /// </summary>
    public int ExperienceToLevel
    {
        get {
            if ( mLevel + 1 < mLevelExperienceValues.Length )
            {
                return mLevelExperienceValues[ mLevel + 1 ];
            }
            return mLevelExperienceValues[ mLevelExperienceValues.Length - 1 ];
        }
    }

    void Start()
    {
        Signal.AddListener<int>( "AddExperience" , new Callback<int>( AddExperience ) );
        LoadExperience();
    }

    /// <summary>
    /// The experience still missing to leave the current level. It is 0 once the level has reached
    /// the end of the table.
    /// </summary>
    public int ExpForNextLevel()
    {
        if ( mLevel < mLevelExperienceValues.Length )
        {
            int exp = mLevelExperienceValues[ mLevel ];
            return exp - mExperience;
        }
        else
        {
            return 0;
        }
    }

    public void AddExperience( int i_value )
    {
        mExperience += i_value;
        LevelUp();
    }

    /// <summary>
    /// Stores the values as given without calling LevelUp, so experience above the threshold stays
    /// until the next AddExperience.
    /// </summary>
    public void SetLevelExperience( int i_level , int i_exp )
    {
        mLevel = i_level;
        mExperience = i_exp;
        SaveExperience();
    }

    public void ResetExperience()
    {
        mLevel = 0;
        mExperience = 0;
        SaveExperience();
    }

    /// <summary>
    /// Recursion handles several level gains at once. Example: table [100,200], level 0 and
    /// experience 350 becomes level 1 with 250, then level 2 with 50, and stops because 2 is not
    /// below the length. Past the table, experience keeps growing. Each recursive step saves and
    /// writes to disk.
    /// </summary>
    private void LevelUp()
    {
        if ( mLevel < mLevelExperienceValues.Length && mExperience >= mLevelExperienceValues[ mLevel ] )
        {
            mExperience = mExperience - mLevelExperienceValues[ mLevel ];
            mLevel ++;
            Debug.Log( "----Level Up : " + mLevel + " ---- EXP: " + mExperience );
            LevelUp();
        }
        SaveExperience();
    }

    private void LoadExperience()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord record = saveFile.GetSaveLoadRecord( "experience" , true );
        mLevel = record.GetSaveLoadField( "level" , true ).Integer;
        mExperience = record.GetSaveLoadField( "experience" , true ).Integer;

    }

    private void SaveExperience()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord record = saveFile.GetSaveLoadRecord( "experience" , true );
        record.GetSaveLoadField( "level" , true ).Integer = mLevel;
        record.GetSaveLoadField( "experience" , true ).Integer = mExperience;
        SaveLoadManager.Instance.WriteSaveFileToDisk();
    }
}
