/*
 * Ends the BruceLee power-up by returning the character to Normal, blasting nearby rigidbodies,
 * and playing a level-specific sound through the controller's shared audio source;
 * controller.bruceLee is cleared half a second later.
 */
using System.Collections;
using UnityEngine;
public class characterObjectCollider : MonoBehaviour
{
	public GameObject sosumiParent; //for bruceLee
	public LayerMask explosionLayers;  //for bruceLee
	int soundCache;
	
	void Start()
	{
		soundCache = PlayerPrefs.GetInt("Sound");	
	}
	
	void bruceLeeExplodeAnim()
	{
		character.sosumiStates = character.characterStates.Normal;
		StartCoroutine(resetToNormal(0.5f));
		// Only colliders with a rigidbody in explosionLayers within 40 units are pushed;
		// everything except the dragon also gets a -20 constant force so it falls afterwards.
		var hit = Physics.OverlapSphere(sosumiParent.transform.position,40f,explosionLayers);
		
		foreach(Collider cols in hit)
		{
			var hitter = cols.rigidbody;
			if(hitter == null)
				continue;
			if(hitter.tag != "Dragon")
				hitter.constantForce.force = new Vector3(0,-20f,0);
			
			hitter.AddExplosionForce(10000f,sosumiParent.transform.position,40f);
		}
		
		StartCoroutine(playSfx());
		
	}
	IEnumerator resetToNormal(float wait)
	{
		yield return new WaitForSeconds(wait);
		controller.bruceLee = false;
	}
	
	/// <summary>
	/// Levels below 7 play the end sound at half volume, and level 8 plays the mime pop. Every
	/// level then unmutes the music muted at level 8.
	/// </summary>
	IEnumerator playSfx()
	{
		if(soundCache == 1)
		{
			if(controller.whatLevel < 7)
			{
				controller.sfxPlayer.clip = controller.bruceLeeEndSound;
				controller.sfxPlayer.volume = 0.5f;
				controller.sfxPlayer.loop = false;
				controller.sfxPlayer.Play();
				yield return null;
			}
			else if(controller.whatLevel == 8)
			{
				controller.sfxPlayer.clip = controller.mimePop;
				controller.sfxPlayer.volume = 1f;
				controller.sfxPlayer.loop = false;
				controller.sfxPlayer.Play();
				yield return new WaitForSeconds(0.3f);
			}
			controller.thisAudioSource.mute = false;
		}
	}
}
