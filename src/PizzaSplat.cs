/*
 * A pooled splat that, once activated, fades its material alpha at mFadeRate per second and then
 * deactivates itself. With a rate of 0.5 a splat lasts two seconds.
 */
using UnityEngine;

public class PizzaSplat : MonoBehaviour {
    [SerializeField]
    private float mFadeRate;
    private Material mMaterial;
    private Color mColor;
    private bool mActive;

    public PizzaSplat() { }

    public void Start(){
        MeshRenderer [] renderers = GetComponentsInChildren<MeshRenderer>();
        for (int count = 0; count < renderers.Length; count++) {
            renderers[count].sortingOrder = 2;
        }
    }

    void Update () {
        if (mActive) {
            if (mColor.a > 0f) {
                mColor.a -= mFadeRate * Time.deltaTime;
                mMaterial.color = mColor;
            }
            else {
                // Going through the property also disables the GameObject, so Update stops until
                // the pool activates it again.
                Active = false;
            }
        }
	}

    public bool Active{
        get { return mActive; }
        set {
            // SetActive runs before the material lookup, which searches inactive children too, and
            // lazy init lets the pool deactivate splats before their Start.
            mActive = value; this.gameObject.SetActive(mActive);
            if (mMaterial == null) {
                mMaterial = GetComponentInChildren<Renderer>(true).material;
                mColor = mMaterial.color;
            }
            if (mActive) {
                // Each activation restarts the fade from full opacity.
                mColor.a = 1f;
            }
        }
    }
}
