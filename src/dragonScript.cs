/*
 * Shakes the main camera for 0.2 seconds when a Platform-tagged collider enters its trigger.
 */
using UnityEngine;

public class dragonScript : MonoBehaviour {

	
	
	void OnTriggerEnter(Collider other){
		if(other.transform.tag == "Platform"){
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
				"x", 0.5f, "y", 0.5f,
				"time",0.2f ));
		}
	}
} //eof script
