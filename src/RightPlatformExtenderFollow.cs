using UnityEngine;

public class RightPlatformExtenderFollow : MonoBehaviour {

	private Transform parentTransform;
	
	// Use this for initialization
	void Start () {
		// The host must exist under Platform at Start, or reading its transform throws.
		parentTransform = GameObject.Find("Platform/RightExtenderHost").transform;
	}
	
	// Update is called once per frame
	void LateUpdate () { // late update runs at the END of all the updates.
		transform.position = parentTransform.position;
		transform.eulerAngles = parentTransform.eulerAngles;
	}
}
