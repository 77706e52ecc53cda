/*
 * Shows the currency amount in this object's Text, read once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateCurrency : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		GetComponent<Text>().text = WorldManager.Instance.mCurrencyManager.Currency.ToString();
	}
	
}
