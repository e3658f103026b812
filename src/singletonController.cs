using UnityEngine;

// class to ensure only one instance ot the singletons during app lifetime
public class singletonController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

		// Ensure frame rate 40
		Application.targetFrameRate = 40;

		// ensure only one instance of store save manager
		if ( GameObject.Find ("StoreSaveManager(Clone)") == null )
			Instantiate( Resources.Load ("Prefabs/Global/StoreSaveManager") );

		// ensure only one instance of IAP event listener
		if ( GameObject.Find ("IABAndroidEventListener(Clone)") == null )
			Instantiate( Resources.Load ("Prefabs/Global/IABAndroidEventListener") );

		// ensure only one instance of IAP manager
		if ( GameObject.Find ("IABAndroidManager(Clone)") == null && GameObject.Find ("IABAndroidManager") == null )
			Instantiate( Resources.Load ("Prefabs/Global/IABAndroidManager") );

		// ensure onyl one instance of menu controller
		if ( GameObject.Find ("menuController(Clone)") == null )
			Instantiate( Resources.Load ("Prefabs/Global/menuController") );
	
	}
}
