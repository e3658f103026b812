/*
 * Main-menu counterpart of ConsumableDragInGame, working under "UIRoot" with the same name-driven
 * press, drag and release flow into four item slots. It also mirrors consumable counts onto the
 * store page labels. Presses on named buttons are routed here: play fades out, saves counts and
 * loads scene 2, while the store, back and credits buttons start coroutines or send messages on
 * the menu controller, found by name. The static fields set in OnEnable must be in place before
 * populateConsumables is called, and allowClick blocks presses until a drop or return completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class consumableDrag : MonoBehaviour {
	public static itemSlot[] itemSlots = new itemSlot[4];
	
	public static UIAtlas atlas;
	public static Camera thisUICamera;
	
	static UISprite sprite_foodStore, sprite_hatStore, sprite_balloonStore;
	static UILabel label_foodCount, label_hatCount, label_balloonCount;
	static UILabel storeLabel_foodCount, storeLabel_hatCount, storeLabel_balloonCount;
	
	UISprite cursor;
	Vector3 cachedPos, cachedScale;
	UISprite cachedSprite;
	
	public List<GameObject> exampleList;
	
	/// <summary>
	/// Cleared by any press that hits a collider. It is set again only by clearCursor or
	/// setSlotIcon.
	/// </summary>
	public bool allowClick = true;

	void OnEnable(){
		thisUICamera = gameObject.camera;
		cursor = GameObject.Find ("UIRoot").transform.Find ("Camera/Cursor").GetComponent<UISprite>();
		GameObject atlasPrefab = (GameObject)Resources.Load("Atlases/Prefabs/menuAtlas5");
		atlas = atlasPrefab.GetComponent<UIAtlas>();	
		GameObject root = GameObject.Find ("UIRoot").transform.Find ("Camera/Anchor/uipanel_dragCons").gameObject;
		sprite_foodStore = root.transform.Find("foodStore").GetComponent<UISprite>();
		sprite_hatStore = root.transform.Find("hatStore").GetComponent<UISprite>();
		sprite_balloonStore = root.transform.Find("balloonStore").GetComponent<UISprite>();
		label_foodCount = root.transform.Find("foodCount").GetComponent<UILabel>();
		label_hatCount = root.transform.Find("hatCount").GetComponent<UILabel>();
		label_balloonCount = root.transform.Find("balloonCount").GetComponent<UILabel>();
		// GameObject.Find only sees active objects, so the store label path must be active when
		// this component enables.
		storeLabel_foodCount = GameObject.Find("storeController/storeScrollController/itemsController/uipanel_storeLabels/foodCount").GetComponent<UILabel>();
		storeLabel_hatCount = GameObject.Find("storeController/storeScrollController/itemsController/uipanel_storeLabels/hatCount").GetComponent<UILabel>();
		storeLabel_balloonCount = GameObject.Find("storeController/storeScrollController/itemsController/uipanel_storeLabels/balloonCount").GetComponent<UILabel>();
		
		for(int i = 0; i < 4; i++){
			itemSlots[i] = GameObject.Find ("UIRoot/Camera/Anchor/uipanel_dragCons/slotHolder" + (i+1)).GetComponent<itemSlot>();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) && allowClick){
			Ray dragRay = thisUICamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit dragHit;
				if(Physics.Raycast(dragRay, out dragHit, 100) && allowClick){
					// Even button presses clear allowClick here. The following release then runs
					// the tween-back path, and its clearCursor restores clicks.
					allowClick = false;
					if (dragHit.transform.name == "foodStore(stocked)" || dragHit.transform.name == "hatStore(stocked)" || dragHit.transform.name == "balloonStore(stocked)") {
						spriteExchange(dragHit);
					}
					if (dragHit.transform.name == "reset") {
						for(int i = 0; i < itemSlots.Length; i++){
							itemSlots[i].recycleIcon();
						}
					}
					
					if (dragHit.transform.name == "consPlayButton") {
						// The coroutine's first wait means the prefs write below happens in this
						// same frame, well before the scene load two seconds later.
						StartCoroutine(loadSelectedLevel());
						setConsumablesPrefs(new int[] {StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
					}
					
					if (dragHit.transform.name == "consStoreButton") {
						// The menu controller is looked up by its instance name on every click.
						mainMenuController mainController = GameObject.Find("menuController(Clone)").GetComponent<mainMenuController>();
						mainController.StartCoroutine("consumablesPanelAnimToStore");
					}
					
					if (dragHit.transform.name == "consBackButton") {
						mainMenuController mainController = GameObject.Find("menuController(Clone)").GetComponent<mainMenuController>();
						mainController.StartCoroutine("consumablesPanelAnimToLevelSelect");
					}
					
					if(dragHit.transform.name == "creditsBack"){
						mainMenuController mainController = GameObject.Find("menuController(Clone)").GetComponent<mainMenuController>();
						// Passes 2 as the single message argument.
						mainController.SendMessage ("startCreditsPageAnim", 2);
					}

				}
				
		}
		
		if(Input.GetMouseButton(0)) cursor.transform.position = thisUICamera.ScreenToWorldPoint(Input.mousePosition);
		
		if (Input.GetMouseButtonUp(0)){
			Ray dragRay = thisUICamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit dragHit;
			if(Physics.Raycast(dragRay, out dragHit, 100)){
				// A drop needs both an "(unlocked)" slot and a dragged icon, which is shown by the
				// non-null cursor atlas.
				if(dragHit.transform.name.Contains("(unlocked)") && cursor.atlas != null){
					itemSlot theSlot = dragHit.transform.GetComponent<itemSlot>();
					StartCoroutine(setSlotIcon(theSlot, cursor, dragHit));
				}
				
				// Misses, locked slots and releases with nothing dragged animate the cursor back, and
				// clearCursor restores the hidden store icon and the clicks.
				if(!dragHit.transform.name.Contains("(unlocked)") || cursor.atlas == null){
					iTween.MoveTo(cursor.gameObject, iTween.Hash("position", cachedPos, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "clearCursor","easetype",iTween.EaseType.easeOutExpo));
					iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
				}
			}
			else{
				// A release that hits nothing also returns the cursor home.
				iTween.MoveTo(cursor.gameObject, iTween.Hash("position", cachedPos, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "clearCursor","easetype",iTween.EaseType.easeOutExpo));
				iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
			}
		}
	}
	
	/// <summary>
	/// Caches the home position and scale for the return tween, enlarges the cursor by 1.5 and
	/// hides the store sprite at zero scale.
	/// </summary>
	void spriteExchange(RaycastHit hit){
		cachedSprite = hit.transform.GetComponent<UISprite>();
		
		cachedPos = hit.transform.position;
		cachedScale = hit.transform.localScale;
		
		cursor.atlas = atlas;
		cursor.spriteName = cachedSprite.spriteName;
		cursor.transform.localScale = hit.transform.localScale * 1.5f;
		cachedSprite.transform.localScale = Vector3.zero;
	}
	
	/// <summary>
	/// Called by name as the iTween oncomplete target, so renaming it breaks the return path.
	/// </summary>
	void clearCursor(){
		cursor.atlas = null;
		cursor.spriteName = null;
		if(cachedSprite != null)
			cachedSprite.transform.localScale = cachedScale;
		cachedSprite = null;
		allowClick = true;
	}
	
	/// <summary>
	/// Moves the cursor onto the slot, waits the same 0.3 s as the tween, gives the slot the cursor
	/// sprite and springs the store icon back.
	/// </summary>
	IEnumerator setSlotIcon(itemSlot slot, UISprite sprite, RaycastHit hit){
		iTween.MoveTo(cursor.gameObject, iTween.Hash("position", hit.transform.position, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
		
		yield return new WaitForSeconds(.3f);
		
		slot.updateIcon(sprite);
		
		iTween.ScaleTo(cachedSprite.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutBack));
		
		cachedSprite = null;
		allowClick = true;
	}
	
	/// <summary>
	/// Fades the screen and tweens the menu audio to silence over 2 s, then loads the scene at
	/// build index 2.
	/// </summary>
	IEnumerator loadSelectedLevel(){
		CameraFade.FadeOutMain();
		iTween.AudioTo(mainMenuController.mainController, iTween.Hash("volume", 0f, "time", 2f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(2f);
		Application.LoadLevel(2);
	}
	
	/// <summary>
	/// Updates both the drag-panel and store-page labels. A zero count marks the store sprite
	/// "(depleted)" so it cannot be picked up.
	/// </summary>
	public static void populateConsumables (int[] cons){
		label_foodCount.text = "x " + cons[0];
		label_hatCount.text = "x " + cons[1];
		label_balloonCount.text = "x " + cons[2];
		storeLabel_foodCount.text = "x " + cons[0];
		storeLabel_hatCount.text = "x " + cons[1];
		storeLabel_balloonCount.text = "x " + cons[2];
		sprite_foodStore.name = (cons[0] > 0) ? "foodStore(stocked)" : "foodStore(depleted)";
		sprite_hatStore.name = (cons[1] > 0) ? "hatStore(stocked)" : "hatStore(depleted)";
		sprite_balloonStore.name = (cons[2] > 0) ? "balloonStore(stocked)" : "balloonStore(depleted)";
	}
	
	/// <summary>
	/// cons is in food, hat, balloon order, matching the PlayerPrefs keys.
	/// </summary>
	void setConsumablesPrefs(int[] cons){
		PlayerPrefs.SetInt("foodStoreCount", cons[0]);
		PlayerPrefs.SetInt("hatStoreCount", cons[1]);
		PlayerPrefs.SetInt("balloonStoreCount", cons[2]);
	}

}
