/*
 * Keeps the registered BoroughNodes and the selected one. It finds boroughs by their
 * BuildingModelIndex, not by list position, and asks locked nodes whether they now unlock. The
 * selected index is saved through SaveLoadManager under "borough"/"boroughIndex" and written to
 * disk. LoadBorough reads that value into mLoadedIndex without changing the selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoroughManager : MonoBehaviour
{
    [SerializeField]
    BoroughNode mBoroughSelected;

    [SerializeField]
    bool mTouchOn;

    List<BoroughNode> mBoroughList = new List<BoroughNode>();
    int mLoadedIndex;

    public List<BoroughNode> BoroughList
    {
        get { return mBoroughList; }
    }

    public int Count
    {
        get { return mBoroughList.Count; }
    }

    public BoroughNode Borough
    {
        get { return mBoroughSelected; }
        // A voice clip plays only when a different, non-null borough is selected, chosen from
        // boroughName by the new node's BuildingModelIndex. Setting null clears the selection
        // silently.
        set {
            if ( value != null && mBoroughSelected != value )
            {
                OctopieVOManager.Instance.PlayVOClip( OctopieVOManager.Instance.boroughName[ value.BuildingModelIndex ] , 0.5f );
            }
            mBoroughSelected = value;
        }
    }

    public bool Touch
    {
        get { return mTouchOn; }
        set { mTouchOn = value; }
    }

    public int BoroughIndex
    {
        // Returns -1 when nothing is selected. Otherwise it returns the node's BuildingModelIndex,
        // not its list position.
        get {
            if ( mBoroughSelected == null )
            {
                return -1;
            }
            return mBoroughSelected.BuildingModelIndex;
        }
    }

    public void OnEnter()
    {
        CheckBoroughConditions();
    }

    public void OnExit()
    { }

    /// <summary>
    /// Needs a selected borough. It returns null once the next index reaches Count, which assumes
    /// indices run 0..Count-1. Example: Count 3 and selected index 1 looks for index 2. If no node
    /// has that index, the first list entry is returned.
    /// </summary>
    public BoroughNode NextBorough()
    {
        int nextIndex = mBoroughSelected.BuildingModelIndex;
        nextIndex++;
        if ( nextIndex >= mBoroughList.Count )
        {
            return null;
        }

        int workingIndex = 0;
        for ( int i = 0 ; i < mBoroughList.Count ; i++ )
        {
            if ( mBoroughList[ i ].BuildingModelIndex == nextIndex )
            {
                workingIndex = i;
                break;
            }
        }
        return mBoroughList[ workingIndex ];
    }

    public BoroughNode BoroughByIndex( int i_index )
    {
        for ( int i = 0 ; i < mBoroughList.Count ; i++ )
        {
            if ( mBoroughList[ i ].BuildingModelIndex == i_index )
            {
                return mBoroughList[ i ];
            }
        }
        return null;
    }

    /// <summary>
    /// Last unlocked (maximum index)
    /// </summary>
    public BoroughNode LastUnlockedBorough()
    {
        BoroughNode outputBorough = null;
        for ( int i = 0 ; i < mBoroughList.Count ; i ++ )
        {
            BoroughNode borough = BoroughByIndex( i );
            if ( !borough.Unlocked )
            {
                break;
            }
            outputBorough = borough;
        }
        return outputBorough;
    }

    public void AddBorough( BoroughNode i_borough )
    {
        // Adding an already-listed node does nothing.
        if ( !mBoroughList.Contains( i_borough ) )
        {
            mBoroughList.Add( i_borough );
        }
    }

    public void RemoveBorough( BoroughNode i_borough )
    {
        if ( mBoroughList.Contains( i_borough ) )
        {
            mBoroughList.Remove( i_borough );
        }
    }

    /// <summary>
    /// The &amp;&amp; order calls UpdateBorough only on locked nodes. Because !boroughUnlocked is
    /// tested last, every locked node is still updated after one reports true. The result is true
    /// if any node returned true.
    /// </summary>
    public bool CheckBoroughConditions()
    {
        bool boroughUnlocked = false;
        for ( int i = 0 ; i < mBoroughList.Count ; i++ )
        {
            if ( !mBoroughList[ i ].Unlocked && mBoroughList[ i ].UpdateBorough() && !boroughUnlocked )
            {
                boroughUnlocked = true;
            }
        }
        return boroughUnlocked;
    }

    /// <summary>
    /// Needs a selected borough. Each call writes the whole save file to disk.
    /// </summary>
    public void SaveBorough()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord boroughRecord = saveFile.GetSaveLoadRecord( "borough" , true );
        // save to current
        SaveLoadManager.SaveLoadField boroughField = boroughRecord.GetSaveLoadField( "boroughIndex" , true );
        boroughField.Integer = mBoroughSelected.BuildingModelIndex;
        SaveLoadManager.Instance.WriteSaveFileToDisk();
    }

    public void LoadBorough()
    {
        SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
        SaveLoadManager.SaveLoadRecord boroughRecord = saveFile.GetSaveLoadRecord( "borough" , true );
        mLoadedIndex = boroughRecord.GetSaveLoadField( "boroughIndex" , true ).Integer;
    }

    public void SaveLevelsData()
    {
        for ( int i = 0 ; i < mBoroughList.Count ; i ++ )
        {
            mBoroughList[ i ].SaveLevelData();
        }
    }
}
