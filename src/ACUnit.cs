/*
 * When a runner collides, makes the main camera fall and disables the other object's box collider.
 */
using UnityEngine;

public class ACUnit : RunnerCollider {
    
    public override void RunCollider(Collider collider) {         
        MainCamera camera = Camera.main.GetComponent<MainCamera>();
        camera.Fall();

        collider.gameObject.GetComponent<BoxCollider>().enabled = false;
    }
}
