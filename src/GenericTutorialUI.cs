/*
 * Shows one tutorial panel at a time from a table keyed by the Tutorial enum. Initialize builds
 * that table by pairing inspector sprites and prefabs with header and body strings from
 * Translator, and it must run before LoadTutorial, which reads the table. LoadTutorial fills the
 * shared image and text fields, may spawn a custom prefab and a custom scrim, and activates the
 * panel; RemoveTutorial hides it again. Both go through ClearOld, so objects spawned for the
 * previous tutorial are destroyed and the gameplay UI is restored before anything new is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenericTutorialUI : MonoBehaviour
{
	public enum Tutorial
	{
		Patron = 0,
		Enemy,
		Fling,
		Obstacle,
		Powerup,
		Ink,
		Garage1,
		Garage2,
		Garage3,
		Map1,
		Map2,
		Slingshot1,
		Slingshot2,
		Slingshot3,
		StoreUnlock,
		BoroughUnlock,
		Borough,
		RPP,
		MachineGun,
		Magnetic,
		Dessert,
		PizzaBomb,
		Pizzaplier,		
		Count
	}

	/// <summary>
	/// One table entry. A null sprite hides the image, a non-null mCustomPrefab is instantiated
	/// under the panel, and a non-null mCustomScrim replaces the built-in mScrim and hides the
	/// gameplay UI while it is shown.
	/// </summary>
	public struct GenericTutorial
	{
		public Sprite mSprite; 
		public string mHeader; 
		public string mBody;
		public GameObject mCustomPrefab;
		public GameObject mCustomScrim;

		/// <summary>
		/// Plain text-and-image entry; both custom objects are set to null because a struct
		/// constructor has to assign every field before it returns.
		/// </summary>
		public GenericTutorial(Sprite sprite, string header, string body)
		{
			mSprite = sprite;
			mHeader = header;
			mBody = body;
			mCustomPrefab = null;
			mCustomScrim = null;
		}
		public GenericTutorial(Sprite sprite, string header, string body, GameObject customPrefab, GameObject customScrim = null)
		{
			mSprite = sprite;
			mHeader = header;
			mBody = body;
			mCustomPrefab = customPrefab;
			mCustomScrim = customScrim;
		}
	}

	public Sprite mSpriteHitBuilding;
	public Sprite mSpriteGarage1;
	public Sprite mSpriteGarage2;
	public Sprite mSpriteGarage3;
	public Sprite mSpriteMap1;
	public Sprite mSpriteMap2;
	public Sprite mSpriteSlingshot1;
	public Sprite mSpriteSlingshot2;
	public Sprite mSpriteSlingshot3;
	public Sprite mSpriteBorough;
	public Sprite mSpriteBoroughUnlock;
	public Sprite mSpriteStoreUnlock;
	public Sprite mSpriteInk;
	public Sprite mSpritePowerup;
	public Sprite mSpriteObstacle;
	public Sprite mSpriteFling;
	public Sprite mSpriteEnemy;
	public Sprite mSpritePatron;
	public Sprite mSpriteRPP;
	public Sprite mSpriteMachineGun;
	public Sprite mSpriteMagnetic;
	public Sprite mSpriteDessert;
	public Sprite mSpritePizzaBomb;
	public Sprite mSpritePizzaplier;

	public GameObject mSlingTutorialPrefab;
	public GameObject mSlingTutorialScrim;
	public GameObject mUnlockTutoriaPrefab;
	public GameObject mGarageTutorialPrefab;

	[SerializeField]
	private Image mImageGeneric;
	[SerializeField]
	private Text mTextHeader;
	[SerializeField]
	private Text mTextBody;
	public Image mScrim;

	/// <summary>
	/// Instances spawned by the current tutorial, kept so ClearOld can destroy them on the next
	/// load or on removal.
	/// </summary>
	private GameObject mCustomTutorialObject;
	private GameObject mCustomScrim;

	private Dictionary<Tutorial, GenericTutorial> mTutorials;

	/// <summary>
	/// True only while this panel has hidden the gameplay UI for a custom scrim, so ClearOld turns
	/// the gameplay UI back on only when this panel was the one that turned it off.
	/// </summary>
	private bool mGameplayUICleared = false;
	private Translator mTranslator;

	private void Start()
	{
	}

	public void Initialize()
	{
		LoadTutorials();
	}

	public void LoadTutorial(Tutorial i_type)
	{
		// Runs before the lookup, so even an unknown type removes the previous tutorial's spawned
		// objects, though the panel itself keeps whatever active state it had.
		ClearOld();

		if (mTutorials.ContainsKey(i_type))
		{
			GenericTutorial tutorial = mTutorials[i_type];

			if (tutorial.mSprite == null)
			{
				mImageGeneric.gameObject.SetActive(false);
			}
			else
			{
				mImageGeneric.sprite = tutorial.mSprite;
				mImageGeneric.gameObject.SetActive(true);
			}

			mTextHeader.text = tutorial.mHeader;

			// The font goes to both text fields only when Translator supplies one; otherwise the
			// fields keep the font they already have.
			var fnt = Translator.Instance.GetFont();

			if(fnt != null)
			{
				mTextHeader.font = fnt;
			}
		
			mTextBody.text = tutorial.mBody;

			if (fnt != null)
			{
				mTextBody.font = fnt;
			}

			if (tutorial.mCustomPrefab != null)
			{
				mCustomTutorialObject = Instantiate(tutorial.mCustomPrefab);
				// Passing false keeps the prefab's local layout, so it is placed relative to this
				// panel rather than keeping its world placement.
				mCustomTutorialObject.transform.SetParent(gameObject.transform, false);
			} 
			if (tutorial.mCustomScrim != null)
			{
				mScrim.gameObject.SetActive(false);
				// Unlike the custom prefab, the custom scrim is instantiated without a parent. The
				// gameplay UI is hidden only if it was active, and the flag records that, so
				// ClearOld does not switch it on when something else had hidden it.
				mCustomScrim = Instantiate(tutorial.mCustomScrim);
				if (WorldManager.Instance.mUIManager.mGamepalyUI.activeSelf)
				{
					mGameplayUICleared = true;
					WorldManager.Instance.mUIManager.mGamepalyUI.SetActive(false);
				}

			}
			else
			{
				mScrim.gameObject.SetActive(true);
			}

			gameObject.SetActive(true);
		}
		else
		{
			// Reached for any key LoadTutorials did not add, such as Count.
			Debug.LogWarning("No Tutorial Type: " + i_type + " found");
		}
	}

	/// <summary>
	/// Leaves the image, texts and built-in scrim alone, since LoadTutorial overwrites them and
	/// RemoveTutorial hides the whole panel.
	/// </summary>
	private void ClearOld()
	{
		if (mCustomTutorialObject != null)
		{
			Destroy(mCustomTutorialObject);
		}
		if (mCustomScrim != null)
		{
			Destroy(mCustomScrim);

			if (mGameplayUICleared)
			{
				WorldManager.Instance.mUIManager.mGamepalyUI.SetActive(true);
				mGameplayUICleared = false;
			}
		}
	}

	public void RemoveTutorial()
	{  
		ClearOld();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Clearing an existing table lets Initialize run again without Add throwing on duplicate keys.
	/// Strings are read from Translator here, so entries keep the text of the language active when
	/// the table was built.
	/// </summary>
	private void LoadTutorials()
	{
		if (mTutorials == null)
		{
			mTutorials = new Dictionary<Tutorial, GenericTutorial>();
		}
		else
		{
			mTutorials.Clear();
		}

		if (mTranslator == null)
		{
			mTranslator = Translator.Instance;
		}

		mTutorials.Add(Tutorial.Patron, new GenericTutorial(mSpritePatron, mTranslator.Token("PatronTutorialHeader"), mTranslator.Token("PatronTutorial1")));
		mTutorials.Add(Tutorial.Enemy, new GenericTutorial(mSpriteEnemy, mTranslator.Token("EnemyTutorialHeader"), mTranslator.Token("EnemyTutorial1")));
		mTutorials.Add(Tutorial.Obstacle,  new GenericTutorial(mSpriteObstacle, mTranslator.Token("ObstacleTutorialHeader"), mTranslator.Token("ObstacleTutorial1")));
		mTutorials.Add(Tutorial.Powerup,  new GenericTutorial(mSpritePowerup, mTranslator.Token("PowerupTutorialHeader"), mTranslator.Token("PowerupTutorial1")));
		mTutorials.Add(Tutorial.Ink,  new GenericTutorial(mSpriteInk, mTranslator.Token("InkTutorialHeader"), mTranslator.Token("InkTutorial1")));
		// Garage1, Slingshot1, StoreUnlock and BoroughUnlock are the only entries with a custom
		// prefab, and StoreUnlock and BoroughUnlock share one unlock prefab. Slingshot1 is the
		// only entry with a custom scrim.
		mTutorials.Add(Tutorial.Garage1,  new GenericTutorial(mSpriteGarage1, mTranslator.Token("GarageTutorialHeader"), mTranslator.Token("GarageTutorial1"), mGarageTutorialPrefab));
		mTutorials.Add(Tutorial.Garage2,  new GenericTutorial(mSpriteGarage2, mTranslator.Token("GarageTutorialHeader"), mTranslator.Token("GarageTutorial2")));
		mTutorials.Add(Tutorial.Garage3,  new GenericTutorial(mSpriteGarage3, mTranslator.Token("GarageTutorialHeader"), mTranslator.Token("GarageTutorial3")));
		mTutorials.Add(Tutorial.Borough,  new GenericTutorial(mSpriteBorough, mTranslator.Token("BoroughTutorialHeader"), mTranslator.Token("BoroughTutorial1")));
		mTutorials.Add(Tutorial.Map1,  new GenericTutorial(mSpriteMap1, mTranslator.Token("WorldTutorialHeader"), mTranslator.Token("WorldTutorial1")));
		mTutorials.Add(Tutorial.Map2,  new GenericTutorial(mSpriteMap2, mTranslator.Token("WorldTutorialHeader"), mTranslator.Token("WorldTutorial2")));
		mTutorials.Add(Tutorial.Slingshot1,  new GenericTutorial(mSpriteSlingshot1, mTranslator.Token("SlingshotTutorialHeader"), mTranslator.Token("SlingshotTutorial1"), mSlingTutorialPrefab, mSlingTutorialScrim ));
		mTutorials.Add(Tutorial.Slingshot2,  new GenericTutorial(mSpriteSlingshot2, mTranslator.Token("SlingshotTutorialHeader"), mTranslator.Token("SlingshotTutorial2")));
		mTutorials.Add(Tutorial.Slingshot3,  new GenericTutorial(mSpriteSlingshot3, mTranslator.Token("SlingshotTutorialHeader"), mTranslator.Token("SlingshotTutorial3")));
		mTutorials.Add(Tutorial.StoreUnlock,  new GenericTutorial(mSpriteStoreUnlock, mTranslator.Token("StoreUnlockTutorialHeader"), mTranslator.Token("StoreUnlockTutorial1"), mUnlockTutoriaPrefab ));
		mTutorials.Add(Tutorial.BoroughUnlock,  new GenericTutorial(mSpriteBoroughUnlock, mTranslator.Token("BoroughUnlockTutorialHeader"), mTranslator.Token("BoroughUnlockTutorial"), mUnlockTutoriaPrefab ));
		mTutorials.Add(Tutorial.MachineGun,  new GenericTutorial(mSpriteMachineGun, mTranslator.Token("MachineGunTutorialHeader"), mTranslator.Token("MachineGunTutorial1")));
		mTutorials.Add(Tutorial.RPP,  new GenericTutorial(mSpriteRPP, mTranslator.Token("RPPTutorialHeader"), mTranslator.Token("RPPTutorialText")));
		mTutorials.Add(Tutorial.Magnetic,  new GenericTutorial(mSpriteMagnetic, mTranslator.Token("MagnetPizzaTutorialHeader"), mTranslator.Token("MagnetPizzaTutorial1")));
		mTutorials.Add(Tutorial.Dessert,  new GenericTutorial(mSpriteDessert, mTranslator.Token("FreeDessertTutorialHeader"), mTranslator.Token("FreeDessertTutorial1")));
		mTutorials.Add(Tutorial.PizzaBomb,  new GenericTutorial(mSpritePizzaBomb, mTranslator.Token("PizzaBombTutorialHeader"), mTranslator.Token("PizzaBombTutorial")));
		mTutorials.Add(Tutorial.Pizzaplier,  new GenericTutorial(mSpritePizzaplier, mTranslator.Token("PizzaplierTutorialHeader"), mTranslator.Token("PizzaplierTutorial")));
	}
}
