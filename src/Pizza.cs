/*
 * Handles a thrown pizza. When it hits a floor or an empty window it leaves one splat, and then
 * destroys itself unless the object hit has a Football component. As a cluster bomb it casts a ray
 * ahead along its velocity each physics step and splits into five fragments once that ray meets a
 * floor. When UltraMagnetic, it tracks open windows whose person is not yet satisfied and steers
 * toward the nearest one through ObjectMover.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pizza : MonoBehaviour {

    public ParticleSystem mVFXPizzaExplosion;
    public Animator mAnimator;
	public SphereCollider mSphereCollider;
	public float mZOffset;
    public float mMagneticPowerSpeed = 30.0f;
    public float mPostHitForce = 5.0f;

    [SerializeField]
    private float mRayDistance;
    [SerializeField]
    private float mSpreadDistance;

    private bool mUltraMagnetic;
    [SerializeField]
    private bool mClusterBomb;
    private List<WindowOpening> mNearbyWindows = new List<WindowOpening>();

    private bool mSplatPlaced;
    private bool mDelivered;

    public bool ClusterBomb {
        set { mClusterBomb = value; }
    }

    public bool UltraMagnetic {
        get { return mUltraMagnetic; }
        set { mUltraMagnetic = value; }
    }

    public bool Delivered {
        get { return mDelivered; }
        set { mDelivered = value; }
    }

    private void FixedUpdate() {
        if (mClusterBomb) {
            WindowOpening window = null;
            if (RayCastToCollider(ref window)) {
                mClusterBomb = false;
                Burst();
            }
        }
    }

    /// <summary>
    /// With no index given, Random.Range(0, 10) yields 0 to 9: values 0-4 give clip 1 (50%), 5-6
    /// give clip 2 (20%) and 7-9 give clip 3 (30%).
    /// </summary>
    public void SetClipIndex(int i_index = -1) {
        if(i_index == -1){
            i_index = Random.Range(0, 10);
            if(i_index <= 4) {
                i_index = 1;
            }
            else if(i_index <= 6){
                i_index = 2;
            }
            else {
                i_index = 3;
            }
        }
        mAnimator.SetInteger("Clip", i_index);
    }

    protected void OnCollisionEnter(Collision collision) {
        // Contacts between pizzas are ignored entirely, so burst fragments neither splat on nor
        // destroy one another.
        if (collision.gameObject.GetComponent<Pizza>() != null) {
            return;
        }
        Window window = collision.gameObject.GetComponent<Window>();
        // A window with a person in it leaves no splat, so only floors and empty windows get one.
        if(window != null && window.CurrentPerson != null){
            window = null;
        }

        // mSplatPlaced limits each pizza to a single splat, even if it collides again.
        if (!mSplatPlaced) {
            if (collision.gameObject.GetComponent<FloorModel>() != null || window != null) {
                int count = 0;
                Vector3 position = Vector3.zero;
                // The splat goes at the average of all contact points, shifted by -mZOffset on z.
                for (; count < collision.contacts.Length; count++) {
                    position += collision.contacts[count].point;
                }
                position /= count;
                position.z -= mZOffset;
                // Instance(25) sizes the pool only on the first call; after that the argument is
                // ignored.
                PizzaSplashManager.Instance(25).PlacePizza(position);
                mSplatPlaced = true;
            }
        }
        // A Football leaves the pizza in play; any other collision destroys it after the splat
        // check.
        if (collision.gameObject.GetComponent<Football>() == null) {
            Destroy(gameObject);
            return;
        }
    }

    protected void OnTriggerEnter(Collider collider) {
        if(this.UltraMagnetic) {
            WindowOpening window = collider.GetComponent<WindowOpening>();
            // Only an open window holding a person who is not yet satisfied pulls the pizza, and
            // the window is added again each time its trigger is entered.
            if (window != null && window.mWindow.CurrentWindowState == Window.WindowState.Open && window.mWindow.CurrentPerson != null) {
                WindowPerson person = window.mWindow.CurrentPerson.GetComponent<WindowPerson>();
                if (!person.Satisfied) {
                    mNearbyWindows.Add(window);
                    GravitateToNearestWindow();
                }    
            }
        }
    }

    protected void OnTriggerExit(Collider collider) {
        if(this.UltraMagnetic) {
            WindowOpening window = collider.GetComponent<WindowOpening>();
            if (window != null) {
                // Exit removes the window whatever its state, then the target is chosen again,
                // which drops the mover if no window remains.
                mNearbyWindows.Remove(window);
                GravitateToNearestWindow();
            }
        }
    }

    private void Burst() {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mPizzaplierImpact);
		if(mVFXPizzaExplosion != null){
			ParticleSystem vfx = Instantiate (mVFXPizzaExplosion);
			vfx.transform.position = this.transform.position;
		}

        // Five fragments are made, each a new instance of the launcher's pizza prefab. Each leaves
        // at half PIZZAFORCE along its forward after a random turn built from a 30-60 degree angle
        // of either sign and a -30 to 45 degree angle.
        for (int count = 0; count < 5; count++) {
            GameObject fragment = Instantiate(WorldManager.Instance.mGameplayLauncher.mPizza).gameObject;
            fragment.transform.localScale = this.transform.localScale;
            fragment.transform.position = this.transform.position;
            Rigidbody fragmentBody = fragment.GetComponent<Rigidbody>();
            float angleX = Random.Range(30.0f, 60.0f);
            if (Random.Range(0, 2) == 1) {
                angleX *= -1;
            }
            float angleY = Random.Range(-30.0f, 45.0f);
            fragment.transform.Rotate((fragment.transform.up * angleX) + (fragment.transform.right * angleY));
            fragmentBody.velocity = fragment.transform.forward * Launcher.PIZZAFORCE * 0.5f;

        }
    }

    private void StarBurst(WindowOpening i_window) {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mPizzaplierImpact);
        List<Vector3> positions = SurroundingWindows(i_window);
        // With no window in range there is neither an explosion effect nor any fragment.
        if (mVFXPizzaExplosion != null && positions.Count > 0) {
            ParticleSystem vfx = Instantiate(mVFXPizzaExplosion);
            vfx.transform.position = this.transform.position;
        }
	    for(int count = 0; count < positions.Count; count++){
            GameObject fragment = Instantiate(WorldManager.Instance.mGameplayLauncher.mPizza).gameObject;
            fragment.transform.localScale = this.transform.localScale;
            fragment.transform.position = this.transform.position;
            Rigidbody fragmentBody = fragment.GetComponent<Rigidbody>();
            // Each fragment heads straight at one window at a fifth of PIZZAFORCE.
            Vector3 targetPosition = positions[count] - fragment.transform.position;
            targetPosition.Normalize();
            targetPosition *= Launcher.PIZZAFORCE * 0.2f;
            fragmentBody.velocity = targetPosition;
	    }
    }

    /// <summary>
    /// Collects the positions of other window openings on the current floors that lie strictly
    /// within mSpreadDistance of the given one, skipping null window slots.
    /// </summary>
    private List<Vector3> SurroundingWindows(WindowOpening i_window){
        List<Vector3> positions = new List<Vector3>(); 
        Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
        for (int count = 0; count < floors.Length; count++) {
            Window[] windows = floors[count].Windows;
            for(int count2 = 0; count2 < windows.Length; count2++) {
                if(windows[count2] != null) {
                    WindowOpening window = windows[count2].mWindowOpen.GetComponent<WindowOpening>();
                    if (window != null && window != i_window) {
                        Vector3 distance = window.transform.position - i_window.transform.position;
                        distance.Normalize();
                        distance *= mSpreadDistance;
                        if (Vector3.Distance(i_window.transform.position, window.transform.position) < mSpreadDistance) {
                            positions.Add(window.transform.position);
                        }
                    }
                }
            }
        }
        return positions;
    }

    private bool RayCastToCollider(ref WindowOpening o_window) {
        // endRay ends up as the velocity direction scaled to mRayDistance, and RaycastAll reports
        // every collider along it, not just the first.
        Vector3 endRay = this.transform.position + (this.GetComponent<Rigidbody>().velocity.normalized * mRayDistance);
        endRay -= this.transform.position;
        Debug.DrawRay(this.transform.position, endRay, Color.yellow);
        Ray enemyRay = new Ray(this.transform.position, endRay);
        RaycastHit[] hits = Physics.RaycastAll(enemyRay, mRayDistance);
        for (int count = 0; count < hits.Length; count++) {
            // Any Floor or FloorModel hit counts, and FixedUpdate clears mClusterBomb before
            // calling Burst, so the split happens once.
            if (hits[count].collider.GetComponent<Floor>() != null || hits[count].collider.GetComponent<FloorModel>() != null) {
                return true;
            }
        }
        return false;
    }

    private void GravitateToNearestWindow() {
        float distance = float.MaxValue;
        int index = -1;
        // A linear scan finds the closest tracked window, and index stays -1 when the list is
        // empty.
        for (int i = 0; i < mNearbyWindows.Count; i++) {
            float currDistance = Vector3.Distance(mNearbyWindows[i].transform.position, this.transform.position);
            if (distance > currDistance) {
                distance = currDistance;
                index = i;
            }
        }
        if (index != -1) {
            ObjectMover.MoveObject(gameObject, ObjectMover.MoveType.Move, mNearbyWindows[index].transform.position, mMagneticPowerSpeed, string.Empty, 0.05f);
            AudioManager.Instance.PlayAudio(AudioManager.Instance.mMagnetBend);
        }
        else {
            // With no window left in range, removing the ObjectMover stops the steering toward the
            // last target.
            ObjectMover mover = gameObject.GetComponent<ObjectMover>();
            if (mover != null) {
                mover.RemoveComponent();
            }
        }
    }

    public void PostObstacleGravitate() {
        Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
        // Integer halving picks the middle floor (five floors give index 2, four also give 2), so
        // CurrentFloors must hold at least one floor.
        int middleFloor = floors.Length / 2;
        Vector3 targetPosition = floors[middleFloor].transform.position;
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        Vector3 forward = WorldManager.CalculateForward(gameObject.transform.position, targetPosition);
        if(rb != null) {
            rb.AddForce(forward * mPostHitForce);
        }
    }

    public void SetSphereState(bool active){
        mSphereCollider.enabled = active;
    }
}
