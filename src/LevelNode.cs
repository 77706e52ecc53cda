/*
 * Serializable per-level data inside a borough: obstacle set, spawn timing, building layout,
 * patron limits, plus name, difficulty, unlock flag and high score. UpdateScore carries a result
 * to storage, reporting it and then asking the borough manager to save all levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LevelNode {
	[SerializeField] ObstacleManager.ObstacleData[] mObstacleData;
	[SerializeField] Vector2 mSpawnTime;
	[SerializeField] BuildingData mBuildingData;
	[SerializeField] UnlockConditions mUnlockConditions;
	[SerializeField] LevelData mLevelData;
    /// <summary>
    /// Not loaded from saved data; it starts as Available, the enum's zero value, until Completed
    /// or CheckStatus changes it.
    /// </summary>
    NodeStatus mStatus;
    bool mFirstTimeUnlock;

    // values for spawning patron data
    // different for each level since the buildings will have a different number of floor and windows
    public Vector2 mPatronSpawnTimes = new Vector2(0.25f, 1f);
    public int mMaxPatrons = 5;
    public float mDurationModifier = 1f;

	[Serializable] 
	public struct UnlockConditions {
	}
	
	[Serializable] 
	public struct BuildingData {		
		public int FloorsNumber;
		public int WindowsNumber;
		public Window.PatronData[] Patrons;
        public Window.EnemyData[] Enemies;
	}
	
	[Serializable] 
	public struct LevelData {
		public string Name;
		public int HighScore;
		public int Difficult;
		public bool UnLocked;
	}
	
	public enum NodeStatus : int {
		Available,Complete,Lock
	}

	#region Properties
	public ObstacleManager.ObstacleData[] ObstacleData {
		get { return mObstacleData; }
	}
	
	public Vector2 SpawnTimes {
		get { return mSpawnTime; }
	}

	public BuildingData Building {
		get { return mBuildingData; }
	}

	public UnlockConditions Conditions {
		get { return mUnlockConditions; }
	}
	
	public string LevelName {
		get { return mLevelData.Name; }
	}

	public int HighScore {
		get { return mLevelData.HighScore; }
		set { mLevelData.HighScore = value; }
	}

	public bool Unlocked {
		get { return mLevelData.UnLocked; }
		set { mLevelData.UnLocked = value; }
	}

	public int Difficult {
		get { return mLevelData.Difficult; }
	}

	public NodeStatus Status {
		get { return mStatus; }
	}
	#endregion

    public void Completed() {
        mStatus = NodeStatus.Complete;
    }

	public void UpdateNode() {

	}

	public void UpdateScore(int i_score) {
        // Only strictly lower scores are dropped, so a score equal to the high score, say 500
        // against 500, is still reported and saved.
        if (i_score < mLevelData.HighScore) {
            return;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add(BririRen.mSuiteName + ".highScore", i_score.ToString());
        data.Add(BririRen.mSuiteName + ".AreaName", WorldManager.Instance.mBoroughManager.Borough.EnglishBoroughName);

        BririRen.CallOmniture("High Score", data);

		// Stored before SaveLevelsData so that the save picks up the new value.
		mLevelData.HighScore = i_score;
		
        WorldManager.Instance.mBoroughManager.SaveLevelsData();
	}

	bool CheckConditions() {

		return true;
	}
	
	void UpdateSprite() {
	
	}

	void CheckStatus() {
		if (mLevelData.UnLocked) {
			mStatus = NodeStatus.Available;
		} else {
			mStatus = NodeStatus.Lock;
		}
	}
}
