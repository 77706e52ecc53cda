/*
 * Moves an object in world space toward a point set by SetTarget, at mSpeed units per second each
 * frame. Once the distance starts to grow, it calls ReachTarget, which destroys the object unless
 * a subclass overrides it.
 */
using UnityEngine;

[RequireComponent(typeof (RectTransform))]
public class MoveToTarget : MonoBehaviour
{
  [SerializeField]
  private Vector3 mTarget;
  [SerializeField]
  private float mSpeed;
  private RectTransform mRecTrans;
  private float mLastDist;
  private bool mMove;

  public RectTransform RecTrans
  {
    get
    {
      if (this.mRecTrans == null)
        this.mRecTrans = this.GetComponent<RectTransform>();
      return this.mRecTrans;
    }
  }

  private void Start()
  {
    if (this.mRecTrans != null)
      return;
    this.mRecTrans = this.GetComponent<RectTransform>();
  }

  private void Update()
  {
    if (!this.mMove)
      return;
    this.UpdatePosition();
  }

  public void SetTarget(Vector3 i_pos)
  {
    this.mTarget = i_pos;
    this.mMove = true;
    this.mLastDist = float.MaxValue;
  }

  protected virtual void ReachTarget()
  {
    Object.Destroy(this.gameObject);
  }

  private void UpdatePosition()
  {
    Vector3 toTarget = this.mTarget - this.transform.position;
    // The overshoot check runs before the move. With a 1-unit step from 0.4 away, the object ends
    // 0.6 past the target, and on the next frame 0.6 > 0.4 triggers ReachTarget.
    if (toTarget.magnitude > this.mLastDist)
    {
      this.ReachTarget();
    }
    else
    {
      this.mLastDist = toTarget.magnitude;
      toTarget.z = 0.0f;
      toTarget.Normalize();
      toTarget = toTarget * this.mSpeed * Time.deltaTime;
      this.transform.Translate(toTarget);
    }
  }
}
