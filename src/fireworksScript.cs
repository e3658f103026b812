/*
 * Launches a pooled firework on each enable. It plays Shoot, then fireworkPop plays a random whiz
 * and waits 1.4 seconds. Next it pushes rigidbodies within 20 units of explosionPoint unless
 * character.invincible is set, shakes the camera and plays one of two explosion sounds. It
 * recycles itself two seconds after that.
 */
using UnityEngine;
using System.Collections;

public class fireworksScript : MonoBehaviour {
	
	
	public LayerMask explosionLayers;
	public GameObject explosionPoint;
	public GameObject animationRoot;
	
	public AudioClip sfx_Whiz1;
	public AudioClip sfx_Whiz2;
	public AudioClip sfx_Explode1;
	public AudioClip sfx_Explode2;
	public AudioClip sfx_Explode3;

	
	public bool stopOnce = true;
	
	void OnEnable(){
		animationRoot.animation.Play ("Shoot");	
		StartCoroutine(fireworkPop(1.4f));
	}
	
	IEnumerator fireworkPop(float wait){
		
		// While stopOnce is true, the whiz is skipped and the flag cleared. An instance starting
		// with it true is therefore silent only on its first launch.
		if(!stopOnce){
			if(Random.Range(0,2)==0){
			playSoundFx(sfx_Whiz1, 0.7f, false);
			}else{
			playSoundFx(sfx_Whiz2, 0.7f, false);
			}
		}
			
		if(stopOnce){
			stopOnce=false;
		}
		
		yield return new WaitForSeconds (wait);
		
		// Colliders without a rigidbody are skipped. Each body found starts its own camera shake.
		Collider[] colliders = Physics.OverlapSphere (explosionPoint.transform.position, 20f, explosionLayers );
			
			for(int i =0; i < colliders.Length; i++){
				Rigidbody objectRigid = colliders[i].rigidbody;
				if(objectRigid == null){
					continue;
				}
				if(!character.invincible){
					objectRigid.AddExplosionForce (500, explosionPoint.transform.position, 100);
				}
				StartCoroutine(shakeCamPosAndReset());
			}
		
		// The integer range gives 0 or 1, so sfx_Explode2 and sfx_Explode3 are the only picks.
		switch(Random.Range(0,2)){
		case 0:
			playSoundFx(sfx_Explode2, 1.0f, false);
			break;
		case 1:
			playSoundFx(sfx_Explode3, 1.0f, false);
			break;
		}
		
		yield return new WaitForSeconds(2);
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
	} //eof fireworkPop

	void playSoundFx(AudioClip clip, float vol, bool isLoop){
		// Plays whenever a clip is set, without reading the Sound preference.
		if(clip!=null){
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
		// The 0.2 second wait outlasts the 0.15 second shake before the camera is reset.
		Camera.main.transform.position = new Vector3(0, 2 ,-10);
	} //eof shakeCamera
	
} //eof firework popping script
