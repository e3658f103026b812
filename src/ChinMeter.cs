/*
 * Drives the in-game height meter, where a head marker climbs a vertical track and four star
 * sprites mark score thresholds. Awake caches scene objects into static fields, so Awake must run
 * before any static method here (meterInit, moveHeadUp, fillStar) is called from elsewhere. Start
 * lights the stars already earned in saved progress. fillStar then lights newly reached thresholds
 * and sends a message that starts a pulse coroutine timed in real time, so the pulse still plays
 * while the game is paused. The first fill of the top star also saves five-star progress, and
 * firstHighNext guards that one-time path until setFirstHighNext re-arms it.
 */
using UnityEngine;
using System.Collections;

public class ChinMeter : MonoBehaviour {
	public static GameObject chinHeadMeter;
	/// <summary>
	/// Indices 0..3 hold the sprites named star2..star5 in that order, as filled by the loop in
	/// Awake.
	/// </summary>
	static UISprite[] levelStars = new UISprite[4];
	static GameObject highScoreMeter;
	
	/// <summary>
	/// Meter units that moveHeadUp adds per call. meterInit sets it to 545 divided by the top
	/// threshold.
	/// </summary>
	public static float meterIncrement = 0;
	
	public static GameObject thisGameObject;
	public static Camera thisUiCamera;
	
	int thisLvlRating;
	AudioClip whistle;
	/// <summary>
	/// True until the star5 animation has run once. It gates both the star5 fill in fillStar and
	/// the save block in animateFillStar.
	/// </summary>
	static bool firstHighNext;
	
	void Awake(){
		thisGameObject = gameObject;
		
		thisUiCamera = GameObject.Find("Chin Meter/Camera").camera;
		GameObject getCam = GameObject.Find("Chin Meter/Camera");
		
		//get head to move chin height on gui
		chinHeadMeter = getCam.transform.Find ("Chin Meter Anchor/Panel/chinHead").gameObject;
		
		// The path is relative to a Resources folder. The clip is later passed to the controller's
		// pausedMenuActivate coroutine.
		whistle = (AudioClip)Resources.Load("Steam Whistle");
		
		//get the stars
		for(int i = 2; i < 6; i++)
		levelStars[i-2] = getCam.transform.Find ("Chin Meter Anchor/Panel/star" + i).GetComponent<UISprite>();

	}

	// Use this for initialization
	void Start () {
		populateStars();
		firstHighNext = true;
	}
	
	public static void meterInit (float[] values){
		for(int i = 0; i < 4; i++){
			levelStars[i].transform.localPosition = new Vector3(191.8f, findPositionOnMeter(values, i), 0);
		}
		// values needs at least four entries, and values[3] is the top threshold. For example,
		// values[3] = 1000 gives 0.545 units per step. A float divided by zero gives infinity
		// rather than an exception.
		meterIncrement = 545 / values[3];
	}

	/// <summary>
	/// Maps a score linearly onto local y, so 0 lands at -290 and values[3] lands at 255. For
	/// values {100, 200, 400, 800} and index 1, the result is 200/800*545-290 = -153.75.
	/// </summary>
	public static float findPositionOnMeter (float[] values, int index){
		return values[index] / values[3] * 545 - 290;
	}
	
	public static float findPositionOnMeter (float val){
		return val / controller.scoreLevels[3] * 545 - 290;
	}
	
	public static void moveHeadUp(){
		// The check runs before the add, so the head can pass the top position (255) by up to one
		// increment before it stops.
		if(chinHeadMeter.transform.localPosition.y < findPositionOnMeter(controller.scoreLevels[3]))
		chinHeadMeter.transform.localPosition += new Vector3(0,meterIncrement,0);
	}
	
	void populateStars(){
		// Levels 3..10 read the keys "Level1 Rating".."Level8 Rating" (whatLevel-2). Any other
		// level leaves thisLvlRating unchanged, which is 0 on a fresh component.
		switch(controller.whatLevel){
			case 3:
				thisLvlRating = PlayerPrefs.GetInt("Level1 Rating");
			break;
			case 4:
				thisLvlRating = PlayerPrefs.GetInt("Level2 Rating");
			break;
			case 5:
				thisLvlRating = PlayerPrefs.GetInt("Level3 Rating");
			break;
			case 6:
				thisLvlRating = PlayerPrefs.GetInt("Level4 Rating");
			break;
			case 7:
				thisLvlRating = PlayerPrefs.GetInt("Level5 Rating");
			break;
			case 8:
				thisLvlRating = PlayerPrefs.GetInt("Level6 Rating");
			break;
			case 9:
				thisLvlRating = PlayerPrefs.GetInt("Level7 Rating");
			break;
			case 10:
				thisLvlRating = PlayerPrefs.GetInt("Level8 Rating");
			break;
		}
		
		// A rating of r fills r-1 stars. Rating 3 fills star2 and star3, rating 5 fills all four,
		// and ratings 0 or 1 fill none.
		for(int i = 0; i < thisLvlRating-1; i++){
			levelStars[i].spriteName = "starFilled";
		}
	}
	
