/*
 * Drives the player character's reactions to physics contacts and trigger zones, mostly by writing
 * static fields on controller and on this class that other scripts read. OnCollisionEnter branches
 * on the other object's tag or layer. Power-ups change sosumiStates, start timed coroutines, and
 * either free the pickup through the recycle bin or tween it into a free inventory slot. Hazards
 * lower health through an iTween value tween whose update callback, healthValueTo, writes health.
 * Trigger callbacks handle falling off the platform, dragon hits, chin fall-through and edge
 * braking. Start must run first, because it caches the audio sources, platform, controller and
 * clips that later code uses.
 */
using System.Collections;
using UnityEngine;
public class character : MonoBehaviour
{
	public GameObject sosumiChild;
	public GameObject healthEffect;
	public GameObject zodiacEffect;
	public AnimationClip zodiacEffectAnim;
	public AnimationClip healthEffectAnim;
	public AnimationClip reactionAnim;
	public AnimationClip bruceLeeAnim;
	public AnimationClip buddhaAnim;
	
	private GameObject platform;
	public GameObject platformRopes;
	
	public GUIStyle tempStyle;
	
	/// <summary>
	/// True while a hard hat is worn. A second hat pickup is stored in a slot instead, and the flag
	/// is cleared only when hardHatCount reaches zero and no stored hat is left.
	/// </summary>
	public static bool hardHat;
	/// <summary>
	/// Decremented once per hard hit absorbed by the hat. The hat is spent only when the count
	/// lands exactly on zero.
	/// </summary>
	public static int hardHatCount;
	
	public static bool isEdgeTrigger;
	public static bool stationary;
	/// <summary>
	/// Set when the character drops off the platform. It blocks power-up pickups and keeps
	/// characterFallingAnim looping until the background reaches its reset height.
	/// </summary>
	public static bool characterFalling;
	/// <summary>
	/// True for half a second after most pickups, via invincibleAfterPowerUp. It blocks dragon
	/// damage and sends hard hits down the hat branch.
	/// </summary>
	public static bool invincible;
	/// <summary>
	/// Kept roughly in 0..1. It is clamped to 1 when a health pickup arrives at full health, and at
	/// or below 0 the state becomes Dizzy.
	/// </summary>
	public static float health = 0;

	private controller controllerInstance;
	public GUIText text;
	
	private  AudioSource sfxPlayer;
	private  AudioSource sfxVoice;
	//MIME MUSIC
	AudioClip mimeMusic;
	
	//EUROPE AUDIO CLIPS
	public AudioClip[] houch = new AudioClip[3];
	AudioClip audClip_queensGuard;
	AudioClip audClip_teaTime;
	AudioClip audClip_hercules;
	AudioClip audClip_greekShield;
	AudioClip audClip_popePower;
	AudioClip audClip_death;
	
	/// <summary>
	/// Flips on every trigger entry, whatever the tag, so dragon contact deals damage only on
	/// entries where it is currently true.
	/// </summary>
	public bool dragonHit = true;
	
	/// <summary>
	/// Lets healthValueTo spend only one stored food item per low-health drop; foodNotPowerUp
	/// clears it when the refill tween completes.
	/// </summary>
	bool powerUpFromFood;
	/// <summary>
	/// The "Sound" preference, read once in Start; only the value 1 lets the play helpers make
	/// sound.
	/// </summary>
	int soundCache;
	public AudioClip sfx_HardHat;
	public AudioClip sfx_Falling;
	
	//VOICE CLIPS
	public AudioClip flavor;
	public AudioClip tinyPony;
	//EDGE SLIP and RANDOMVOICEUPDATE
	public float dragAtEdge = 3f;
	/// <summary>
	/// Cooldown flag for the slippery voice line, restored 15 seconds later by slipReturn.
	/// </summary>
	public bool slip = true;
	public AudioClip soSlippery;
	public AudioClip youLikeThatShit;
	public AudioClip bruisedLee;
	public AudioClip immaCowboy;
	public AudioClip buddha;
	/// <summary>
	/// Random.Range(0,9) on ints returns 0 to 8, so this array needs all nine entries filled.
	/// </summary>
	public AudioClip[] randomVO = new AudioClip[9];
	
