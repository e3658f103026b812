/*
 * Checks the menu side of the game from a fresh boot at scene 0 or 1: splash, global objects,
 * saved progress, the bag panel, panel moves, level select, store purchases, and the hand-off
 * through the loading screen (scene 2) into a level (scene 3). Store answers come from
 * IABAndroidManager; the tests here get a cancelled purchase unless answerNextPurchasePaid was
 * called first, which BuyPaid always does. Assertions read labels and textures by scene path,
 * StoreSaveManager statics and PlayerPrefs, so each test covers both what is drawn and what is
 * saved.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 9: splash, start-up, saved progress, the bag, menu navigation, level select, the store,
/// play and the loading screen, through the player's scenes and commands.</summary>
public class MenuTests
{
	/// <summary>
	/// Chooses level one and presses play, then gives the bag panel a second to slide in.
	/// </summary>
	static void ToBag() { Play.Run("click level-one\nclick playButton\nwait 1"); }

	/// <summary>
	/// Sets the next store answer to paid, clicks the buy button and allows half a second for the
	/// answer.
	/// </summary>
	static void BuyPaid(string button)
	{
		IABAndroidManager.answerNextPurchasePaid();
		Play.Run("click " + button + "\nwait 0.5");
	}

	[Fact]
	public void SplashSwapsTheLogosWhileFadedThenLoadsTheMenu()
	{
		// At 2.5 seconds the fade target is 1 and the first logo still shows; by 3.5 the logo is
		// scaled to zero and the second splash is at full scale, still in scene 0; by 6.5 scene 1
		// is loaded.
		Play.Boot(0);
		Play.Run("wait 2.5");
		Assert.True(Play.Get<CameraFade>("Main Camera").target == 1);
		Assert.NotEqual(Vector3.zero, Play.Find("logo").transform.localScale);
		Play.Run("wait 1");
		Assert.Equal(Vector3.zero, Play.Find("logo").transform.localScale);
		Assert.Equal(Vector3.one, Play.Find("miroriaSplash").transform.localScale);
		Assert.Equal(0, Application.loadedLevel);
		Play.Run("wait 3");
		Assert.Equal(1, Application.loadedLevel);
		Play.Clean();
	}

	[Fact]
	public void StartUpCreatesTheGlobalObjectsOnceAt40Fps()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		// Frame rate is 40, and each global object exists exactly once.
		Assert.Equal(40, Application.targetFrameRate);
		foreach (string name in new[] { "StoreSaveManager(Clone)", "IABAndroidEventListener(Clone)", "IABAndroidManager(Clone)", "menuController(Clone)" })
			Assert.Single(Engine.SceneObjects(), go => go.name == name);
		Play.Clean();
	}

	[Fact]
	public void SavedProgressIsReadAndTheFirstSlotsAndLevelStayOpen()
	{
		// Bag slot codes come out 1,1,1,0: the first two are open with no pref and BagSlot2 opens
		// the third. Level codes open level one by default and level three by its pref. The star
		// arrays are zero-based, so level two's five-star lands at index 1 and level one's
		// four-star at 0.
		Play.Boot(1, ("BagSlot2", 1), ("Unlock Level3", 1), ("5 Star Rating - 2", 1), ("4 Star Rating - 1", 1));
		Play.Run("wait 0.5");
		Assert.Equal(new[] { 1, 1, 1, 0 }, StoreSaveManager.lockCode_bagSlots);
		Assert.Equal(new[] { 1, 0, 1, 0, 0, 0, 0, 0 }, StoreSaveManager.lockCode_levels);
		Assert.Equal(1, StoreSaveManager.fiveStar_levels[1]);
		Assert.Equal(1, StoreSaveManager.fourStar_levels[0]);
		Assert.Equal("LevelUnlocked", Play.Texture("BuyL3"));
		Assert.Equal("Locked", Play.Texture("BuySlots"));
		Assert.False(Play.Find("levelLock3").guiTexture.enabled);
		Assert.True(Play.Find("levelLock2").guiTexture.enabled);
		Assert.NotNull(GameObject.Find("slotHolder3(unlocked)"));
		Assert.NotNull(GameObject.Find("slotHolder4(locked)"));
		Play.Clean();
	}

	[Fact]
	public void BagMovesOneItemIntoAnUnlockedSlotAndResetReturnsIt()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		ToBag();
		Play.Run("click consStoreButton\nwait 1");
		// A paid food pack on an empty stock shows x 9.
		BuyPaid("Cons_FoodPack");
		Assert.Equal("x 9", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/foodCount"));
		Play.Run("click consBackButton\nwait 1");
		ToBag();
		// Dragging one into slot 1 lowers the bag and store labels together to x 8, shows the roll
		// icon and records Food in slotValues[0].
		Play.Run("drag \"foodStore(stocked)\" \"slotHolder1(unlocked)\"\nwait 1");
		Assert.Equal("x 8", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/foodCount"));
		Assert.Equal("x 8", Play.Text("storeController/storeScrollController/itemsController/uipanel_storeLabels/foodCount"));
		Assert.Equal("roll", Play.Get<UISprite>("slotHolder1(unlocked)/icon").spriteName);
		Assert.Equal(StoreSaveManager.powerUpValues.Food, StoreSaveManager.slotValues[0]);

		// A drop on a locked slot changes nothing: the count stays at 8, slotValues[2] stays None,
		// and the item is back at scale (100, 100, 1).
		Play.Run("drag \"foodStore(stocked)\" \"slotHolder3(locked)\"\nwait 1");
		Assert.Equal("x 8", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/foodCount"));
		Assert.Equal(StoreSaveManager.powerUpValues.None, StoreSaveManager.slotValues[2]);
		Assert.Equal(new Vector3(100, 100, 1), Play.Find("foodStore(stocked)").transform.localScale);

		// Clicking the filled slot and then reset returns the food, x 9, and clears slotValues[0].
		Play.Run("click \"slotHolder1(unlocked)\"\nwait 1\nclick reset\nwait 1");
		Assert.Equal("x 9", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/foodCount"));
		Assert.Equal(StoreSaveManager.powerUpValues.None, StoreSaveManager.slotValues[0]);
		Play.Clean();
	}

	[Fact]
	public void DepletedItemCannotBePicked()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		ToBag();
		// With no food stocked the item carries the depleted suffix; dragging it leaves the slot
		// icon unset, the slot None and the count 0.
		Play.Run("drag \"foodStore(depleted)\" \"slotHolder1(unlocked)\"\nwait 1");
		Assert.Null(Play.Get<UISprite>("slotHolder1(unlocked)/icon").spriteName);
		Assert.Equal(StoreSaveManager.powerUpValues.None, StoreSaveManager.slotValues[0]);
		Assert.Equal(0, StoreSaveManager.foodStoreCount);
		Play.Clean();
	}

	[Fact]
	public void MenuButtonsMoveTheirPanels()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		ToBag();
		// With the bag open the level panel is at x -2; the store brings the store panel to 0 and
		// the bag to 800; back returns the level panel to 0 and the store to 2, with levelSelect
		// on.
		Assert.Equal(-2, Play.Find("levelController").transform.position.x);
		Play.Run("click consStoreButton\nwait 1");
		Assert.Equal(0, Play.Find("storeController").transform.position.x);
		Assert.Equal(800, Play.Find("uipanel_dragCons").transform.localPosition.x);
		Play.Run("click consBackButton\nwait 1");
		Assert.Equal(0, Play.Find("levelController").transform.position.x);
		Assert.Equal(2, Play.Find("storeController").transform.position.x);
		Assert.True(mainMenuController.levelSelect);
		Play.Run("click creditsBack\nwait 1");
		Assert.Equal(800, Play.Find("uipanel_credits").transform.localPosition.x);
		Play.Clean();
	}

	[Fact]
	public void LevelSelectChoosesAnOpenLevelAndAsksTheStoreForALockedOne()
	{
		Play.Boot(1, ("Unlock Level3", 1));
		// With level three open, tiananmen selects scene 5 and play opens the bag.
		Play.Run("wait 0.5\nclick tiananmen\nclick playButton\nwait 1");
		Assert.Equal(5, StoreSaveManager.levelToLoad);
		Assert.Equal(0, Play.Find("uipanel_dragCons").transform.localPosition.x);

		// greatwall is still locked, so play shows buy and starts the NCons_LevelUnlock002
		// purchase; its cancel leaves lockCode_levels[1] at 0, waitToPress off, levelSelect on and
		// levelToLoad at 5.
		Play.Run("click consBackButton\nwait 1\nclick greatwall");
		Assert.Equal("buy", Play.Texture("playButton"));
		Play.Run("click playButton");
		Assert.Contains("IABAndroid.purchaseProduct: NCons_LevelUnlock002", Play.log);
		Play.Run("wait 0.2");
		Assert.Contains("purchaseCancelledEvent: NCons_LevelUnlock002", Play.log);
		Assert.False(mainMenuController.waitToPress);
		Assert.True(mainMenuController.levelSelect);
		Assert.Equal(0, StoreSaveManager.lockCode_levels[1]);
		Assert.Equal(5, StoreSaveManager.levelToLoad);
		Play.Clean();
	}

	[Fact]
	public void UnpaidStoreAnswersChangeNothing()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		ToBag();
		// Three cancelled purchases in a row; adding the three prefs checks that none of them was
		// set.
		Play.Run("click consStoreButton\nwait 1\nclick BuyL2\nclick Cons_UltimatePack\nwait 0.5\nclick BuySlots\nwait 0.5");
		Assert.Contains("purchaseCancelledEvent: NCons_LevelUnlock002", Play.log);
		Assert.Contains("purchaseCancelledEvent: Cons_UltimatePack", Play.log);
		Assert.Contains("purchaseCancelledEvent: NCons_ItemSlots", Play.log);
		Assert.False(mainMenuController.waitToPress);
		Assert.Equal(0, PlayerPrefs.GetInt("Unlock Level2") + PlayerPrefs.GetInt("BagSlot2") + PlayerPrefs.GetInt("foodStoreCount"));
		Assert.Equal("BuyL2", Play.Texture("BuyL2"));
		Play.Clean();
	}

	[Fact]
	public void PaidStoreAnswersUnlockAndCreditAndAreSaved()
	{
		Play.Boot(1);
		Play.Run("wait 0.5");
		ToBag();
		Play.Run("click consStoreButton\nwait 1");
		// Paid level, slots and ultimate pack: level two opens and its lock texture hides,
		// BagSlot2 times BagSlot3 is 1 only when both are set, and the pack gives nine hats and
		// nine balloons.
		BuyPaid("BuyL2");
		BuyPaid("BuySlots");
		BuyPaid("Cons_UltimatePack");
		Assert.Equal(1, PlayerPrefs.GetInt("Unlock Level2"));
		Assert.Equal(1, StoreSaveManager.lockCode_levels[1]);
		Assert.Equal("LevelUnlocked", Play.Texture("BuyL2"));
		Assert.False(Play.Find("levelLock2").guiTexture.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("BagSlot2") * PlayerPrefs.GetInt("BagSlot3"));
		Assert.Equal(9, PlayerPrefs.GetInt("hatStoreCount"));
		Assert.Equal("x 9", Play.Text("storeController/storeScrollController/itemsController/uipanel_storeLabels/balloonCount"));
		Play.Clean();
	}

	[Fact]
	public void SlotBoughtAgainKeepsOneSuffixAndRecordsWhatIsDropped()
	{
		Play.Boot(1, ("hatStoreCount", 2));
		Play.Run("wait 0.5");
		ToBag();
		Play.Run("click consStoreButton\nwait 1");
		BuyPaid("BuySlots");
		// After a paid slot purchase the third holder is found under a single unlocked suffix, and
		// a hat dragged into it records HardHat at slotValues[2].
		Assert.NotNull(GameObject.Find("slotHolder3(unlocked)"));
		Play.Run("click consBackButton\nwait 1");
		ToBag();
		Play.Run("drag \"hatStore(stocked)\" \"slotHolder3(unlocked)\"\nwait 1");
		Assert.Equal(StoreSaveManager.powerUpValues.HardHat, StoreSaveManager.slotValues[2]);
		Play.Clean();
	}

	[Fact]
	public void PlaySavesTheCountsFadesAndLoadsTheLoadingScreen()
	{
		Play.Boot(1, ("balloonStoreCount", 2));
		Play.Run("wait 0.5");
		ToBag();
		// Two balloons, one dragged; pressing play saves the count of 1 straight away.
		Play.Run("drag \"balloonStore(stocked)\" \"slotHolder2(unlocked)\"\nwait 1\nclick consPlayButton");
		Assert.Equal(1, PlayerPrefs.GetInt("balloonStoreCount"));
		// At 1.9 seconds the menu is still loaded, with its music below 0.1 and the fade fully
		// opaque; 0.1 seconds later scene 2 is loaded.
		Play.Run("wait 1.9");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Play.Find("menuController(Clone)").audio.volume < 0.1f);
		Assert.Equal(1, Play.Get<CameraFade>("Main Camera").alpha);
		Play.Run("wait 0.1");
		Assert.Equal(2, Application.loadedLevel);
		Play.Clean();
	}

	[Fact]
	public void LoadingScreenShowsATipThenLoadsTheChosenLevel()
	{
		Play.Boot(1);
		// Two seconds after play the loading screen shows a non-empty tip; 0.1 seconds later it
		// loads scene 3, the level chosen.
		Play.Run("wait 0.5\nclick level-one\nclick playButton\nwait 1\nclick consPlayButton\nwait 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotEqual("", Play.Text("tips"));
		Play.Run("wait 0.1");
		Assert.Equal(3, Application.loadedLevel);
		Play.Clean();
	}

	[Fact]
	public void SecondVisitToTheMenuShowsSavedCountsAndLocksWithoutNewGlobals()
	{
		Play.Boot(1, ("foodStoreCount", 3), ("BagSlot2", 1));
		Play.Run("wait 0.5");
		ToBag();
		// A round trip: play, fall, then Main Menu back to scene 1.
		Play.Run("click consPlayButton\nwait 6\nenter \"Sosumi Parent\" FallTriggerZone\nwait 4\nclick \"Main Menu\"\nwait 3");
		Assert.Equal(1, Application.loadedLevel);
		// Counts and slot locks are redrawn from saved data, and level one shows unlocked.
		Assert.Equal("x 3", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/foodCount"));
		Assert.NotNull(GameObject.Find("slotHolder3(unlocked)"));
		Assert.Equal("LevelUnlocked", Play.Texture("BuyL1"));
		// These globals are still single after the return, so the menu does not create them a
		// second time.
		foreach (string name in new[] { "StoreSaveManager(Clone)", "IABAndroidEventListener(Clone)", "menuController(Clone)" })
			Assert.Single(Engine.SceneObjects(), go => go.name == name);
		ToBag();
		Play.Run("click consStoreButton\nwait 1");
		BuyPaid("Cons_FoodPack");
		// A paid pack on the second visit plays the chaching clip on the main camera.
		Assert.True(Camera.main.audio.isPlaying && Camera.main.audio.clip.name == "chaching");
		Play.Clean();
	}
}
