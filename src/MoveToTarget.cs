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
    // Starting at the largest float ensures the first frame always moves.
    this.mLastDist = float.MaxValue;
  }

  protected virtual void ReachTarget()
  {
    Object.Destroy(this.gameObject);
  }

  private void UpdatePosition()
  {
    Vector3 vector3 = this.mTarget - this.transform.position;
    // The distance check includes z while movement is in x and y only, so a z gap keeps the
    // distance from reaching zero.
    if (vector3.magnitude > this.mLastDist)
    {
      this.ReachTarget();
    }
    else
    {
      this.mLastDist = vector3.magnitude;
      vector3.z = 0.0f;
      vector3.Normalize();
      vector3 = vector3 * this.mSpeed * Time.deltaTime;
      this.transform.Translate(vector3);
    }
  }
}
