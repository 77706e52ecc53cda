/*
 * Moves its object up 3 units per second and destroys it once Time.time passes one second after
 * Start.
 */
using UnityEngine;

public class PlusFive : MonoBehaviour {
    private float mDestroyAt;
    private float mDuration = 1.0f;
    private float mMoveSpeed = 3;

    void Start() {
        mDestroyAt = Time.time + mDuration;
    }

    void Update() {
        Vector3 position = transform.position;
        position.y += mMoveSpeed * Time.deltaTime;
        transform.position = position;

        if (Time.time > mDestroyAt && mDestroyAt > 0) {
            Destroy(gameObject);
        }
    }
}
