/*
 * A singleton, created on first use, that builds a fixed pool of splat objects from a Resources
 * prefab under one parent and hands them out in a ring. SetTextures must be called before the
 * first PlacePizza, which gives the next splat a random texture, moves it, activates it and plays
 * a sound.
 */
using UnityEngine;

public class PizzaSplashManager{
    public static PizzaSplat [] sMemoryPool;
	private static PizzaSplashManager sInstance;

	private int mCurrentIndex;
	private int mMaxNumber;
    private string mAudioSplatKey;
    private Texture [] mTexturesSplats;

    /// <summary>
    /// The size takes effect only on the first call; later calls return the existing pool whatever
    /// number they pass.
    /// </summary>
    public static PizzaSplashManager Instance(int i_number = 25){
		if (sInstance == null) {
			sInstance = new PizzaSplashManager(i_number);
		}
		return sInstance;
	}

    private PizzaSplashManager(int i_number){
		mCurrentIndex = 0;
		mMaxNumber = i_number;
		GameObject splatPrefab = Resources.Load ("Prefabs/PizzaSplash", typeof(GameObject)) as GameObject;
		GameObject mem_pool = new GameObject ();
		mem_pool.name = "PizzaSplatMemPool";
		sMemoryPool = new PizzaSplat[i_number];
		for (int count = 0; count < i_number; count++) {
            GameObject clone = GameObject.Instantiate (splatPrefab);
			clone.name = "PizzaSplat_" + count;
			clone.transform.SetParent (mem_pool.transform);
			PizzaSplat splat = clone.GetComponent<PizzaSplat> ();
            splat.Active = false;
			sMemoryPool[count] = splat;
		}
        mAudioSplatKey = "PizzaHitBuilding";
    }

    public void SetTextures(Texture[] i_textures) {
        mTexturesSplats = i_textures;
    }

    public void PlacePizza(Vector3 i_position){
        PizzaSplat splat = GetPizza();
        if (splat != null) {
            MeshRenderer mesh = splat.GetComponentInChildren<MeshRenderer>();
            // Reading material gives this splat its own copy of the material, so each splat keeps
            // its own texture.
            mesh.material.mainTexture = mTexturesSplats[Random.Range(0, mTexturesSplats.Length)];
            splat.transform.position = i_position;
            splat.Active = true;
            AudioManager.Instance.PlayEffect(2, mAudioSplatKey);
        }
	}

    public void RemovePizzas() {
        for (int count = 0; count < sMemoryPool.Length; count++) {
            sMemoryPool[count].Active = false;
        }
    }

	/// <summary>
	/// Gets the next pizza in memory pool
	/// </summary>
	private PizzaSplat GetPizza(){
		// The index wraps, so with 25 splats the 26th placement reuses the first one even if it is
		// still fading.
		PizzaSplat pizza = sMemoryPool [mCurrentIndex];
		mCurrentIndex++;
		if (mCurrentIndex >= mMaxNumber) {
			mCurrentIndex = 0;
		}
		return pizza;
	}
}
