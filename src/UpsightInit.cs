/*
 * Starts Upsight on scene start, logging at Info and preparing the app_start billboard.
 */
using UnityEngine;

public class UpsightInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Upsight.init();
		Upsight.setLoggerLevel (UpsightLoggerLevel.Info);
		Upsight.recordMilestoneEvent ("app_start");
		Upsight.prepareBillboard ("app_start");
	}
}
