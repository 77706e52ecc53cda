/*
 * When a trigger it enters has an InkCollider, it reports a delivered pizza to that collider's
 * window person and destroys itself. Hitting a FloorModel also destroys it.
 */
using UnityEngine;

public class Ink : MonoBehaviour {
	public void OnTriggerEnter(Collider collider){
        InkCollider person = collider.gameObject.GetComponent<InkCollider>();

        if (person != null){
            person.mWindowPerson.PizzaDelivered();
            Destroy(this.gameObject);
        }
        FloorModel floor = collider.GetComponent<FloorModel>();
        if (floor != null) {
            Destroy(this.gameObject);
        }
	}
}
