/*
 * Lets the player drag food, hat and balloon icons from store sprites onto four item slots in the
 * in-game panel under "Chin Meter". Object names carry the state: store sprites named "(stocked)"
 * can be picked up, and slots named "(unlocked)" accept drops. A press copies the store image onto
 * a shared cursor and hides the original at zero scale. The cursor follows the mouse while the
 * button is held, and on release it flies into an unlocked slot or back home. allowClick blocks
 * new presses until setSlotIcon or clearCursor finishes, and the static methods need OnEnable to
 * have filled the static fields first.
 */
using UnityEngine;
using System.Collections;

public class ConsumableDragInGame : MonoBehaviour {
	public static itemSlot[] itemSlots = new itemSlot[4];
	
	public static UIAtlas atlas;
	public static Camera thisUICamera;
	
	static UISprite sprite_foodStore, sprite_hatStore, sprite_balloonStore;
	static UILabel label_foodCount, label_hatCount, label_balloonCount;
	
	UISprite cursor;
	Vector3 cachedPos, cachedScale;
	UISprite cachedSprite;
	
	/// <summary>
	/// Cleared by a press that hits any collider. Only clearCursor or setSlotIcon sets it again.
	/// </summary>
	public bool allowClick = true;

	void OnEnable(){
		thisUICamera = gameObject.camera;
		cursor = GameObject.Find ("Chin Meter").transform.Find ("Camera/Cursor").GetComponent<UISprite>();
		GameObject atlasPrefab = (GameObject)Resources.Load("Atlases/Prefabs/menuAtlas5");
		atlas = atlasPrefab.GetComponent<UIAtlas>();	
		GameObject root = GameObject.Find ("Chin Meter").transform.Find ("Camera/Drag Cons Anchor/uipanel_dragCons").gameObject;
		sprite_foodStore = root.transform.Find("foodStore").GetComponent<UISprite>();
		sprite_hatStore = root.transform.Find("hatStore").GetComponent<UISprite>();
		sprite_balloonStore = root.transform.Find("balloonStore").GetComponent<UISprite>();
		label_foodCount = root.transform.Find("foodCount").GetComponent<UILabel>();
		label_hatCount = root.transform.Find("hatCount").GetComponent<UILabel>();
		label_balloonCount = root.transform.Find("balloonCount").GetComponent<UILabel>();
		
		for(int i = 0; i < 4; i++){
			itemSlots[i] = GameObject.Find ("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/slotHolder" + (i+1)).GetComponent<itemSlot>();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) && allowClick){
			Ray dragRay = thisUICamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit dragHit;
				// Any hit clears allowClick, including reset, play or unrelated objects. The
				// release then takes the tween-back path, whose clearCursor re-enables clicks.
				if(Physics.Raycast(dragRay, out dragHit, 100) && allowClick){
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
						// Writes the current StoreSaveManager counts to PlayerPrefs in food, hat,
						// balloon order.
						setConsumablesPrefs(new int[] {StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
					}

				}
				
		}
		
		if(Input.GetMouseButton(0)) cursor.transform.position = thisUICamera.ScreenToWorldPoint(Input.mousePosition);
		
		if (Input.GetMouseButtonUp(0)){
			Ray dragRay = thisUICamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit dragHit;
			if(Physics.Raycast(dragRay, out dragHit, 100)){
				// A non-null cursor atlas means an icon is being dragged. spriteExchange sets it
				// and clearCursor clears it.
				if(dragHit.transform.name.Contains("(unlocked)") && cursor.atlas != null){
					itemSlot theSlot = dragHit.transform.GetComponent<itemSlot>();
					StartCoroutine(setSlotIcon(theSlot, cursor, dragHit));
				}
				
				// Any hit other than an unlocked slot, a release with nothing dragged, or no hit at all,
				// tweens the cursor back; clearCursor then restores the store icon and the clicks.
				if(!dragHit.transform.name.Contains("(unlocked)") || cursor.atlas == null){
					iTween.MoveTo(cursor.gameObject, iTween.Hash("position", cachedPos, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "clearCursor","easetype",iTween.EaseType.easeOutExpo));
					iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
				}
			}
			else{
				iTween.MoveTo(cursor.gameObject, iTween.Hash("position", cachedPos, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "clearCursor","easetype",iTween.EaseType.easeOutExpo));
				iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
			}
		}
	}
	