	public static void fillStar(int starPos){
		// starPos 2..5 selects star index starPos-2. For cases 2 to 4, the sprite-name test keeps
		// an already lit star from animating again. Case 5 tests firstHighNext instead.
		switch(starPos){
			case 2: 
				if(levelStars[0].spriteName != "starFilled"){
					levelStars[0].spriteName = "starFilled";
					// SendMessage reaches the instance method callAnimateFillStar, which lets this
					// static method start a coroutine.
					thisGameObject.SendMessage("callAnimateFillStar", levelStars[0]);
				}
			break;
			case 3: 
				if(levelStars[1].spriteName != "starFilled"){
					levelStars[1].spriteName = "starFilled";
					thisGameObject.SendMessage("callAnimateFillStar", levelStars[1]);
					// Filling star3 also plays the next-level unlock on the controller of the
					// object named "Platform".
					controller gotController = GameObject.Find("Platform").GetComponent<controller>();
						gotController.playNextLevelUnlock();
				}
			break;
			case 4: 
				if(levelStars[2].spriteName != "starFilled"){
					levelStars[2].spriteName = "starFilled";
					thisGameObject.SendMessage("callAnimateFillStar", levelStars[2]);
				}
			break;
			case 5: 
				if(firstHighNext){
					levelStars[3].spriteName = "starFilled";
					thisGameObject.SendMessage("callAnimateFillStar", levelStars[3]);
				}
			break;
		}
	}
	
	public void callAnimateFillStar(UISprite sprite){
		StartCoroutine (animateFillStar(sprite));
	}
	
	IEnumerator animateFillStar(UISprite sprite){
		
		// The flag is cleared first, so the save block runs once per cycle. For example, whatLevel
		// 5 writes "Level3 Rating" = 5 and "Best Score 3", and sets fiveStar_levels[2].
		if(sprite.name == "star5" && firstHighNext){
			firstHighNext = false;
			controller theController = GameObject.Find("Platform").GetComponent<controller>();
				theController.StartCoroutine ("pausedMenuActivate", whistle);
				theController.StartCoroutine ("highNextActivate");
				PlayerPrefs.SetInt ("Level" + (controller.whatLevel - 2) + " Rating", 5);
				PlayerPrefs.SetInt ("Best Score " + (controller.whatLevel - 2), (int)controller.height);
				StoreSaveManager.fiveStar_levels[controller.whatLevel - 3] = 1;
				PlayerPrefs.SetInt("5 Star Rating - " + (controller.whatLevel - 2), 1);
		}
		
		// The head shrinks to 22x18 while the star pulses between 55 and 35 three times, and star5
		// gets two extra pulses. After 0.5 s both return to 44x36 and 35x35. ignoretimescale keeps
		// the tweens running while paused.
		iTween.ScaleTo(chinHeadMeter, iTween.Hash("scale", new Vector3(22, 18, 1), "time", .5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return StartCoroutine(realTimeWait(.15f));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(35, 35, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo));
		yield return StartCoroutine(realTimeWait(.15f));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return StartCoroutine(realTimeWait(.15f));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(35, 35, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo));
		yield return StartCoroutine(realTimeWait(.15f));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		
		if(sprite.name == "star5"){
			iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
			yield return StartCoroutine(realTimeWait(.15f));
			iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(35, 35, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo));
			yield return StartCoroutine(realTimeWait(.15f));
			iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
			yield return StartCoroutine(realTimeWait(.15f));
			iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(35, 35, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo));
			yield return StartCoroutine(realTimeWait(.15f));
			iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(55, 55, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		}
		
		yield return StartCoroutine(realTimeWait(.5f));
		iTween.ScaleTo(chinHeadMeter, iTween.Hash("scale", new Vector3(44, 36, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", new Vector3(35, 35, 1), "time", .15f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutExpo));
	
		yield return null;
	}
	
	/// <summary>
	/// The deadline is measured in realtimeSinceStartup, which Time.timeScale does not affect.
	/// WaitForSeconds would stall at a time scale of zero.
	/// </summary>
	IEnumerator realTimeWait(float amount){
		float timerDelta = Time.realtimeSinceStartup + amount;
		while(Time.realtimeSinceStartup < timerDelta) yield return null;
	}
	
	public static void resetPos(){
		// Puts the head at the bottom of the track, which is the y that findPositionOnMeter gives
		// for a score of 0.
		chinHeadMeter.transform.localPosition = new Vector3(193, -290, 0);
	}
	
	public static bool isFirstHighNext(){
		return firstHighNext;
	}
	
	/// <summary>
	/// Re-arms the one-time star5 fill and save path.
	/// </summary>
	public static void setFirstHighNext(){
		firstHighNext = true;
	}
}
