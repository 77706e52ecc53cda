/*
 * Slides a UI panel up out of view to open and back down to y = 0 to close, at mMoveSpeed units
 * per second. Open and close calls only set mMove; Update steps the anchored y, snaps near the
 * end, and flips mOpen on the frame after it arrives.
 */
using UnityEngine;
//http://answers.unity3d.com/questions/788044/rectangular-gui-box-movement.html
namespace Transitions
{
	[RequireComponent (typeof (RectTransform))]
	public class Transition : MonoBehaviour, ITransition
	{
		private RectTransform mRecTrans;
		private Vector2 mOpenLocation;
		[SerializeField]
		private float mMoveSpeed;
		[SerializeField]
		private float mCloseEnough;

		private bool mOpen;
		private bool mMove;

		// Use this for initialization
		void Start () 
		{
			mRecTrans = GetComponent<RectTransform>();
			// The open spot is one panel height plus 10 units above the starting y; a panel 300
			// tall at y 0 opens to 310.
			mOpenLocation = new Vector2(mRecTrans.anchoredPosition.x, mRecTrans.anchoredPosition.y + mRecTrans.sizeDelta.y + 10);
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(mMove)
			{
				if(mOpen == true)
				{
					if(mRecTrans.anchoredPosition.y != 0)
					{
						Vector2 resultLocation = new Vector2(mRecTrans.anchoredPosition.x, mRecTrans.anchoredPosition.y - (mMoveSpeed * Time.deltaTime));
						// The position snaps within mCloseEnough of the end, or past it, so the
						// exact end checks match even after a long frame.
						if(resultLocation.y < mCloseEnough)
						{
							resultLocation.y = 0;
						}

						mRecTrans.anchoredPosition = resultLocation;
					}
					else
					{
						mMove = false;
						mOpen = false;
					}
				}
				else
				{
					if(mRecTrans.anchoredPosition.y != mOpenLocation.y)
					{
						Vector2 resultLocation = new Vector2(mRecTrans.anchoredPosition.x, mRecTrans.anchoredPosition.y + (mMoveSpeed * Time.deltaTime));
						float difference = (resultLocation.y - mOpenLocation.y);
						// Snaps once the panel is within mCloseEnough below the open spot, or past
						// it.
						if( difference > -mCloseEnough )
						{
							resultLocation.y = mOpenLocation.y;
						}

						mRecTrans.anchoredPosition = resultLocation;
					}
					else
					{
						mMove = false;
						mOpen = true;
					}
				}
			}
		}

		/// <summary>
		/// A request that arrives during a slide does not reverse it.
		/// </summary>
		public void OpenTransition()
		{
			if(mOpen == true)
			{
				return;
			}
			mMove = true;
		}

		public void CloseTransition()
		{
			if(mOpen == false)
			{
				return;
			}
			mMove = true;
		}

		public void Enable(bool i_value)
		{
			this.gameObject.SetActive(i_value);
		}

		public bool IsMoving()
		{
			return mMove;
		}
	}
}
