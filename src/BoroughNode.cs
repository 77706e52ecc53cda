/*
 * Map node for a borough that registers itself with the borough manager, unlocks once the player's
 * experience level reaches its threshold, and persists the high score of each of its levels. Start
 * keeps the untranslated name before translating the display name, because save keys are built
 * from the untranslated one and LoadBoroughData runs right after.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class BoroughNode : MonoBehaviour {

	public GameObject mIconObj;
	[SerializeField] LevelNode[] mLevelsData;
	LevelNode mLevelSelected;
	[SerializeField] UnlockConditions mUnlockConditions;
	LevelNode mSelectedLevel;
	[SerializeField] string mBoroughName;
	string mEnglishBoroughName;
	[SerializeField] bool isUnlocked;
	[SerializeField] public int mBuildingModelIndex;
	int mLevelIndex;

	[Serializable] 
	public struct UnlockConditions {
		public int ExperienceLevel;
	}

	void Start() {
		WorldManager.Instance.mBoroughManager.AddBorough(this);
		mEnglishBoroughName = mBoroughName;
		mBoroughName = Translator.Instance.Token(mBoroughName);
		LoadBoroughData();
	}
	
	#region Properties
	public string BoroughName {
		get { return mBoroughName; }
	}
	
	public string EnglishBoroughName {
		get { return mEnglishBoroughName; }
	}

	public LevelNode[] Levels {
		get { return mLevelsData; }
	}
	
	public UnlockConditions Condition {
		get { return mUnlockConditions; }
	}
	
	public LevelNode Level {
		get { return mSelectedLevel; }
		set { mSelectedLevel = value; }
	}
	
	public int LevelIndex {
		get { return mLevelIndex; }
		set { mLevelIndex = value; }
	}
	
	public int BuildingModelIndex {
		get { return mBuildingModelIndex; }
	}

	public bool Unlocked {
		get { return isUnlocked; }
		set { 
			isUnlocked = value; 
			
			// Every assignment, including the one in CheckConditions, recolours the icon: green
			// when unlocked, red when locked.
			if (isUnlocked) {
				mIconObj.GetComponent<Renderer>().material.color = Color.green;
			} else {
				mIconObj.GetComponent<Renderer>().material.color = Color.red;
			}
			
		}
	}
	#endregion
	
	public bool UpdateBorough() {
		// Conditions are skipped once the borough is unlocked, so this call never relocks it.
		if (!isUnlocked && CheckConditions()) {
			isUnlocked = true;
		}
		return isUnlocked;
	}
	
	public void OnClick() {

	}

	public bool CheckUnlockCondition(int i_level) {
		return i_level >= mUnlockConditions.ExperienceLevel;
	}
	
	bool CheckConditions() {
		bool value = false;
		// Equal levels pass too: a threshold of 5 with player level 5 unlocks.
		if (mUnlockConditions.ExperienceLevel <= WorldManager.Instance.mExperienceManager.Level) {
			value = true;
		}
		
		Unlocked = value;
		
		return value;
	}

	void SaveBoroughData() {

		SaveLoadManager.Instance.GetSaveLoadFile();

		for (int i = 0; i < mLevelsData.Length; i++) {
            SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();
			// Keys combine the English name and the level index, e.g. borough Harbor, index 2
			// gives record LevelDataHarbor2, each holding a highScore field.
			SaveLoadManager.SaveLoadRecord record = file.GetSaveLoadRecord("LevelData" + mEnglishBoroughName + i, true);
			record.GetSaveLoadField("highScore", true).Integer = mLevelsData[i].HighScore;
		
		} 
	}
	
	void LoadBoroughData() {

		for (int i = 0; i < mLevelsData.Length; i++) {
			SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();
			SaveLoadManager.SaveLoadRecord record = file.GetSaveLoadRecord("LevelData" + mEnglishBoroughName + i, true);
			// LevelNode is a class, so this writes the high score straight into the node held in
			// mLevelsData.
			mLevelsData[i].HighScore = record.GetSaveLoadField("highScore", true).Integer;
			
		} 
	}
	
	public void SaveLevelData() {
		SaveBoroughData();
	}
}
