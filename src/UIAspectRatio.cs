/*
 * At Start, on portrait screens of 10:16 or narrower, sets the UI camera's orthographic size to
 * 1.08 and moves labels to fixed heights, picking the camera and labels by scene index.
 */
using UnityEngine;

public class UIAspectRatio : MonoBehaviour {

	// Use this for initialization
	void Start () {
       
        // aspect is width over height, so 9:16 gives 0.5625 and takes this branch, while 2:3 gives
        // about 0.667 and changes nothing.
        if (Camera.main.aspect <= (0.625f))
        {
            // Scene 1 is the menu and store, scene 0 is the splash, and any other scene is treated as
            // a game level with a "Chin Meter" camera.
            if (Application.loadedLevel == 1)
            { 
                // Orthographic size is the half-height of the camera's view in world units.
                GameObject.Find("UIRoot/Camera").camera.orthographicSize = 1.08f;
                UILabel storeLabel = GameObject.Find("UIRoot/Camera/Anchor/storeSectionLabel").GetComponent<UILabel>();
                storeLabel.transform.localPosition = new Vector3(storeLabel.transform.localPosition.x, 325.5f, storeLabel.transform.localPosition.z) ;

            }
            else if(Application.loadedLevel == 0){
                GameObject.Find("UIRoot/Camera").camera.orthographicSize = 1.08f;
            }
            else
            {
                GameObject.Find("Chin Meter/Camera").camera.orthographicSize = 1.08f;

                // Only the y position changes, to a fixed value for the narrow layout; x is kept
                // from the label's current position.
                UILabel bestLabel = GameObject.Find("Chin Meter/Camera/Results Anchor/best score text").GetComponent<UILabel>();
                bestLabel.transform.localPosition = new Vector3(bestLabel.transform.localPosition.x, 16.95f, bestLabel.transform.localPosition.z);

                UILabel scoreLabel = GameObject.Find("Chin Meter/Camera/Results Anchor/score text").GetComponent<UILabel>();
                scoreLabel.transform.localPosition = new Vector3(scoreLabel.transform.localPosition.x, 196.46f, bestLabel.transform.localPosition.z);

            }
        }
	}

}
