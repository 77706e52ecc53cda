/*
 * Within a slot, turns on each child whose name starts with the wearable string and turns off the
 * rest.
 */
using UnityEngine;

public class WearableManager : MonoBehaviour 
{
	protected void EnableWearable( GameObject slot, string wearable )
	{
		for( int i = 0; i < slot.transform.childCount; i++ )
		{
			GameObject obj = slot.transform.GetChild( i ).gameObject;
			
			// A child named "Hat" with wearable "HatRed" compares "Hat" to "HatRed", so it is
			// turned off.
			obj.SetActive( obj.name.Substring( 0, Mathf.Min( obj.name.Length, wearable.Length ) ) == wearable );			
		} 
	}
}
