/*
 * Runs a timed two-logo splash: after two seconds it fades out, hides the first logo and shows the
 * second by scaling, fades back in, holds, fades out again and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class tvSplash : MonoBehaviour {

	UISprite tvSplashTexture;
	GUITexture miroriaSplashTexture;

	// Use this for initialization
	void Start ()
	{
		// If either object is missing, Find returns null and the member access on it throws.
		tvSplashTexture = GameObject.Find ("UIRoot/Camera/Anchor/Panel/logo").GetComponent<UISprite>();
		miroriaSplashTexture = GameObject.Find ("miroriaSplash").guiTexture;

		StartCoroutine (waitToLoad ());

	}

	IEnumerator waitToLoad()
	{

		yield return new WaitForSeconds (2);

		CameraFade.FadeOutMain ();
		
		yield return new WaitForSeconds (1);

		tvSplashTexture.transform.localScale = Vector3.zero;
		miroriaSplashTexture.transform.localScale = Vector3.one;
		
		CameraFade.FadeInMain ();
		
		yield return new WaitForSeconds (2);
		
		CameraFade.FadeOutMain ();
		
		yield return new WaitForSeconds (1);

		Application.LoadLevel(1);

	}
}
