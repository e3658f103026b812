/*
 * Prints this object's main-camera viewport x and y once at start; values between 0 and 1 lie
 * inside the view.
 */
using UnityEngine;

public class gcscript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		print (Camera.main.WorldToViewportPoint(gameObject.transform.position).x);
		print (Camera.main.WorldToViewportPoint(gameObject.transform.position).y);
		
	}
}