	/// <summary>
	/// Stores the home position and scale for the return tween. It shows the cursor at 1.5 times
	/// the store sprite's scale and hides the store sprite by scaling it to zero.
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
	/// Runs as the iTween oncomplete target; the method name is a string, so renaming it breaks the
	/// callback.
	/// </summary>
	void clearCursor(){
		cursor.atlas = null;
		cursor.spriteName = null;
		// cachedSprite is null when the press hit something other than a stocked store, so there
		// is nothing to restore.
		if(cachedSprite != null)
			cachedSprite.transform.localScale = cachedScale;
		cachedSprite = null;
		allowClick = true;
	}
	
	IEnumerator setSlotIcon(itemSlot slot, UISprite sprite, RaycastHit hit){
		iTween.MoveTo(cursor.gameObject, iTween.Hash("position", hit.transform.position, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(cursor.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutExpo));
		
		// WaitForSeconds uses scaled time here and matches the 0.3 s tween, so the icon changes
		// after the cursor arrives.
		yield return new WaitForSeconds(.3f);
		
		slot.updateIcon(sprite);
		
		// Springs the hidden store sprite back to its cached scale, with easeOutBack overshooting
		// slightly.
		iTween.ScaleTo(cachedSprite.gameObject, iTween.Hash("scale", cachedScale, "time", .3f, "easetype", iTween.EaseType.easeOutBack));
		
		cachedSprite = null;
		allowClick = true;
	}
	
	/// <summary>
	/// cons holds the food, hat and balloon counts. A count of 0 renames a sprite to "(depleted)",
	/// which the press test in Update does not accept. For example, {2, 0, 1} leaves only the hat
	/// unpickable.
	/// </summary>
	public static void populateConsumables (int[] cons){
		label_foodCount.text = "x " + cons[0];
		label_hatCount.text = "x " + cons[1];
		label_balloonCount.text = "x " + cons[2];
		sprite_foodStore.name = (cons[0] > 0) ? "foodStore(stocked)" : "foodStore(depleted)";
		sprite_hatStore.name = (cons[1] > 0) ? "hatStore(stocked)" : "hatStore(depleted)";
		sprite_balloonStore.name = (cons[2] > 0) ? "balloonStore(stocked)" : "balloonStore(depleted)";
	}
	
	void setConsumablesPrefs(int[] cons){
		PlayerPrefs.SetInt("foodStoreCount", cons[0]);
		PlayerPrefs.SetInt("hatStoreCount", cons[1]);
		PlayerPrefs.SetInt("balloonStoreCount", cons[2]);
	}
	
	/// <summary>
	/// itemsInSlot needs at least four entries. Only entries flagged isPurchase get an icon, which
	/// is chosen by item name.
	/// </summary>
	public static void fillSlotsIfPurchase(controller.slotItem[] itemsInSlot){
		for(int i = 0; i < 4; i++){
			if(itemsInSlot[i].isPurchase){
				itemSlots[i].updateIconInGame(findSpriteFromSlot(itemsInSlot[i].item.name));
			}
		}
	}
	
	/// <summary>
	/// Tests are case-sensitive and run in the order "roll", "Hat", "balloon", and the first match
	/// wins. A name matching none returns null to updateIconInGame.
	/// </summary>
	static UISprite findSpriteFromSlot(string name){
		
		if(name.Contains("roll"))
			return sprite_foodStore;
		
		if(name.Contains("Hat"))
			return sprite_hatStore;
		
		if(name.Contains("balloon"))
			return sprite_balloonStore;
		
		return null;
	}
}
