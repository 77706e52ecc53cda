/*
 * Slides a UI panel sideways to open and back to x = 0 to close, switching the open side after
 * each close. OpenTransition and CloseTransition only set mMove. Update then steps the anchored x
 * at mMoveSpeed per second, clamps it at the target, and flips mOpen on the next frame. Start must
 * run first, because it records both open spots from the panel's starting position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Transitions
{
	[RequireComponent (typeof (RectTransform))]
	public class SideSlide : MonoBehaviour, ITransition

	{
		private Image mImage;
		private RectTransform mRecTrans;
		private Vector2 mOpenLocationRight;
		private Vector2 mOpenLocationLeft;
		[SerializeField]
		private float mMoveSpeed;
		private bool mOpen;
		private bool mMove;
		private bool mMoveRight;

		// Use this for initialization
		void Start () 
		{
			mImage = GetComponent<Image>();
			mRecTrans = GetComponent<RectTransform>();
			// Open spots lie one panel width plus 10 units to either side of the starting x; a
			// panel 200 wide at x 0 opens to 210 or -210.
			mOpenLocationRight = new Vector2(mRecTrans.anchoredPosition.x + mRecTrans.sizeDelta.x + 10f, mRecTrans.anchoredPosition.y);
			mOpenLocationLeft = new Vector2(mRecTrans.anchoredPosition.x - mRecTrans.sizeDelta.x - 10f, mRecTrans.anchoredPosition.y);
			mMoveRight = false;
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(mMove)
			{
				if(mOpen)
				{
					if(mRecTrans.anchoredPosition.x == 0)
					{
						mMove = false;
						mOpen = false;
						// Each finished close switches sides, so successive opens go left, then
						// right, then left.
						mMoveRight = !mMoveRight;
					}
					else
					{
						Vector3 resultLocation;
						// mMoveRight here means the panel is returning from the right, so it moves
						// toward lower x.
						if(mMoveRight)
						{
							resultLocation = new Vector2(mRecTrans.anchoredPosition.x - (mMoveSpeed * Time.deltaTime), mRecTrans.anchoredPosition.y);
							if(resultLocation.x <= 0)
							{
								resultLocation.x = 0;
							}
						}
						else
						{
							resultLocation = new Vector2(mRecTrans.anchoredPosition.x + (mMoveSpeed * Time.deltaTime), mRecTrans.anchoredPosition.y);
							if(resultLocation.x >= 0)
							{
								resultLocation.x = 0;
							}
						}
						mRecTrans.anchoredPosition = resultLocation;
					}
				}
				else
				{
					if(mMoveRight)
					{
						if(mRecTrans.anchoredPosition.x == mOpenLocationRight.x)
						{
							mMove = false;
							mOpen = true;

							// Reaching an open spot turns the image 180 degrees about y; closing
							// does not turn it back.
							mImage.rectTransform.Rotate(0, 180, 0);

						}
						else
						{
							Vector2 resultLocation = new Vector2(mRecTrans.anchoredPosition.x + (mMoveSpeed * Time.deltaTime), mRecTrans.anchoredPosition.y);
							if(resultLocation.x >= mOpenLocationRight.x)
							{
								resultLocation.x = mOpenLocationRight.x;
							}
							mRecTrans.anchoredPosition = resultLocation;
						}
					}
					else
					{
						if(mRecTrans.anchoredPosition.x == mOpenLocationLeft.x)
						{
							mMove = false;
							mOpen = true;

							mImage.rectTransform.Rotate(0, 180, 0);
						}
						else
						{
							Vector2 resultLocation = new Vector2(mRecTrans.anchoredPosition.x - (mMoveSpeed * Time.deltaTime), mRecTrans.anchoredPosition.y);
							if(resultLocation.x <= mOpenLocationLeft.x)
							{
								resultLocation.x = mOpenLocationLeft.x;
							}
							mRecTrans.anchoredPosition = resultLocation;
						}
					}
				}
			}
		}
			
		/// <summary>
		/// A call made during a slide does not reverse it; it only leaves mMove set.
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
