/*
 * Drives the look of an aiming line. At start it caches the line's material and that material's
 * texture offset, scale and colour. Each LateUpdate it scrolls the texture and pulses the alpha
 * when those modes are on. SwapTextures picks a line and reticle texture by enum value and decides
 * whether the scroll runs.
 */
using UnityEngine;

public class LineRendererEffects : MonoBehaviour {
    /// <summary>
    /// The integer value of each entry indexes both texture arrays, so each array needs one texture
    /// per entry, in this order.
    /// </summary>
    public enum LineType {
        Base,
        Space,
        Football,
        Magnet,
        Sherif,
        Pirate,
        Ninja,
        Chef,
        Crown,
        Lazer,
        Punch
    }

    public Launcher mLauncher;
    private GameObject mReticle;
    [SerializeField]
    private LineRenderer mLineRenderer;
    [SerializeField]
    private Texture [] mTexturesLine;
    [SerializeField]
    private Texture [] mTexturesReticle;
    private Material mMaterial;
    private Texture mTexture;
    private Color mColor;
    private Vector2 mOffset;
    private Vector2 mScale;
    private float mAlpha;
    [SerializeField]
    private float mPulseSpeed;
    [SerializeField]
    private float mMaxPulseValue;
    [SerializeField]
    private float mAnimationSpeed;
    [SerializeField]
    private int mScaleSizeX;
    [SerializeField]
    private int mSortOrder;
	[SerializeField]
	private bool mPulseLine;
	[SerializeField]
	private bool mAnimateLine;
    private bool mPlus;

    public bool Pulse{
		set{ mPulseLine = value; }
	}

	public bool Animate{
		set{ mAnimateLine = value; }
	}

	// Use this for initialization
	void Start ()
    {
        // mLauncher must be assigned before Start, since the reticle comes from it here.
        mReticle = mLauncher.mAimerRet;
        mMaterial = mLineRenderer.material;
        mLineRenderer.sortingOrder = mSortOrder;
        mOffset = mMaterial.mainTextureOffset;
        mScale = mMaterial.mainTextureScale;
        // An x scale of mScaleSizeX makes the texture repeat that many times along the line.
        mScale.x = mScaleSizeX;
        mMaterial.mainTextureScale = mScale;
        mColor = mMaterial.color;
        mAlpha = mColor.a;
        mPlus = true;
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    void LateUpdate(){
		if (mAnimateLine) {
			AnimateLine();
		}
		if (mPulseLine) {
			PulseLine();
		}
    }

    public void SwapTextures(LineType i_type){
        mMaterial.mainTexture = mTexturesLine[(int)i_type];
        // sharedMaterial changes the texture on every renderer that shares the reticle's material,
        // not only this one.
        mReticle.GetComponentInChildren<Renderer>().sharedMaterial.mainTexture = mTexturesReticle[(int)i_type];
		if(i_type == LineType.Chef || i_type == LineType.Crown || i_type == LineType.Sherif){
            mAnimateLine = false;
		}
		else{
			mAnimateLine = true;
        }
    }

    private void AnimateLine(){
        // The offset scrolls and wraps back to 1 so it stays within one texture repeat.
        mOffset.x -= Time.deltaTime * mAnimationSpeed;
        if (mOffset.x < 0.0f) {
            mOffset.x = 1.0f;
        }
        mMaterial.mainTextureOffset = mOffset;
    }

    private void PulseLine(){
        // The direction flips only after alpha has passed a bound, so it overshoots by up to one
        // step: with a max of 0.8 and a step of 0.1, alpha goes from 0.75 to 0.85 before turning
        // down.
        if (mAlpha > mMaxPulseValue || mAlpha < 0.0f) {
            mPlus = !mPlus;
        }
        if(mPlus) {
            mAlpha += Time.deltaTime * mPulseSpeed;
        }
        else {
            mAlpha -= Time.deltaTime * mPulseSpeed;
        }
        mColor.a = mAlpha;
        mMaterial.color = mColor;
    }
}