	//FALL THROUGH CHIN;
	public static bool shouldFallThrough;
	public enum characterStates
	{
		Normal,
		HardHat,
		BruceLee,
		Balloon,
		Dizzy,
		Monk,
		Menu
	}
	public static characterStates sosumiStates;
	public static characterStates savedSosumiStates;
	void Start ()
	{
		soundCache = PlayerPrefs.GetInt("Sound");
		sfxPlayer = GameObject.Find("SFX_Object").GetComponent<AudioSource>();
		sfxVoice = GameObject.Find("Voice_FX").GetComponent<AudioSource>();
		
		platform = GameObject.Find("Platform");
		
		// Every 20 seconds a random voice line plays until controller.endGame is set.
		StartCoroutine("randomVoices",20f);
		//EuropeAudio
		controllerInstance = platform.GetComponent("controller") as controller;
		mimeMusic =(AudioClip)Resources.Load ("Europe Audio/Mime_Music");
		audClip_queensGuard =(AudioClip)Resources.Load("Europe Audio/QueensGuard");
		audClip_teaTime = (AudioClip)Resources.Load("Europe Audio/TeaTime");
		audClip_hercules = (AudioClip)Resources.Load("Europe Audio/Hercules");
		audClip_greekShield = (AudioClip)Resources.Load("Europe Audio/GreekShield");
		audClip_popePower = (AudioClip)Resources.Load("Europe Audio/Pope");
		audClip_death = (AudioClip)Resources.Load("Sosumi_Death");
	}
	
