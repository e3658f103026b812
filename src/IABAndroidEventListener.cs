/*
 * Keeps a single object alive across scene loads that listens to the in-app billing manager's
 * static events and applies each purchase to saved data and to the on-screen store. Start runs the
 * scene-load handler once for the first scene. Each later load finds that scene's store buttons or
 * pause label, then the setStoreTextures coroutine paints lock states from StoreSaveManager. The
 * purchase handlers branch on the loaded scene index. Level unlocks, bag slots and consumable
 * counts are written to PlayerPrefs, read back into StoreSaveManager's static fields, and then
 * shown in the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IABAndroidEventListener : MonoBehaviour
{
	/// <summary>
	/// Bag-slot buy button, looked up only while scene 1 is loaded; setStoreTextures and
	/// finalizeSlotPurchase swap its texture between locked and unlocked.
	/// </summary>
	GUITexture guiTex_mainMenuBags;
	/// <summary>
	/// Buttons BuyL1 to BuyL4; index i holds level i + 1, so level lvl sits at lvl - 1.
	/// </summary>
	GUITexture[] guiTex_levelSelectArray = new GUITexture[4];
	/// <summary>
	/// Buttons BuyL5 to BuyL8; index i holds level i + 5, so level lvl sits at lvl - 5.
	/// </summary>
	GUITexture[] guiTex_levelEuropeSelectArray = new GUITexture[4];
	
	public GameObject newBag;
	/// <summary>
	/// Passed to controller.unLockingSlot when bag slots are bought during gameplay.
	/// </summary>
	public Texture2D unLockTexture;
	
	static Dictionary<string,int>  transferLookup;
	static Dictionary<string,int>  transferLookup2;
	static Dictionary<string,int>  transferLookup3;
	static Dictionary<string,int>  transferLookup4;
	/// <summary>
	/// Assigned only when the scene index is above 2; the gameplay slot purchase and
	/// setStoreTextures(0) write to it.
	/// </summary>
	UILabel levelBagsText;
	public AudioClip chaChing;
		
	void Start()
	{
		// Unity does not raise OnLevelWasLoaded for the scene this object starts in, so Start
		// calls it by hand to pick up that scene's references.
		OnLevelWasLoaded(Application.loadedLevel);
		// The object survives scene loads, so its event subscriptions stay in place and
		// OnLevelWasLoaded re-finds the UI references after each load.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Finds the new scene's store buttons or pause-page label; this object lives through scene loads.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		// Each pass fills one pair of level buttons, for example i = 0 gives BuyL1 and BuyL5. The
		// bag button lookup repeats on every pass with the same result.
		for (int i = 0; i < 4; i++)
		{
			if (Application.loadedLevel == 1)
			{
				guiTex_mainMenuBags = GameObject.Find("storeController/storeScrollController/itemsController/BuySlots").guiTexture;
				guiTex_levelSelectArray[i] = GameObject.Find("storeController").transform.Find("storeScrollController/levelsController/BuyL" + (i + 1)).guiTexture;
				guiTex_levelEuropeSelectArray[i] = GameObject.Find("storeController").transform.Find("storeScrollController/levelsEuropeController/BuyL" + (i + 5)).guiTexture;
			}
		}
			
		// Scenes above 2 only refresh the pause-page label (type 0), and scene 1 repaints the
		// store buttons (type 1). Scenes 0 and 2 get neither.
		if (Application.loadedLevel > 2)
		{
			levelBagsText = GameObject.Find("Chin Meter/Camera/Pause Anchor/Panel/Slot3Text").GetComponent<UILabel>();
			StartCoroutine(setStoreTextures(0));
		}
		else if (Application.loadedLevel == 1)
		{
			StartCoroutine(setStoreTextures(1));
		}
	}
	
	void OnEnable()
	{
		// Listen to all impoant events
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		// The manager's events are static. Without the matching removals in OnDisable, a
		// re-enabled object would subscribe again and each event would run the handlers twice.
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Make sure scene does not hold any subscribers else you will get multiple events after a new scene is loaded
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
	}
	
	
	private void billingSupportedEvent( bool isSupported )
	{
		Debug.Log( "billingSupportedEvent: " + isSupported );
	}
	
	
	private void purchaseSignatureVerifiedEvent( string signedData, string signature )
	{
		Debug.Log( "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature );
	}
	
	
	/// <summary>
	/// The scene index picks the branch. Above 1, only the bag-slot product is acted on, but the
	/// sound plays for any product id. At 1 or below, the menu state is reset and each product id
	/// maps to its own unlock or counter change.
	/// </summary>
	private void purchaseSucceededEvent( string productId )
	{
		Debug.Log( "purchaseSucceededEvent: " + productId );
		if (Application.loadedLevel > 1)
		{
			switch (productId)
			{
			case "NCons_ItemSlots" :
				levelBagsText.text = "slots unlocked";
				// Releases the character and unlocks slots 2 and 3 in the running level with
				// unLockTexture.
				character.stationary = false;
				controller.unLockingSlot(2, unLockTexture);
				controller.unLockingSlot(3, unLockTexture);
				break;
			}
			controller.playMenuSound(StoreSaveManager.audClip_chaChing, 1.0f, false, 1);
		}
		else
		{
			// The cancel and failure handlers make this same reset, so the menu is left in the
			// same state whatever the purchase outcome.
			mainMenuController.waitToPress = false;
			if (mainMenuController.levelController.transform.position.x == 0)
			{
				mainMenuController.levelSelect = true;
			}
			switch (productId)
			{
			case "NCons_ItemSlots" :
				finalizeSlotPurchase();
				break;
				
			// The level number is taken from the product id: NCons_LevelUnlock002 to 008 pass 2 to
			// 8.
			case "NCons_LevelUnlock002" :
				finalizeLevelPurchase(2);
				break;
				
			case "NCons_LevelUnlock003" :
				finalizeLevelPurchase(3);
				break;
				
			case "NCons_LevelUnlock004" :
				finalizeLevelPurchase(4);
				break;
				
			case "NCons_LevelUnlock005" :
				finalizeLevelPurchase(5);
				break;
				
			case "NCons_LevelUnlock006" :
				finalizeLevelPurchase(6);
				break;
				
			case "NCons_LevelUnlock007" :
				finalizeLevelPurchase(7);
				break;
				
			case "NCons_LevelUnlock008" :
				finalizeLevelPurchase(8);
				break;
				
			case "Cons_FoodPack" :
				// The new count is written to PlayerPrefs first and then read back, so the static
				// field and the stored value agree. For example, 3 food becomes 12. The refresh
				// array is ordered food, hat, balloon.
				PlayerPrefs.SetInt("foodStoreCount", StoreSaveManager.foodStoreCount + 9);
				StoreSaveManager.foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_HardHatPack" :
				PlayerPrefs.SetInt("hatStoreCount", StoreSaveManager.hatStoreCount + 9);
				StoreSaveManager.hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_BalloonPack" :
				PlayerPrefs.SetInt("balloonStoreCount", StoreSaveManager.balloonStoreCount + 9);
				StoreSaveManager.balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_UltimatePack" :
				// The ultimate pack adds 9 to each of the three counters, each one stored and then
				// read back in turn.
				PlayerPrefs.SetInt("foodStoreCount", StoreSaveManager.foodStoreCount + 9);
				StoreSaveManager.foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
				PlayerPrefs.SetInt("hatStoreCount", StoreSaveManager.hatStoreCount + 9);
				StoreSaveManager.hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
				PlayerPrefs.SetInt("balloonStoreCount", StoreSaveManager.balloonStoreCount + 9);
				StoreSaveManager.balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
			}
			// Plays even when the product id matches no case.
			StoreSaveManager.playSoundFromCam(StoreSaveManager.audClip_chaChing, 1.0f, false);
		}
	}
	
	private void purchaseCancelledEvent( string productId )
	{
		Debug.Log( "purchaseCancelledEvent: " + productId );
		// Only scene 1 gets the menu reset. Every other index, 0 included, releases the character,
		// unlike the success handler, which treats 0 as a menu scene.
		if (Application.loadedLevel == 1)
		{
			mainMenuController.waitToPress = false;
			if (mainMenuController.levelController.transform.position.x == 0)
			{
				mainMenuController.levelSelect = true;
			}
		}
		else
		{
			character.stationary = false;
		}
	}
	
	
	/// <summary>
	/// Only logs; no unlock or counter is taken back.
	/// </summary>
	private void purchaseRefundedEvent( string productId )
	{
		Debug.Log( "purchaseRefundedEvent: " + productId );
	}
	
	
	private void purchaseFailedEvent( string productId )
	{
		Debug.Log( "purchaseFailedEvent: " + productId );
		// Same recovery as a cancelled purchase.
		if (Application.loadedLevel == 1)
		{
			mainMenuController.waitToPress = false;
			if (mainMenuController.levelController.transform.position.x == 0)
			{
				mainMenuController.levelSelect = true;
			}
		}
		else
		{
			character.stationary = false;
		}
	}
	
	
	private void transactionsRestoredEvent()
	{
		Debug.Log ("transactionsRestoredEvent");
	}
	
	
	private void transactionRestoreFailedEvent( string error )
	{
		Debug.Log ("transactionRestoreFailedEvent: " + error);
	}

	
	/// <summary>
	/// Repeats the scene branching and product handling of purchaseSucceededEvent, so the two
	/// switches must be changed together. The receipt is not read, and quantity only appears in the
	/// log, so each call adds 9 to a pack whatever quantity says.
	/// </summary>
	void purchaseSuccessful(string productIdentifier, string receipt, int quantity)
	{
		Debug.Log ("purchased product: " + productIdentifier + ", quantity: " + quantity);
		if (Application.loadedLevel > 1)
		{
			switch (productIdentifier)
			{
			case "NCons_ItemSlots" :
				levelBagsText.text = "slots unlocked";
				character.stationary = false;
				controller.unLockingSlot(2, unLockTexture);
				controller.unLockingSlot(3, unLockTexture);
				break;
			}
			controller.playMenuSound(StoreSaveManager.audClip_chaChing, 1.0f, false, 1);
		}
		else
		{
			mainMenuController.waitToPress = false;
			if (mainMenuController.levelController.transform.position.x == 0)
			{
				mainMenuController.levelSelect = true;
			}
			switch (productIdentifier)
			{
			case "NCons_ItemSlots" :
				finalizeSlotPurchase();
				break;
				
			case "NCons_LevelUnlock002" :
				finalizeLevelPurchase(2);
				break;
				
			case "NCons_LevelUnlock003" :
				finalizeLevelPurchase(3);
				break;
				
			case "NCons_LevelUnlock004" :
				finalizeLevelPurchase(4);
				break;
				
			case "NCons_LevelUnlock005" :
				finalizeLevelPurchase(5);
				break;
				
			case "NCons_LevelUnlock006" :
				finalizeLevelPurchase(6);
				break;
				
			case "NCons_LevelUnlock007" :
				finalizeLevelPurchase(7);
				break;
				
			case "NCons_LevelUnlock008" :
				finalizeLevelPurchase(8);
				break;
				
			case "Cons_FoodPack" :
				PlayerPrefs.SetInt("foodStoreCount", StoreSaveManager.foodStoreCount + 9);
				StoreSaveManager.foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_HardHatPack" :
				PlayerPrefs.SetInt("hatStoreCount", StoreSaveManager.hatStoreCount + 9);
				StoreSaveManager.hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_BalloonPack" :
				PlayerPrefs.SetInt("balloonStoreCount", StoreSaveManager.balloonStoreCount + 9);
				StoreSaveManager.balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
				
			case "Cons_UltimatePack" :
				PlayerPrefs.SetInt("foodStoreCount", StoreSaveManager.foodStoreCount + 9);
				StoreSaveManager.foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
				PlayerPrefs.SetInt("hatStoreCount", StoreSaveManager.hatStoreCount + 9);
				StoreSaveManager.hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
				PlayerPrefs.SetInt("balloonStoreCount", StoreSaveManager.balloonStoreCount + 9);
				StoreSaveManager.balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");
				consumableDrag.populateConsumables(new int[]{StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount});
				break;
			}
			StoreSaveManager.playSoundFromCam(StoreSaveManager.audClip_chaChing, 1.0f, false);
		}
	}
	
	
	
	/// <summary>
	/// Type 0 waits two seconds and then sets the pause label. Type 1 paints every main-menu store
	/// button at once. Index 3 of lockCode_bagSlots is the flag for the bag-slot purchase, because
	/// finalizeSlotPurchase sets slots 2 and 3 together.
	/// </summary>
	IEnumerator setStoreTextures(int type)
	{
		if (type == 0)
		{ /////update text
			yield return new WaitForSeconds(2);
			if (StoreSaveManager.lockCode_bagSlots[3] == 1)
			{
				levelBagsText.text = "slots unlocked";
			}
			else
			{
				// Shown whenever slot 3's lock code is anything but 1.
				levelBagsText.text = "buy additional\nslots for $.99";
			}
		}
		else if (type == 1)
		{ //// update textures in main menu
			if (StoreSaveManager.lockCode_bagSlots[3] == 1)
			{
				guiTex_mainMenuBags.texture = StoreSaveManager.tex2d_unlockedSlot;
			}
			else
			{
				guiTex_mainMenuBags.texture = StoreSaveManager.tex2d_bagSlotLocked;
			}
			
			// Levels 1 to 4 use lockCode_levels[0..3]. An unlocked level gets the shared unlocked
			// texture, and a locked level gets its own locked texture. When index 0 is locked, no
			// case matches and its texture is left as it is.
			for (int i = 0; i < 4; i++)
			{
				if (StoreSaveManager.lockCode_levels[i] == 1)
				{
					guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
				}
				else
				{
					if (i == 1)
					{
						if (StoreSaveManager.lockCode_levels[i] == 1)
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
						}
						else
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_level2Locked;
						}
					}
					else if (i == 2)
					{
						if (StoreSaveManager.lockCode_levels[i] == 1)
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
						}
						else
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_level3Locked;
						}
					}
					else if (i == 3)
					{
						if (StoreSaveManager.lockCode_levels[i] == 1)
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
						}
						else
						{
							guiTex_levelSelectArray[i].texture = StoreSaveManager.tex2d_level4Locked;
						}
					}
				}
			}
			// Levels 5 to 8 read lockCode_levels[i + 4]. For example, i = 2 reads index 6 (level
			// 7) and, when it is locked, shows tex2d_level7Locked.
			for (int i = 0; i < 4; i++)
			{
				if (i == 0)
				{
					if (StoreSaveManager.lockCode_levels[i + 4] == 1)
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
					}
					else
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_level5Locked;
					}
				}
				else if (i == 1)
				{
					if (StoreSaveManager.lockCode_levels[i + 4] == 1)
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
					}
					else
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_level6Locked;
					}
				}
				else if (i == 2)
				{
					if (StoreSaveManager.lockCode_levels[i + 4] == 1)
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
					}
					else
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_level7Locked;
					}
				}
				else if (i == 3)
				{
					if (StoreSaveManager.lockCode_levels[i + 4] == 1)
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
					}
					else
					{
						guiTex_levelEuropeSelectArray[i].texture = StoreSaveManager.tex2d_level8Locked;
					}
				}
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Slots 2 and 3 are stored as BagSlot2 and BagSlot3 and read back into lockCode_bagSlots,
	/// where setStoreTextures later checks index 3. Item slots 2 and 3 then reload their lock
	/// status from the holders named slotHolder3 and slotHolder4, one number higher than the index.
	/// </summary>
	void finalizeSlotPurchase()
	{
		PlayerPrefs.SetInt("BagSlot2",1);
		StoreSaveManager.lockCode_bagSlots[2] = PlayerPrefs.GetInt("BagSlot2");
		PlayerPrefs.SetInt("BagSlot3",1);
		StoreSaveManager.lockCode_bagSlots[3] = PlayerPrefs.GetInt("BagSlot3");		
		guiTex_mainMenuBags.texture = StoreSaveManager.tex2d_unlockedSlot;
		consumableDrag.itemSlots[2].getSlotLockStatus("slotHolder3");
		consumableDrag.itemSlots[3].getSlotLockStatus("slotHolder4");
	}
	
	/// <summary>
	/// lvl is 1-based and must be 1 to 8 for the arrays it indexes. For lvl 6: the key is "Unlock
	/// Level6", lockCode_levels[5] is set, the button is the Europe array's index 1 (BuyL6), and
	/// guiTex_levelLocks[5] is hidden.
	/// </summary>
	void finalizeLevelPurchase(int lvl)
	{
		PlayerPrefs.SetInt("Unlock Level" + lvl, 1);
		StoreSaveManager.lockCode_levels[(lvl - 1)] = PlayerPrefs.GetInt("Unlock Level" + lvl);
		if (lvl <= 4)
		{
			guiTex_levelSelectArray[lvl - 1].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
		}
		else
		{
			guiTex_levelEuropeSelectArray[lvl - 5].texture = StoreSaveManager.tex2d_levelUnlockedSlot;
		}
		StoreSaveManager.guiTex_levelLocks[lvl - 1].enabled = false;
		// The play button gets the normal play texture after any level unlock, whichever level is
		// selected.
		mainMenuController.guiTex_levelPlay.texture = StoreSaveManager.tex2d_playButton;
	}
}
