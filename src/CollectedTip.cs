/*
 * Places a tip at the screen spot of a world position, then moves it toward a target RectTransform
 * on each fixed step and hides it once it stops getting closer.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class CollectedTip : MonoBehaviour
{
	private RectTransform mRectTransform; // for positioning
	private RectTransform mTarget;

	[SerializeField] private float mSpeed;
	private float mLastDistance;
	private bool mUpdate = false;
  
	void FixedUpdate ()
	{
		if(mUpdate)
		{
			MoveToTarget();
		}
	}

	public void SetTarget(RectTransform i_target, Vector3 i_pos)
	{
		if(mRectTransform == null)
		{
			mRectTransform = GetComponent<RectTransform>();
		}

		mUpdate = true;

		mLastDistance = float.MaxValue;

		mTarget = i_target;
		
		Vector2 original_pos = Camera.main.WorldToViewportPoint(i_pos);

		RectTransform rect = i_target.transform.parent.GetComponent<RectTransform>();
		
		transform.SetParent(rect.gameObject.transform);
		
		Rect rt = rect.rect;
		
		// Viewport coordinates run from 0 to 1, so this maps them to an offset from the parent
		// rect's centre: viewport (0.75, 0.25) in an 800 by 600 rect gives (200, -150), because
		// the y formula reduces to y - 0.5.
		float center_x = original_pos.x - 0.5f;
		center_x = rt.width * center_x;
		
		float center_y = 0.5f - (1.0f - original_pos.y);
		center_y = rt.height * center_y;
		
		mRectTransform.anchoredPosition = new Vector2(
			center_x,
			center_y);
		
		gameObject.SetActive(true);
	}
	
	void MoveToTarget()
	{
		Vector3 direction = mTarget.transform.position - transform.position;
		direction.z = 0;
		direction.Normalize();

		transform.position = transform.position + (direction * mSpeed * Time.fixedDeltaTime);

		float distance = Vector2.Distance(mTarget.transform.position, transform.position);

		// Movement stops on the first step where the distance fails to shrink, which happens on
		// reaching or passing the target; float.MaxValue as the start makes the first step always
		// count.
		if (distance < mLastDistance)
		{
			mLastDistance = distance;
		}
		else
		{
			mUpdate = false;
			Remove();
		}
	}
	
	void Remove()
	{
		gameObject.SetActive(false);
	}
}