	/// <summary>
	/// endGame is checked again after the wait, so a line is not played if the game ended during
	/// the delay.
	/// </summary>
	IEnumerator randomVoices(float wait)
	{
		while(!controller.endGame)
		{
			yield return new WaitForSeconds(wait);
			var randNum = Random.Range(0,9);
			if(!controller.endGame)
			{
				playSoundFXVoice(randomVO[randNum],1f,false);
			}
		}
	}
//PRELIMINARY COLLISIONS
	void OnCollisionEnter(Collision other)
	{
		// Touching the ground ends the game; making the body kinematic freezes it where it landed
		// for the death animation.
		if(other.transform.tag == "Ground")
		{
			controller.endGame = true;
			controller.sosumiFg.animation.Stop("FGScroll");
			if(controller.fgFog != null)
			{
				controller.fgFog.animation.Stop("FogScroll");
			}
			
			sosumiChild.transform.eulerAngles = Vector3.zero;
			sosumiChild.animation.Play("Death");
			playSoundFXVoice(audClip_death,1f,false);
			gameObject.rigidbody.isKinematic = true;
		}
		
		if(other.transform.tag == "Platform")
		{
			// Gravity-like pull is stronger while on the platform (-60) than in the air (-40, set
			// in OnCollisionExit).
			constantForce.force = new Vector3(0,-60f,0);
		}
		
		//AFFECTS THE PowerUpCollectility
		if(other.transform.tag == "BruceLee" && !characterFalling)
		{
			controller.achievementTracker(1,0,0);
			sosumiStates = characterStates.BruceLee;
			// The meter boost and powerUpBg both cover half the clip length, because powerUpBg
			// waits for half of its argument.
			controller.powerUpHeightAndMeter(200f,bruceLeeAnim.length/2);
			controller.healthMeter.animation.Play("Powerup");
			
			StartCoroutine(powerUpBg(bruceLeeAnim.length));
			controller.recycleBin.freeObjectInRecycler(other.gameObject);
			
			// Levels below 7 use the default line, and levels 7 to 10 each have their own clip.
			// Level 8 mutes the controller's music, which characterObjectCollider unmutes later,
			// and levels above 10 play nothing.
			if(controller.whatLevel < 7)
			{
				StartCoroutine(playBruceLeeSound(bruisedLee));
			}
			else if(controller.whatLevel == 7)
			{
				StartCoroutine(playBruceLeeSound(audClip_queensGuard));
			}
			else if(controller.whatLevel == 8)
			{
				controller.thisAudioSource.mute = true;
				StartCoroutine(playBruceLeeSound(mimeMusic));
			}
			else if(controller.whatLevel == 9)
			{
				StartCoroutine(playBruceLeeSound(audClip_hercules));
			}
			else if(controller.whatLevel == 10)
			{
				StartCoroutine(playBruceLeeSound(audClip_popePower));
			}
		}
		
		//HARD HAT
		if(other.gameObject.tag == "HardHat" && !characterFalling)
		{
			// With a hat already on, the new hat is stored as slot type 1, the same code
			// findTypeInSlot(1) searches for when the worn hat is spent.
			if(hardHat)
			{
				int temp = controller.slotAvailable();
				if(temp != -1)
				{
					StartCoroutine(invincibleAfterPowerUp());
					StartCoroutine(tweenPowerUp(other.gameObject,controller.itemsInSlot[temp].x,controller.itemsInSlot[temp].y,-8,controller.itemsInSlot[temp]));
					controller.healthMeter.animation.Play("Powerup");
					other.gameObject.rigidbody.isKinematic = true;
					controller.itemsInSlot[temp].addGameObject(other.gameObject,1,false);
				}
			}
			else
			{
				StartCoroutine(invincibleAfterPowerUp());
				sosumiStates = characterStates.HardHat;
				StartCoroutine(playHealthEffectAnim(healthEffectAnim.length));
				playSoundFXVoice(immaCowboy,1f,false);
				controller.healthMeter.animation.Play("Powerup");
				controller.recycleBin.freeObjectInRecycler(other.gameObject);
			}
		}
		
		// Buddha is picked up only from the Normal state; levels 8 and 10 play no voice for it.
		if(other.transform.tag == "Buddha" && sosumiStates == characterStates.Normal && !characterFalling)
		{
			sosumiStates = characterStates.Monk;
			controller.powerUpHeightAndMeter(200f,(buddhaAnim.length/2));
			controller.healthMeter.animation.Play("Powerup");
			StartCoroutine(powerUpBg(buddhaAnim.length));
			if(controller.whatLevel < 7)
			{
				playSoundFXVoice(buddha,1f, false);
			}
			else if(controller.whatLevel == 7)
			{
				playSoundFXVoice(audClip_teaTime,1f,false);
			}
			else if (controller.whatLevel == 9)
			{
				playSoundFXVoice(audClip_greekShield,1f,false);
			}
			controller.recycleBin.freeObjectInRecycler(other.gameObject);
		}
		
		// A balloon is stored as type 2. Setting balloonState makes the fall trigger spend this
		// balloon instead of ending the game.
		if(other.transform.tag == "Balloon" && !characterFalling)
		{
			StartCoroutine(invincibleAfterPowerUp());
			controller.achievementTracker(0,1,0);
			int temp = controller.slotAvailable();
			if(temp != -1)
			{
				StartCoroutine(tweenPowerUp(other.gameObject,controller.itemsInSlot[temp].x+0.05f,controller.itemsInSlot[temp].y+0.3f,-8,controller.itemsInSlot[temp]));
				controller.healthMeter.animation.Play("Powerup");
				other.gameObject.rigidbody.isKinematic = true;
				controller.itemsInSlot[temp].addGameObject(other.gameObject,2,false);
				controller.balloonState = true;
				controller.healthMeter.animation.Play("Powerup");
			}
		}
		
		// Layer 11 objects hurt only when the impact speed exceeds 17 and the state is Normal.
		if(other.gameObject.layer == 11)
		{
			if(other.relativeVelocity.magnitude > 17 && sosumiStates == characterStates.Normal)
			{
				if(!hardHat && !invincible)
				{
					StartCoroutine(healthMeterNodeAnim(-0.25f,true));
					StartCoroutine(takingDamage(reactionAnim.length));
					if(other.gameObject.tag == "HeavyObject")
					{
						iTween.ShakePosition(Camera.main.gameObject,iTween.Hash("x",1,"y",1,"time",0.4f));
					}
					if( other.transform.name.Contains("statue_Object"))
					{
						playSoundFXVoice(tinyPony,1f,false);
					}
					else
					{
						// Random.Range(0,3) picks 0 to 2, matching the three houch clips.
						var randNum = Random.Range(0,3);
						playSoundFXVoice(houch[randNum],1,false);
					}
				}
				else
				{
					hardHatCount -= 1;
					playSoundFXPlayer(sfx_HardHat,1,false);
					StartCoroutine(takingDamage(reactionAnim.length));
					// When the hat runs out, a stored hat (type 1) is taken from its slot and an
					// empty GameObject is left in its place. With no spare, the hat is hidden, and
					// a zero-amount health tween just plays the Warning animation.
					if(hardHatCount == 0)
					{
						int temp = controller.findTypeInSlot(1);
						if(temp != -1)
						{
							sosumiStates = characterStates.HardHat;
							
							controller.recycleBin.freeObjectInRecycler(controller.itemsInSlot[temp].item);
							controller.itemsInSlot[temp].replaceGameObject(new GameObject(),0,true,false);
						}
						else
						{
							controller.hatInstance.active = false;
							StartCoroutine(healthMeterNodeAnim(0,true));
							hardHat = false;
						}
					}
				}
			}
		}
		
		// Layer 23 is a health pickup. At full health it is stored as type 3 for healthValueTo to
		// spend later; otherwise it tweens health up by 1.
		if(other.gameObject.layer == 23)
		{
			if(health >= 1)
			{
				health = 1;
				int temp = controller.slotAvailable();
				if(temp != -1)
				{
					StartCoroutine(invincibleAfterPowerUp());
					StartCoroutine(tweenPowerUp(other.gameObject,controller.itemsInSlot[temp].x,controller.itemsInSlot[temp].y,-8,controller.itemsInSlot[temp]));
					controller.healthMeter.animation.Play("Powerup");
					other.gameObject.rigidbody.isKinematic = true;
					controller.itemsInSlot[temp].addGameObject(other.gameObject,3,false);
				}
			}
			else
			{
				StartCoroutine(invincibleAfterPowerUp());
				controller.healthMeter.animation.Play("Healthup");
				StartCoroutine(playHealthEffectAnim(healthEffectAnim.length));
				StartCoroutine(healthMeterNodeAnim(1f,false));
				controller.recycleBin.freeObjectInRecycler(other.gameObject);
			}
		}
		
		// Layer 24 gives a boost; powerUpBg(3) keeps the fast scroll for 1.5 seconds.
		if(other.gameObject.layer == 24)
		{
			StartCoroutine(playZodiacEffectAnim(zodiacEffectAnim.length));
			controller.powerUpHeightAndMeter(200f,1f);
			StartCoroutine(powerUpBg(3f));
			controller.recycleBin.freeObjectInRecycler(other.gameObject);
		}
		
		if(other.gameObject.layer == 26)//OBJECT BARRICADE
		{
			StartCoroutine(healthMeterNodeAnim(-0.1f,true));
			StartCoroutine(takingDamage(reactionAnim.length));
			//hurt
		}
	}
	
