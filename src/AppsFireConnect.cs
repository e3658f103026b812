/*
 * On iPhone builds only, sends one GET request at startup with the device identifier, app id and
 * source in the query string, then logs the response body or the error. Other platforms only log
 * their platform name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppsFireConnect: MonoBehaviour
{

	private const string uriPrefix = "http://appsfire.net/ws/sdk/dltracker.php";
	private const string appId = "YOUR_APPSFIRE_APP_ID";
	private const string source = "ChinUp";


	void Start ()
	{
		
		StartCoroutine(connect ());
		
	}

	IEnumerator connect()
	{

		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			string url = uriPrefix+ "?udid=" + SystemInfo.deviceUniqueIdentifier + "&appid=" + appId + "&source=" + source;
			WWW data_Storage;
			
			data_Storage = new WWW(url);
			// Yielding the WWW suspends the coroutine until the request completes, so error and
			// data are read only afterwards.
			yield return data_Storage;
			if(data_Storage.error ==null){
				Debug.Log("AppsFireConnect: WWW Ok!: " +data_Storage.data);
			}else{
				Debug.Log("AppsFireConnect: WWW Error: "+data_Storage.error);
			}	
		}else{
			Debug.Log ("AppsFireConnect - Wrong Platform: " + Application.platform.ToString ());		
		}
		
	}

}
