/*
 * Runs a pooled falling item through its collisions. Hitting ground or walls returns it to the
 * shared recycler. Hard impacts (relative y velocity above 15) play a hit sound, and heavy objects
 * also shake the camera. A firecracker lights its fuse once per activation. firstCollide is reset
 * in OnEnable so a reused object can arm again.
 */
using UnityEngine;
using System.Collections;

public class FallingObject : MonoBehaviour {

	/// <summary>
	/// Lets only the first Platform or Character contact per activation start the fuse. It is
	/// cleared on enable, on ground or wall hits, and after the explosion.
	/// </summary>
	private bool firstCollide = false;
	public LayerMask explosionLayers;
	public AudioClip sfx_ItemSound;
	private AudioClip shieldThud;
	private int soundCache;
	public AudioClip explode; 

	void Start(){
		shieldThud = (AudioClip)Resources.Load("Sosumi - SFX - Thud (Light)");
		// Read once in Start, so this object keeps the value it had then. playSoundFx plays only
		// when it equals 1.
		soundCache = PlayerPrefs.GetInt("Sound");

		iTween.Init(this.gameObject);
	}

	void OnEnable(){
		// Pooled objects are re-enabled rather than re-created, so the fuse flag must be reset
		// here.
		firstCollide = false;
	}

	void OnCollisionEnter(Collision other){
		if(other.transform.tag == "Ground" || other.transform.tag == "LeftWall" || other.transform.tag == "RightWall"){
			firstCollide = false;
			controller.recycleBin.freeObjectInRecycler(this.gameObject);
		}

		// Layers 18, 23 and 24 get no platform impact sound. Layer 24 gets its sound from
		// Character contacts instead.
		if(other.transform.tag == "Platform" && this.gameObject.layer!=18 && this.gameObject.layer!=23 && this.gameObject.layer!=24){		
			// Only hard hits count: a relative y velocity of 16 plays the sound, while 15 does
			// not.
			if(other.relativeVelocity.y > 15){
				playSoundFx(sfx_ItemSound, 1.0f, false);
				this.rigidbody.drag = 0;
				if(this.gameObject.tag == "HeavyObject"){
					StartCoroutine(shakeCamera());
				}
			}
		}
		
		if(other.transform.tag == "Character" && this.gameObject.layer == 24){		
			if(other.relativeVelocity.y > 15){
				playSoundFx(sfx_ItemSound, 1.0f, false);
			}
		}

		if(this.gameObject.tag == "Firecracker"){ // Firecracker
 			if(other.transform.tag == "Platform" || other.transform.tag == "Character"){
				if(firstCollide == false){
					firstCollide = true;
					StartCoroutine(fireCrackerWick());
				}
			}
		}
		
		if(other.transform.tag == "Shield"){
			if(other.relativeVelocity.y > 15){
				playSoundFx(shieldThud, 1.0f, false);
			}
		}
		
		
		if(other.transform.tag == "Extender"){ // This will make objects Ignore extenders.
			// This only affects later contacts between these two colliders, because the current
			// contact has already raised this callback.
			Physics.IgnoreCollision(this.collider, other.collider);
			print ("object ignoring extender");
		}
		
		
	} // eof oncollider






	void OnTriggerEnter(Collider other) { // The Death Zone.
		if(other.gameObject.layer == 25){ //ground.
			// Recycles only while moving upward, so an object falling down into the layer 25
			// trigger is kept.
			if(this.gameObject.rigidbody.velocity.y > 0){ //IF MOVING UP
				controller.recycleBin.freeObjectInRecycler(this.gameObject);
			}
		}
	} //eof OnTrigger



    IEnumerator fireCrackerWick(){

		animation.Play("Spark");
		playSoundFx(sfx_ItemSound, 1.0f, true);

		
		yield return new WaitForSeconds(3);

		
		animation.Play("Explode");
		playSoundFx(explode, 1.0f, false);
		// Looks for colliders within 20 units on explosionLayers. Any without a rigidbody are
		// skipped below.
		Collider[] colliders = Physics.OverlapSphere (transform.position, 20f, explosionLayers );
		
		for(int i =0; i < colliders.Length; i++){
			Rigidbody objectRigid = colliders[i].rigidbody;
			if(objectRigid == null){
				continue;
			}
           
			// Starts a separate camera shake for each Character rigidbody found.
			if(objectRigid.gameObject.tag == "Character"){
				iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
					                                                       "x", 1, "y", 1,
					                                                       "time",0.4f ));
			}
			// Force 650 fades with distance out to radius 100, so every body found within 20 units
			// gets some push.
			objectRigid.AddExplosionForce (650, transform.position, 100);
		}

		// Cleared before the final wait, so the object can arm again on its next use.
		firstCollide = false;
		// Waits for the length of the component's default clip before recycling.
		yield return new WaitForSeconds(animation.clip.length);
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
	} //eof fireCrackerWick

	
	void playSoundFx(AudioClip clip, float vol, bool isLoop){
		if(soundCache == 1){
			// These settings are written to the shared controller player and stay in place for the
			// next caller.
			controller.sfxPlayer.audio.loop = isLoop;
			controller.sfxPlayer.audio.volume = vol;
			controller.sfxPlayer.audio.PlayOneShot(clip);
		}
	}

	IEnumerator shakeCamera(){
		
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
			"x", 1, "y", 1,
			"time",0.4f ));
		
		yield return new WaitForSeconds(0.4f);
		// Runs after the 0.4 second shake and snaps the camera back to (0, 2, -10), so no shake
		// offset is left.
		Camera.main.transform.position = new Vector3(0, 2 ,-10);
	} //eof shakeCamera
} //eof Script
