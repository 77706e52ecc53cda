/*
 * Floating score text that rises at mMoveSpeed units per second; ShowScore writes the score with a
 * plus sign and schedules destruction mDuration seconds later.
 */
using UnityEngine;

public class PlusScore : MonoBehaviour 
{
	[SerializeField]
	private TextMesh mTextMesh;
	private float mDestroyAt = 0;
	private float mDuration = 1;
	private float mMoveSpeed = 3;

	// Use this for initialization
	void Start ()
	{
		if (mTextMesh == null) 
		{
			mTextMesh = GetComponent<TextMesh>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 position = transform.position;
		position.y += mMoveSpeed * Time.deltaTime;
		transform.position = position;

		// mDestroyAt stays 0 until ShowScore is called, so a label that is never shown rises
		// forever and is never destroyed.
		if (Time.time > mDestroyAt && mDestroyAt > 0) 
		{
			Destroy(this.gameObject);
		}
	}

	public void ShowScore(int i_score)
	{
		mDestroyAt = Time.time + mDuration;
		mTextMesh.text = "+" + i_score;
	}
}
