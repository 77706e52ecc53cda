/*
 * While the object is selected in the editor, draws a red X, 0.4 local units across, centred on
 * its transform.
 */
using UnityEngine;

public class DrawInScene : MonoBehaviour {

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(+0.2f, +0.2f)), transform.TransformPoint(new Vector3(-0.2f, -0.2f)));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(+0.2f, -0.2f)), transform.TransformPoint(new Vector3(-0.2f, +0.2f)));
    }
}