	void OnCollisionStay(Collision other)
	{
		if(other.transform.tag == "Platform")
		{
			var yForce = constantForce.force;
			yForce += new Vector3(0,rigidbody.velocity.magnitude,0);
		}
	}
	void OnCollisionExit(Collision other)
	{
		if(other.transform.tag == "Platform")
		{
			constantForce.force = new Vector3(0,-40f,0);
		}
	}

	/// <summary>
	/// Balloon handling below runs only when balloonState is set, and the game-ending branch only
	/// when it is not, so one fall entry takes just one of the two paths.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{	
		/*	FIRST COLLISION
		 *	DETECTS IF THE CHARACTER HAS FALLEN OFF THE EDGE.
		 *	NOTE:	THIS FEATURE IS CURRENTLY THE TRIGGER FOR THE END OF PLAY
		 *			THE BALLOON POWER TRIGGERS WHEN ENDINGGAME
		 *			RESULTS PAGE TRIGGERS
		 */
			if(other.transform.tag == "FallTriggerZone" && !controller.endGame && !controller.balloonState)
			{
				// Only Normal, Monk and Dizzy end the game on a fall. In HardHat, BruceLee,
				// Balloon or Menu the fall zone does nothing here.
				if(sosumiStates == characterStates.Normal
					||sosumiStates == characterStates.Monk
					||sosumiStates == characterStates.Dizzy)
				{	
					controller.ropeAudio.mute = true;
					controller.endGame = true;
					// Switching to Menu and making the body kinematic stops further state changes
					// and physics until characterFallingAnim releases the body.
					sosumiStates = characterStates.Menu;
					rigidbody.isKinematic = true;
					controllerInstance.StartCoroutine("resultsPageAnimIn",0);
					objectCleaner();
					tweenPlatformUp();
					characterFalling = true;
					StartCoroutine(characterFallingAnim());
					playSoundFXPlayer(sfx_Falling,1f,false);
					if(controller.buddhaShieldMesh != null
						&& controller.buddhaShieldMesh.active)
					{
						controller.buddhaShieldMesh.SetActiveRecursively(false);
					}
					if(controller.whatLevel == 7)
					{
						controller.teaShield.SetActiveRecursively(false);
					}
					if(controller.whatLevel == 8)
					{
						controller.smokeShield.SetActiveRecursively(false);
					}
					if(controller.whatLevel == 9)
					{
						controller.greekShield.SetActiveRecursively(false);
					}
					if(controller.whatLevel == 10)
					{
						controller.bibleEffect.SetActiveRecursively(false);
					}
				}
			}
			
