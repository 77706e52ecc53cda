/*
 * Tracks level nodes and refreshes them as a map. OnEnter clears the selected level, subscribes
 * OnTouch to the "TouchBegin" signal and updates every node. OnExit removes that same listener, so
 * the two calls come in pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelNodeManager : MonoBehaviour
{
    private LevelNode mLevelSelected;
    private List<LevelNode> mLevelNodeList = new List<LevelNode>();

    public delegate void Callback(LevelNode i_level);

    void Start ()
    {
    }

    public void OnEnter()
    {
        mLevelSelected = null;
        LinkTouchControl();
        UpdateLevelMap();
    }

    public void OnExit()
    {
        UnLinkTouchControl();
    }

    public LevelNode Level
    {
        get { return mLevelSelected; }
        set { mLevelSelected = value; }
    }

    /// <summary>
    /// Duplicates are ignored, so each node is updated once per UpdateLevelMap.
    /// </summary>
    public void AddLevel(LevelNode i_level)
    {
        if(!mLevelNodeList.Contains(i_level))
            mLevelNodeList.Add(i_level);
    }

    /// <summary>
    /// Removing a node that is not in the list does nothing.
    /// </summary>
    public void RemoveLevel(LevelNode i_level)
    {
        if(mLevelNodeList.Contains(i_level))
            mLevelNodeList.Remove(i_level);
    }

    public void UpdateLevelMap()
    {
        for (int i = 0; i < mLevelNodeList.Count; ++i )
            mLevelNodeList[i].UpdateNode();
    }

    public void SetLevelNodeCallback(Callback i_callback)
    {

    }

    private void LinkTouchControl()
    {
        Signal.AddListener<Vector2>("TouchBegin", OnTouch);
    }

    private void UnLinkTouchControl()
    {
        Signal.RemoveListener<Vector2>("TouchBegin", OnTouch);
    }

    private void OnTouch(Vector2 i_touch)
    {
    }
}
