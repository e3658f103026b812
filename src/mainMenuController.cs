using UnityEngine;
using System.Collections;

/// <summary>
/// Level select, store and credits navigation of the main menu. Created once from
/// Prefabs/Global/menuController, it lives through scene loads and finds the menu's objects again
/// each time scene 1 loads. Presses on the level screen count only while levelSelect is set, and
/// none while a purchase waits for the store's answer.
/// </summary>
public class mainMenuController : MonoBehaviour {
	public static bool waitToPress = false;
	public static bool levelSelect = true;
	public static GameObject levelController;
	public static GameObject mainController;
	public static GUITexture guiTex_levelPlay;
	
	GameObject storeController, dragConsPanel, creditsPanel;
	GUILayer menuHit;
	int chosenLevel = 0;
	
	// In level order, as the scene names them under levelController/levelscreen.
	string[] levelNames = new string[] {"level-one", "greatwall", "tiananmen", "level_four", "level_five", "level_six", "level_seven", "level_eight"};

	void Start(){
		mainController = gameObject;
		DontDestroyOnLoad(gameObject);
		OnLevelWasLoaded(Application.loadedLevel);
	}
	
	void OnLevelWasLoaded(int level){
		if(level != 1) return;
		levelController = GameObject.Find("levelController");
		storeController = GameObject.Find("storeController");
		dragConsPanel = GameObject.Find("UIRoot/Camera/Anchor/uipanel_dragCons");
		creditsPanel = GameObject.Find("UIRoot/Camera/Anchor/uipanel_credits");
		guiTex_levelPlay = levelController.transform.Find("levelscreen/playButton").guiTexture;
		menuHit = Camera.main.GetComponent<GUILayer>();
		// Levels already open show no lock icon.
		for(int i = 0; i < 8; i++){
			StoreSaveManager.guiTex_levelLocks[i].enabled = StoreSaveManager.lockCode_levels[i] == 0;
		}
		waitToPress = false;
		levelSelect = levelController.transform.position.x == 0;
		audio.volume = 1;
		audio.Play();
	}
	
	void Update () {
		if(Application.loadedLevel != 1 || waitToPress || !Input.GetMouseButtonDown(0)) return;
		GUIElement hit = menuHit.HitTest(Input.mousePosition);
		if(hit == null) return;
		
		if(levelSelect){
			for(int i = 0; i < levelNames.Length; i++){
				if(hit.name == levelNames[i]){
					chosenLevel = i;
					guiTex_levelPlay.texture = (StoreSaveManager.lockCode_levels[i] == 1) ? StoreSaveManager.tex2d_playButton : StoreSaveManager.tex2d_buyButton;
				}
			}
			if(hit == guiTex_levelPlay){
				if(StoreSaveManager.lockCode_levels[chosenLevel] == 1){
					// Scenes 3 to 10 are levels 1 to 8; the loading screen loads it after the bag panel's play.
					StoreSaveManager.levelToLoad = chosenLevel + 3;
					StartCoroutine(levelSelectAnimToConsumablesPanel());
				}
				else{
					guiTex_levelPlay.texture = StoreSaveManager.tex2d_buyButton;
					askStore("NCons_LevelUnlock00" + (chosenLevel + 1));
				}
			}
		}
		else if(storeController.transform.position.x == 0){
			if(hit.name == "BuySlots" && StoreSaveManager.lockCode_bagSlots[3] == 0){
				askStore("NCons_ItemSlots");
			}
			for(int i = 1; i < 8; i++){
				if(hit.name == "BuyL" + (i + 1) && StoreSaveManager.lockCode_levels[i] == 0){
					askStore("NCons_LevelUnlock00" + (i + 1));
				}
			}
			if(hit.name == "Cons_FoodPack" || hit.name == "Cons_HardHatPack" || hit.name == "Cons_BalloonPack" || hit.name == "Cons_UltimatePack"){
				askStore(hit.name);
			}
		}
	}
	
	/// <summary>
	/// Presses are held until IABAndroidEventListener hears the store's answer.
	/// </summary>
	void askStore(string productId){
		waitToPress = true;
		levelSelect = false;
		IABAndroid.purchaseProduct(productId);
	}
	
	IEnumerator levelSelectAnimToConsumablesPanel(){
		levelSelect = false;
		iTween.MoveTo(levelController, iTween.Hash("x", -2, "time", .5f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(dragConsPanel, iTween.Hash("x", 0, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(.5f);
	}
	
	IEnumerator consumablesPanelAnimToStore(){
		iTween.MoveTo(dragConsPanel, iTween.Hash("x", 800, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(storeController, iTween.Hash("x", 0, "time", .5f, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(.5f);
	}
	
	IEnumerator consumablesPanelAnimToLevelSelect(){
		iTween.MoveTo(dragConsPanel, iTween.Hash("x", 800, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(storeController, iTween.Hash("x", 2, "time", .5f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(levelController, iTween.Hash("x", 0, "time", .5f, "easetype", iTween.EaseType.easeOutExpo));
		yield return new WaitForSeconds(.5f);
		levelSelect = true;
	}
	
	/// <summary>
	/// Page 2 is the credits page's back button: the page slides away.
	/// </summary>
	void startCreditsPageAnim(int page){
		if(page == 2){
			iTween.MoveTo(creditsPanel, iTween.Hash("x", 800, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}
	}
}
