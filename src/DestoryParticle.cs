/*
 * Destroys its own game object once the attached particle system has played and then stopped, so a
 * system that has not started yet is left alone.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class DestoryParticle : MonoBehaviour {

    private ParticleSystem mSystem;
    private bool mOn;

    // Use this for initialization
    void Awake()
    {
        mSystem = GetComponent<ParticleSystem>();
        mOn = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(mSystem.isPlaying == true)
        {
            mOn = true;
        }
        if (mOn == true && mSystem.isPlaying == false)
        {
            Destroy(this.gameObject);
        }
	}
}
