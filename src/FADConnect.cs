/*
 * On iPhone builds only, posts a form with the campaign id, device identifier and a new-user flag
 * to a web service once at startup, then logs the reply or the error.
 */
using UnityEngine;
using System.Collections;

public class FADConnect : MonoBehaviour {

	const string FADCampaignID = "YOUR_FAD_CAMPAIGN_ID";
	const string FADURLConnect = "https://ws.kg.vg/?";
	// Use this for initialization
	void Start () {
		StartCoroutine(connect ());
		
	}
	
	IEnumerator connect()
	{
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			
			WWWForm form = new WWWForm ();
			form.AddField ("campaign_id",FADCampaignID);
			form.AddField ("udid",SystemInfo.deviceUniqueIdentifier);
			// Sends "1" when PlayCount is 0 or 1, which includes an unset key because GetInt then
			// returns 0; a count of 3 sends "0".
			form.AddField ("newuser",((PlayerPrefs.GetInt("PlayCount")==1 || PlayerPrefs.GetInt("PlayCount")==0)?"1":"0"));
			
			Debug.Log ("FADConnect Query String: "+System.Text.Encoding.ASCII.GetString(form.data));
			
			WWW data_Storage = new WWW (FADURLConnect,form);
			
			yield return data_Storage;
			if(data_Storage.error ==null){
				Debug.Log("FADConnect WWW Ok!: " +data_Storage.data);
			}else{
				Debug.Log("FADConnect WWW Error: "+data_Storage.error);
			}	
		}else{
			Debug.Log ("FADConnect - Wrong Platform: " + Application.platform.ToString ());		
		}
		
	}

}
