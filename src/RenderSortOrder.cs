using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class RenderSortOrder : MonoBehaviour {

    public int mSortOrder;
    public Renderer mRenderer;

	// Use this for initialization
	void Start () 
    {
        // mRenderer must be assigned in the inspector. The component disables itself after setting
        // the order once.
        mRenderer.sortingOrder = mSortOrder;
        this.enabled = false; //remove after initializing
	}
}
