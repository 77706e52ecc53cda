/*
 * Power-up launcher state with a timed window. Enter hides the normal launcher, halves the time
 * scale, subscribes to touch and window signals and marks open windows. A tap that ray-casts onto
 * a marked window swaps its icon for an aimer and records its position. Update ends the state when
 * the launcher launches itself or the wait runs out. Exit unsubscribes, fires at the recorded
 * positions, removes all markers and restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Slow-motion multi-target power-up: while active, tapping marked open windows queues them, and
/// leaving the state fires one pizza at each queued window.
/// </summary>
public class RPP : BaseLauncher, ILauncherTech {
	
	/// <summary>
	/// mTapAimers and mTargetLocations grow together, one entry per tap, and FireAtTargets reads
	/// them by the same index.
	/// </summary>
	List<GameObject> mTapAimers;
	/// <summary>
	/// Holds the marker icons, index-aligned with the windows in mTapTargets; each removal must
	/// drop the same index from both lists.
	/// </summary>
	List<GameObject> mTargets;
	List<WindowOpening> mTapTargets;
	List<Vector3> mTargetLocations;
	AudioClip[] mAudio;
    Image mImageSlowTime;
    float mTime;
    /// <summary>
    /// Time.time is scaled, so at the 0.5 time scale set in Enter this 1.5 lasts about three real
    /// seconds.
    /// </summary>
    float mWait = 1.5f; // for situations when all rpp targets become unviewable
    Launcher mLauncher;
    int tapCount;
	
	public RPP() {
        mTapAimers = new List<GameObject>();
        mTargetLocations = new List<Vector3>();
        mTapTargets = new List<WindowOpening>();
        mTargets = new List<GameObject>();
        mLauncher = WorldManager.Instance.mGameplayLauncher;
        mAudio = AudioManager.Instance.mRPPTarget;
        mImageSlowTime = WorldManager.Instance.mUIManager.mImageSlowTime;
	}
	
	public override void Enter() {
        Signal.AddListener<Vector2>("TouchBegin", TapPosition);
        Signal.AddListener<WindowOpening>("AddTarget", AddNewTarget);
        Signal.AddListener<WindowOpening>("RemoveTarget", RemoveTarget);
        mLauncher.SetActive(false);
        mImageSlowTime.gameObject.SetActive(true);
        Time.timeScale = 0.5f;
        mTime = Time.time;
       
		GetSetActiveWindowTargets();

        AudioManager.Instance.PlayAudio(AudioManager.Instance.mRPPEquip);
        tapCount = 0;
	}
	
	public override void Exit() {

		Signal.RemoveListener<Vector2>("TouchBegin", TapPosition);
		Signal.RemoveListener<WindowOpening>("AddTarget", AddNewTarget);
        Signal.RemoveListener<WindowOpening>("RemoveTarget", RemoveTarget);
		
		// Runs before RemoveAimers, which clears the positions it reads; listeners are removed
		// first so no tap can add a target mid-fire.
		FireAtTargets();
        RemoveAimers();
		mLauncher.SetActive(true);
        mImageSlowTime.gameObject.SetActive(false);
        Time.timeScale = 1f;
	}
	
	public override void Update() {
        // Ends even when nothing was tapped: with no taps, the scaled wait alone returns the
        // launcher to base.
        if (mLauncher.LaunchSelf || Time.time - mTime > mWait) {

            EndWithoutLaunch();
			mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
		}
		
	}
	
	void AddNewTarget(WindowOpening i_window) {
		PlaceIconOnTarget(i_window.gameObject);
	}

	void RemoveTarget(WindowOpening i_window) {
		for (int i = 0; i < mTapTargets.Count; i++) {
			if (i_window == mTapTargets[i]) {
				mTapTargets.Remove(i_window);
                GameObject.Destroy(mTargets[i]);
                mTargets.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Open windows are marked at entry; windows arriving later come through the AddTarget
	/// signal.
	/// </summary>
	void GetSetActiveWindowTargets() {
		Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
		for (int i = 0; i < floors.Length; i++) {
			
			Window[] wins = floors[i].Windows;
			for (int j = 0; j < wins.Length; j++) {
				if (wins[j] != null && wins[j].CurrentWindowState == Window.WindowState.Open) {
					PlaceIconOnTarget(wins[j].mWindowOpen);
				}
			}
		}
	}
	
	void PlaceIconOnTarget(GameObject i_target) {
		if (i_target.GetComponent<WindowOpening>() != null) {
			Vector3 position = i_target.transform.position;
			// The icon sits one unit toward negative z from the window; the tapped aimer uses the
			// same offset.
			position.z -= 1;
			GameObject icon = mLauncher.CreateTargetIcon(position);
			mTargets.Add(icon);
			mTapTargets.Add(i_target.GetComponent<WindowOpening>());
		}
	}
	
	void TapPosition(Vector2 i_position) {
        // The ray length is the distance from the camera to the first active floor, and it
        // also sets the screen point's depth.
        float dist = Vector3.Distance(Camera.main.transform.position, WorldManager.Instance.mLevelManager.ActiveFloors[0].transform.position);

        Vector3 cameraPos = i_position;
        cameraPos.z = dist;
        cameraPos = Camera.main.ScreenToWorldPoint(cameraPos);

        Vector3 direction = cameraPos - Camera.main.transform.position;
        Ray ray = new Ray(Camera.main.transform.position, direction);
 
        // RaycastAll returns every collider along the ray, so a window behind another collider can
        // still be tapped.
        RaycastHit[] hit = Physics.RaycastAll(ray, dist);
        for (int i = 0; i < hit.Length; i++) {
            WindowOpening target = hit[i].collider.GetComponent<WindowOpening>();		
            if (target != null) {
                for (int j = 0; j < mTapTargets.Count; j++) {
                    if (mTapTargets[j] == target) {
                        // Dropping the window from the marked list means a second tap on it finds
                        // nothing and cannot queue it twice.
                        mTapTargets.Remove(target);
                        GameObject.Destroy(mTargets[j].gameObject);
                        mTargets.RemoveAt(j);
                        CreateTapAimer(target.transform.position);
                        mTargetLocations.Add(target.transform.position);

                        // Play the last clip of audio if the audio array has gone over index, else play normally
                        AudioClip whichClip = tapCount < mAudio.Length ? mAudio[tapCount] : null;
                        // With three clips, taps 0 to 2 play clips 0 to 2 and every later tap
                        // replays clip 2; a null slot also falls back to the last clip.
                        if (whichClip == null) {
                            whichClip = mAudio[mAudio.Length - 1];
                        }
                        AudioManager.Instance.PlayAudioClip(whichClip);
                        
                        Debug.Log("tap count:" + tapCount.ToString());
                        tapCount++;
                    }
                }
            }
        }
		
	}
	
	void CreateTapAimer(Vector3 i_location) {
		i_location.z -= 1;
		GameObject aimer = mLauncher.CreateTapAimer(i_location);
		mTapAimers.Add(aimer);
	}
	
	void FireAtTargets() {
		for (int i = 0; i < mTapAimers.Count; i++) {
			GameObject pizza = mLauncher.CreatePizza(mFireFromJoint.position);
			
			Rigidbody rb = pizza.GetComponent<Rigidbody>();
			// Without gravity the pizza travels straight along the velocity given here.
			rb.useGravity = false;
			// The offset is capped at PIZZAFORCE and applied as a velocity: with a cap of 20, a
			// window 10 units away gives speed 10, one 30 away gives 20.
			Vector3 force = Vector3.ClampMagnitude(mTargetLocations[i] - mFireFromJoint.position, Launcher.PIZZAFORCE);
			rb.AddForce(force, ForceMode.VelocityChange);
		}
	}
	
	void RemoveAimers() {
		for (int i = 0; i < mTapAimers.Count; i++) {
			GameObject.Destroy(mTapAimers[i]);
		}
		
        mTapAimers.Clear();
		mTargetLocations.Clear();

		for (int i = 0; i < mTargets.Count; i++) {
			// Skips icons that Unity already reports as destroyed.
			if (mTargets[i] != null) {
				GameObject.Destroy(mTargets[i]);
			}
		}
		mTargets.Clear();
		
		// All four lists are emptied so the next Enter starts with no leftover targets.
		mTapTargets.Clear();
	}
	
}
