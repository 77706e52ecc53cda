/*
 * Flies a missed-customer icon across the UI to a target image. Initialize sets the target and
 * slot index and starts the movement, and FixedUpdate steps the icon on each physics tick. Once
 * the icon stops getting closer, Remove hides it and reports its index to the HUD. A sound and an
 * optional particle effect mark both the start and the arrival.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class MissedCustomerIcon : MonoBehaviour
{
  public ParticleSystem mParticleSystem;
  public Image mImageMain;
  public float mMovementSpeed;
  private Image mTarget;
  private RectTransform mRectTransform;
  private float mLastDistance;
  private int mIndex;
  private bool mUpdate;

  public RectTransform RecTrans
  {
    get
    {
      if (this.mRectTransform == null)
        this.mRectTransform = this.GetComponent<RectTransform>();
      return this.mRectTransform;
    }
  }

  private void Start()
  {
    if (this.mRectTransform != null)
      return;
    this.mRectTransform = this.GetComponent<RectTransform>();
  }

  private void FixedUpdate()
  {
    if (!this.mUpdate)
      return;
    this.MoveToTarget();
  }

  public void Initialize(Image i_targetImage, int i_index)
  {
    this.mTarget = i_targetImage;
    this.mIndex = i_index;
    this.mUpdate = true;
    this.mLastDistance = float.MaxValue;
    AudioManager.Instance.PlayEffect(2, "NegativeEmoji");
    if (this.mParticleSystem == null)
      return;
    Object.Instantiate(this.mParticleSystem, this.transform.position, Quaternion.identity);
  }

  private void MoveToTarget()
  {
    // These are anchored positions, so the direction is only meaningful when the icon and the
    // target share a parent and anchor setup.
    Vector2 direction = this.mTarget.rectTransform.anchoredPosition - this.mRectTransform.anchoredPosition;
    direction.Normalize();
    this.mRectTransform.anchoredPosition = this.mRectTransform.anchoredPosition + direction * this.mMovementSpeed * Time.fixedDeltaTime;
    float distance = Vector2.Distance(this.mTarget.rectTransform.anchoredPosition, this.mRectTransform.anchoredPosition);
    // Arrival is detected by overshoot. At speed 500 and a 0.02 s step, each move covers 10 units,
    // so from 4 units away the icon lands 6 units past the target. Since 6 is not below 4, the
    // icon is removed there.
    if (distance < this.mLastDistance)
    {
      this.mLastDistance = distance;
    }
    else
    {
      this.mUpdate = false;
      this.Remove();
    }
  }

  private void Remove()
  {
    if (this.mParticleSystem != null)
    {
      Object.Instantiate(this.mParticleSystem, this.transform.position, Quaternion.identity);
    }
    AudioManager.Instance.PlayAudio(AudioManager.Instance.mFailedPatron);
    this.gameObject.SetActive(false);
    WorldManager.Instance.mUIManager.mHUD.SetMissedCustomers(this.mIndex);
  }
}
