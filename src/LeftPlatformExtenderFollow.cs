using UnityEngine;

public class LeftPlatformExtenderFollow : MonoBehaviour {

	private Transform parentTransform;
	
	// Use this for initialization
	void Start () {
		parentTransform = GameObject.Find("Platform/LeftExtenderHost").transform;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// LateUpdate runs after every Update, so this copies the host's final pose for the frame.
		transform.position = parentTransform.position;
		transform.eulerAngles = parentTransform.eulerAngles;
	}
}
