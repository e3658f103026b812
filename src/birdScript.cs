using UnityEngine;
using System.Collections;

public class birdScript : MonoBehaviour {

	
	public bool flying;
	public bool stopOnce = true;
	
	private int soundCache;
	public GameObject go_sfx_Object;
	public AudioClip sfx_chirp1;
	public AudioClip sfx_chirp2;
	public AudioClip sfx_chirp3;
	public AudioClip sfx_chirp4;
	public AudioClip sfx_dive;
	private AudioSource  sfxPlayer;
	
	void OnEnable(){
		sfxPlayer = GameObject.Find("SFX_Object").GetComponent<AudioSource>();
		soundCache = PlayerPrefs.GetInt("Sound");
		flying = true;
		StartCoroutine(moveBird());
		
		StartCoroutine(liveTooLong());
	}
	
	/// <summary>
	/// Clearing flying stops moveBird at its next frame, while the death runs in its own coroutine.
	/// </summary>
	void OnCollisionEnter(Collision other){
		flying = false;
		this.gameObject.transform.position += new Vector3(0,0,-8);
		StartCoroutine(playDeath(1.8f, other));
		
		
		//ACHIEVEMENTS, achievement, bird attack.
		if(other.transform.tag == "Character"){
			controller.achievementTracker(0,0,1);
		}
	} //eof void
	
	
	IEnumerator playDeath(float wait, Collision other){
		if(other.gameObject.layer != 27 && other.gameObject.layer != 28){ //If not a rocket or fireworks rocket. then play.
			animation.Play("Die");
			if(soundCache == 1){
				// With int arguments the max is excluded, so this picks one of the four chirps.
				switch(Random.Range(0,4)){
				case 0:
					playSoundFx(sfx_chirp1, 0.5f, false);
					break;
				case 1:
					playSoundFx(sfx_chirp2, 0.5f, false);
					break;
				case 2:
					playSoundFx(sfx_chirp3, 0.5f, false);
					break;
				case 3:
					playSoundFx(sfx_chirp4, 0.5f, false);
					break;
				}
			}
			yield return new WaitForSeconds(wait);
			controller.recycleBin.freeObjectInRecycler(this.gameObject);
		}else{ //if a rocket or fireworks rocket.
			yield return null; //No "Die" animation for rockets.
			controller.recycleBin.freeObjectInRecycler(this.gameObject);
		} //eof rockets check not playing, "Die" animation.
	} //eof
	
	IEnumerator moveBird(){
		// The bird hovers for 1 s before the dive sound and movement start.
		yield return new WaitForSeconds(1);
		
		if(soundCache == 1){
			playSoundFx(sfx_dive, 1.0f, false);
		}
		
		bool moveDir = true;
		
		// Direction comes from the spawn rotation: y below 90 degrees means left to right.
		if(this.gameObject.transform.eulerAngles.y < 90){ //Flying from left to right.
			moveDir = true;
		}else{ //Flying from right to left.
			moveDir = false;
		}
		
		while(gameObject.active && flying){ //Until this script is disabled.
			
			float timeValue = Time.deltaTime;
			// Each second moves 7.5 units across and 15 units down, which at 60 fps is about 0.125
			// and 0.25 per frame.
			float distPos = 7.5f * timeValue;
			float distNeg = -1 * distPos;
			
			if(moveDir){
				gameObject.transform.position += new Vector3(distPos , distNeg * 2 , 0);
			}
			else{
				gameObject.transform.position += new Vector3(distNeg , distNeg * 2 , 0);
			}
			yield return null;
		} //eof while.
	}
	
	/// <summary>
	/// The bird is recycled after 10 s even if it never collides.
	/// </summary>
	IEnumerator liveTooLong(){
		yield return new WaitForSeconds(10);
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
	} //eof liveTooLong
	
	
	void playSoundFx(AudioClip clip, float vol, bool isLoop){
		if(soundCache == 1){
			sfxPlayer.audio.loop = isLoop;
			sfxPlayer.audio.volume = vol;
			sfxPlayer.audio.PlayOneShot(clip);
		}
	}
	
} //eof script