			// If balloonState is set but no balloon (type 2) is found in a slot, nothing happens.
			if(other.transform.tag == "FallTriggerZone" && !controller.endGame && controller.balloonState && sosumiStates != characterStates.Dizzy)
			{
				int temp = controller.findTypeInSlot(2);
				if(temp != -1)
				{
					sosumiStates = characterStates.Balloon;
					controller.recycleBin.freeObjectInRecycler(controller.itemsInSlot[temp].item);
					controller.itemsInSlot[temp].replaceGameObject(new GameObject(),0,true,false);
					if(controller.teaShield != null)
					{
						controller.teaShield.SetActiveRecursively(false);
					}
				}
			}
		
		/*	SECOND COLLISION
		 *	DETECTS IF THE DRAGON HAS HIT SOSUMI.
		 */
		
		if(other.transform.tag == "Dragon" && dragonHit && !invincible)
		{
			iTween.ShakePosition(Camera.main.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"time",0.2f));
			// Each counted dragon hit removes 0.035; for example, from 0.1 the third hit leaves
			// about -0.005, which sets Dizzy.
			health -= 0.035f;
			if(health <= 0)
			{
				sosumiStates = characterStates.Dizzy;
			}
			else
			{
				StartCoroutine(takingDamage(reactionAnim.length));
			}
		}
		
		if(other.transform.tag == "FallThrough")
		{
			// The flag must still be set when makeChinFall checks it 0.25 seconds later; leaving
			// the trigger earlier cancels the fall-through.
			shouldFallThrough = true;
			StartCoroutine(makeChinFall());	
		}
		
		if(dragonHit)
			dragonHit = false;
		else
			dragonHit = true;
	}
	
	void OnTriggerStay(Collider other)
	{
		// Edge braking applies only in Normal, outside buddha mode and outside a damage reaction.
		if(sosumiStates == characterStates.Normal && !controller.buddha && !controller.takingDamage)
		{
			if(other.transform.tag == "LeftEdge")//EDGE THIS
			{
				// Moving outward faster than 0.5 brakes and plays AtEdge; moving back inward
				// faster than 0.5 removes the drag. Speeds between -0.5 and 0.5 change nothing.
				if(rigidbody.velocity.x < -0.5f)
				{
					rigidbody.drag = dragAtEdge;
					isEdgeTrigger = true;
					sosumiChild.animation.Play("AtEdge");
					if(slip)
					{
						slip = false;
						StartCoroutine("slipReturn",15f);
						playSoundFXVoice(soSlippery,1,false);
					}
				}
			}
			if(other.transform.tag == "LeftEdge")
			{
				if(rigidbody.velocity.x > 0.5f)
				{
					rigidbody.drag = 0f;
					sosumiChild.animation.Play("slide");
				}
			}
				
			if(other.transform.tag == "RightEdge")
			{
				if(rigidbody.velocity.x > 0.5f)
				{
					rigidbody.drag = dragAtEdge;
					isEdgeTrigger = true;
					sosumiChild.animation.Play("AtEdge");
					if(slip)
					{
						slip = false;
						StartCoroutine("slipReturn",15f);
						playSoundFXVoice(soSlippery,1,false);
					}
				}
			}
			
			
			if(other.transform.tag == "RightEdge")
			{
				if(rigidbody.velocity.x < -0.5f)
				{
					rigidbody.drag = 0f;
					sosumiChild.animation.Play("slide");
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Drag is reset on leaving any trigger, not only edge triggers.
		rigidbody.drag = 0f;
		if(other.transform.tag == "LeftEdge" || other.transform.tag == "RightEdge")
		{
			isEdgeTrigger = false;	
		}
		
		if(other.transform.tag == "FallThrough")
		{
			shouldFallThrough = false;
		}
	}

	/// <summary>
	/// The foreground scroll runs backward while the background climbs to bgReset, which is chosen
	/// by level and screen aspect. An aspect of 0.625 (10:16) or less counts as the narrow case,
	/// and level 5 uses 0.
	/// </summary>
	IEnumerator characterFallingAnim()
	{
	//ANIM BACKGROUNDS MOVING DOWN
		controller.sosumiFg.animation["FGScroll"].speed = -1;
		controller.sosumiFg.animation.Play("FGScroll");
		if(controller.whatLevel == 7)
		{
			controller.fgFog.animation["FogScroll"].speed = -0.5f;
			controller.fgFog.animation.Play("FogScroll");
		}
		var bgReset = 0f;
		if(controller.whatLevel == 10)
		{
			if(Camera.main.aspect <= 0.625f)
			{
				bgReset = 37f;
			}
			else
			{
				bgReset = 39;
			}
		}
		else if(controller.whatLevel != 5)
		{
			if(Camera.main.aspect <= 0.625f)
			{
				bgReset = 2;
			}
			else
			{
				bgReset = 4.5f;
			}
		}
		else
		{
			bgReset = 0;
		}
		
		// The background rises 1.5 units per second below y 4.5 and 7 above it, so the faster rate
		// matters only for level 10's high targets. On reaching bgReset, physics resumes with a
		// -18 downward velocity and the loop ends.
		while(characterFalling)
		{
			sosumiChild.animation.Play("AtEdge");
			var mod = 0f;
			
			if(controller.sosumiBg.transform.position.y < 4.5f)
			{
				mod = 1.5f;
			}
			else
			{
				mod = 7f;
			}
			if(controller.sosumiBg.transform.position.y < bgReset)
			{
				controller.sosumiBg.transform.position += new Vector3(0,Time.deltaTime*mod,0);
			}
			else
			{
				rigidbody.isKinematic = false;
				rigidbody.velocity = new Vector3(0,-18f,0);
				characterFalling = false;
			}
			yield return null;
		}
	}

	IEnumerator slipReturn(float wait)
	{
		yield return new WaitForSeconds(wait);
		slip = true;
	}
	
	IEnumerator playHealthEffectAnim(float wait)
	{
		healthEffect.SetActiveRecursively(true);
		healthEffect.animation.Play("HealthEffect");
		playSoundFXVoice(flavor,1f,false);
		yield return new WaitForSeconds(wait);
		healthEffect.SetActiveRecursively(false);
	}
	
	IEnumerator playZodiacEffectAnim(float wait)
	{
		zodiacEffect.SetActiveRecursively(true);
		zodiacEffect.animation.Play("ZodiacEffect");
		playSoundFXVoice(youLikeThatShit,1f,false);
		yield return new WaitForSeconds(wait);
		zodiacEffect.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Only reacts in Normal. controller.takingDamage blocks edge handling in OnTriggerStay for the
	/// clip length.
	/// </summary>
	IEnumerator takingDamage(float wait)
	{
		if(sosumiStates == characterStates.Normal)
		{
			controller.takingDamage = true;
			sosumiChild.animation.Play("Reaction");
			yield return new WaitForSeconds(wait);
			controller.takingDamage = false;
		}
	}
	
	
	void objectCleaner()
	{
		controller.recycleBin.removeAllObjects();
	}
	/// <summary>
	/// Platform and ropes move together over 1.2 seconds, the platform to y 33.5 and the ropes up
	/// 40 from their current height.
	/// </summary>
	void tweenPlatformUp()
	{
		iTween.MoveTo(platform,iTween.Hash("y",33.5f,"time",1.2f,"easetype",iTween.EaseType.linear));
		iTween.MoveTo(platformRopes,iTween.Hash("y",(platformRopes.transform.position.y+40),"time",1.2f,"easetype",iTween.EaseType.linear));
	}
	
	IEnumerator powerUpBg(float wait)
	{
		controller.bgSpeed = 0.2f;
		controller.fgSpeed = 3f;
		yield return new WaitForSeconds(wait/2);
		controller.bgSpeed = 3f;
		controller.fgSpeed = 1f;
	}
	
	/// <summary>
	/// The tween is named "healthTween" so healthValueTo can stop it, and every tween step goes
	/// through healthValueTo rather than writing health directly.
	/// </summary>
	IEnumerator healthMeterNodeAnim(float amount, bool isHurt)
	{
		if(isHurt)
		{
			controller.healthMeter.animation.Play("Warning");
		}
		iTween.ValueTo(gameObject,iTween.Hash("name","healthTween","from",health,"to",(health+amount),"onupdate","healthValueTo","time",0.4f,"easetype",iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(0.5f);
		controller.healthMeter.animation.Play("Idle");
	}
	
	IEnumerator healthMeterNodeAnimConsumables(float amount, bool isHurt)
	{
		if(isHurt)
		{
			controller.healthMeter.animation.Play("Warning");
		}
		// Same as healthMeterNodeAnim, except that completion calls foodNotPowerUp to allow the
		// next food refill.
		iTween.ValueTo(gameObject,iTween.Hash("name","healthTween","from",health,"to",(health+amount),
			"oncomplete","foodNotPowerUp",
			"onupdate","healthValueTo","time",0.4f,"easetype",iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(0.5f);
		controller.healthMeter.animation.Play("Idle");
	}
	
	/// <summary>
	/// The checks run in order. At 0.25 or below, with food stored and none in use, the food is
	/// spent and a +1 refill tween starts, skipping this step's value. Otherwise a positive health
	/// takes the tween value. At 0 or below the state becomes Dizzy and the tween stops, so health
	/// is no longer written.
	/// </summary>
	void healthValueTo(float newValue)
	{
		if(health <= 0.25f && !powerUpFromFood && controller.findTypeInSlot(3) != -1)
		{
			powerUpFromFood = true;
			int temp = controller.findTypeInSlot(3);
			if(temp != -1)
			{
				controller.healthMeter.animation.Play("Healthup");
				controller.recycleBin.freeObjectInRecycler(controller.itemsInSlot[temp].item);
				controller.itemsInSlot[temp].replaceGameObject(new GameObject(),0,true,false);
				StartCoroutine(healthMeterNodeAnimConsumables(1f,false));
			}
		}
		else if(health > 0)
		{
			health = newValue;
			
		}
		else
		{
			sosumiStates = characterStates.Dizzy;
			iTween.StopByName("healthTween");
		}
	}
	
	void foodNotPowerUp()
	{
		if(powerUpFromFood)
		{
			powerUpFromFood = false;
			print("powerUpFromFood");
		}
	}
	
	/// <summary>
	/// Volume and loop are set on the shared voice source, then the clip plays once over anything
	/// already playing.
	/// </summary>
	void playSoundFXVoice(AudioClip clip, float vol, bool isLoop ) 
	{
		if(soundCache == 1)
		{
			sfxVoice.volume = vol;
			sfxVoice.loop = isLoop;
			sfxVoice.PlayOneShot(clip);
		}
	}
	
	void playSoundFXPlayer(AudioClip clip, float vol, bool isLoop ) 
	{
		if(soundCache == 1)
		{
			sfxPlayer.volume = vol;
			sfxPlayer.loop = isLoop;
			sfxPlayer.PlayOneShot(clip);
		}
	}
	
	/// <summary>
	/// The item is pulled 8 units toward the camera and its glow child is hidden; health pickups
	/// keep it at a different child path. It is then eased to the slot over 0.8 seconds and
	/// parented to the slot background at once, and iTween sends setPowerUpParent to this object
	/// when the move ends.
	/// </summary>
	IEnumerator tweenPowerUp(GameObject target, float x, float y, float z, controller.slotItem item)
	{	
		target.transform.position += new Vector3(0,0,-8);
		if(target.layer == 23)
		{
			target.transform.Find("HealthEffect(Clone)/Effect").gameObject.SetActiveRecursively(false);
		}
		else
		{
			target.transform.Find("Effect").gameObject.SetActiveRecursively(false);
		}
		iTween.MoveTo(target,iTween.Hash(
			"position",new Vector3(
					x,
					y,
					z),
			"time",0.8f,
			"oncompletetarget",gameObject,
			"oncomplete","setPowerUpParent",
			"easetype",iTween.EaseType.easeOutExpo));
		target.transform.parent = item.backGround.transform;
		yield return null;
		
	}
	
	/// <summary>
	/// The default clip waits 0.38 seconds; other clips wait one frame.
	/// </summary>
	IEnumerator playBruceLeeSound(AudioClip clip)
	{
		if(clip == bruisedLee)
		{
			yield return new WaitForSeconds(0.38f);
		}
		else
		{
			yield return null;
		}
		
		playSoundFXVoice(clip,1f,false);
	}
	IEnumerator makeChinFall()
	{
		yield return new WaitForSeconds(0.25f);
		if(shouldFallThrough)
		{
			// These are global physics settings, so they stay in effect for all objects on these
			// layers.
			Physics.IgnoreLayerCollision(12,14,true);
			Physics.IgnoreLayerCollision(8,12,true);
		}
	}
	void muteAudioSources()
	{
		sfxVoice.mute = true;
		sfxPlayer.mute = true;
	}
	
	void unMuteAudioSources()
	{
		sfxVoice.mute = false;
		sfxPlayer.mute = false;
	}
	
	/// <summary>
	/// Overlapping calls are not counted, so the first one to finish clears invincibility for all.
	/// </summary>
	IEnumerator invincibleAfterPowerUp()
	{
		invincible = true;
		yield return new WaitForSeconds(0.5f);
		invincible = false;
	}
}
