/*
 * Each enable plays the explosion animation and starts fireworkPop with a 1.4 second delay. After
 * the delay it pushes rigidbodies within 20 units of the explosion point, shakes the camera and
 * plays the explosion sound. It then returns itself to the recycler 0.4666 seconds later.
 */
using UnityEngine;
using System.Collections;

public class HolyGrenade : MonoBehaviour {
	public LayerMask explosionLayers;
	public GameObject explosionPoint;

	public int soundCache;
	public AudioClip audClip_grenadeExplode;

	public bool stopOnce = true;

	void OnEnable(){
		this.gameObject.animation.Play ("HHGrenadeExplode");
		StartCoroutine(fireworkPop(1.4f));
		// Set after the coroutine starts, but the coroutine only reaches playSoundFx after its
		// wait.
		soundCache = PlayerPrefs.GetInt("Sound");
	}

	IEnumerator fireworkPop(float wait){
		if(stopOnce){
			stopOnce=false;
		}
		yield return new WaitForSeconds (wait);
		// Uses the explosion point's x and y with z set to 0.
		Collider[] colliders = Physics.OverlapSphere (new Vector3(explosionPoint.transform.position.x, explosionPoint.transform.position.y, 0), 20f, explosionLayers );

		for(int i =0; i < colliders.Length; i++){
			Rigidbody objectRigid = colliders[i].rigidbody;
			if(objectRigid == null){
				continue;
			}


			// This is a global flag: while it is set, no body in range gets force.
			if(!character.invincible){
				objectRigid.AddExplosionForce (500, explosionPoint.transform.position, 100);
			}
			// One shake starts per rigidbody found, and each one resets the camera when it ends.
			StartCoroutine(shakeCamPosAndReset());



		}
		playSoundFx(audClip_grenadeExplode, 1.0f, false);

		yield return new WaitForSeconds(0.4666f);
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
	} //eof


	void playSoundFx(AudioClip clip, float vol, bool isLoop){
		if(soundCache == 1){
			controller.sfxPlayer.audio.loop = isLoop;
			controller.sfxPlayer.audio.volume = vol;
			controller.sfxPlayer.audio.PlayOneShot(clip);
		}
	}


	IEnumerator shakeCamPosAndReset(){
		
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
			"x", 0.35, "y", 0.35,
			"time",0.15f ));
		
		yield return new WaitForSeconds(0.2f);
		Camera.main.transform.position = new Vector3(0, 2 ,-10);
	} //eof shakeCamera
} //eof script
