/*
 * Pairs a required collider with the window enemy it refers to.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class InkCollider : MonoBehaviour {

    public WindowEnemy mWindowPerson;

}
