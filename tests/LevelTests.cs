/*
 * Drives whole level runs from a fresh app: each test boots a scene with chosen saved prefs, feeds
 * player commands such as click, drag, swipe, wait and enter, then reads scene objects, static
 * fields of controller and character, PlayerPrefs and the captured log. A test either starts a
 * level scene directly with Levels.Start, which is already past ready and go, or goes through the
 * menu bag with Levels.FromMenu so that slot contents come from drags. Many tests write
 * controller.height and then wait, so their checks rely on the game reacting to that height on
 * later frames. Every test ends with Play.Clean, which fails if any logged line contains an
 * exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 to 19: a level from start to results, pause, unlocks, five stars, sharing and the in-game
/// slot purchase; then the rules they rest on.</summary>
public class LevelTests
{
	/// <summary>
	/// GameObject.Find returns only active objects, so this tells whether a button such as Try
	/// Again or Next Level is being shown.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void LevelStartFillsTheBagWearsTheFirstHatAndGivesControlAfterReadyGo()
	{
		// Two hats and one balloon are stocked, so after one hat is dragged the bag's hat count
		// reads x 1.
		Play.Boot(1, ("hatStoreCount", 2), ("balloonStoreCount", 1));
		Play.Run("wait 0.5\nclick level-one\nclick playButton\nwait 1");
		// The drag targets are found by their full names, suffix included, so only holders marked
		// unlocked can take items.
		Play.Run("drag \"hatStore(stocked)\" \"slotHolder1(unlocked)\"\nwait 1\ndrag \"balloonStore(stocked)\" \"slotHolder2(unlocked)\"\nwait 1");
		// The 2.2 seconds cover the fade and the loading screen; the extra 0.1 lands just after
		// scene 3 has loaded, while ready and go are still running.
		Play.Run("click consPlayButton\nwait 2.2\nwait 0.1");
		Assert.Equal(3, Application.loadedLevel);
		controller control = Play.Get<controller>("Platform");
		// Level one starts at a drop rate of 2, and its star thresholds are 1250, 2500, 4250 and
		// 6000.
		Assert.Equal(2f, control.dropRate);
		Assert.Equal(new float[] { 1250, 2500, 4250, 6000 }, controller.scoreLevels);
		// The character is held still while the intro runs.
		Assert.True(character.stationary);
		Assert.Equal("x 1", Play.Text("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/hatCount"));
		// With no BagSlot pref the fourth holder keeps its locked suffix.
		Assert.NotNull(GameObject.Find("slotHolder4(locked)"));
		// The hat taken from the bag is put on at once, not kept in a slot: hardHat is set and the
		// hat instance is active.
		Assert.True(character.hardHat);
		Assert.True(controller.hatInstance.active);
		// The balloon is kept in slot index 1 with type 2, and balloonState records that one is
		// stored.
		Assert.Equal(2, controller.itemsInSlot[1].type);
		Assert.True(controller.balloonState);
		Play.Run("wait 1");
		// One second on, the ready button has been scaled up from zero.
		Assert.NotEqual(Vector3.zero, control.readyButton.transform.localScale);
		Play.Run("wait 3");
		// After three more seconds control is handed over: the character may move and startGame is
		// set.
		Assert.False(character.stationary);
		Assert.True(controller.startGame);
		Play.Clean();
	}

	/// <summary>
	/// Lists active root objects sitting at exactly y 35, where this test expects freshly dropped
	/// objects to be.
	/// </summary>
	static string[] Dropped()
	{
		return Engine.SceneObjects().Where(go => go.active && go.transform.parent == null && go.transform.position.y == 35).Select(go => go.name).ToArray();
	}

	[Fact]
	public void PlayDropsObjectsAndRaisesScoreAndMeterAndHealth()
	{
		Levels.Start(3);
		// Health starts at half so the rise checked at the end can be seen.
		character.health = 0.5f;
		float head = ChinMeter.chinHeadMeter.transform.localPosition.y;
		Play.Run("wait 6");
		// After six seconds the three objects whose names contain _S have each been dropped;
		// sorting makes the check independent of drop order.
		Assert.Equal(new[] { "firecracker_L1_S1(Clone)", "pot_L1_S1(Clone)", "statue_Object_L1_S1(Clone)" }, Dropped().Where(n => n.Contains("_S")).OrderBy(n => n));
		Play.Run("wait 13");
		// A range, not an exact score, because the score keeps growing from frame to frame.
		Assert.InRange(Levels.Score(), 330, 420);
		Assert.True(ChinMeter.chinHeadMeter.transform.localPosition.y > head);
		// The zodiac rat is not out at 19 seconds into the run but is by 20.
		Assert.DoesNotContain("zodiacRat(Clone)", Dropped());
		Play.Run("wait 1");
		Assert.Contains("zodiacRat(Clone)", Dropped());
		Assert.InRange(character.health, 0.65f, 0.72f);
		Play.Clean();
	}

	[Fact]
	public void SwipeTiltsAndMovesThePlatformAndTheCharacterFollows()
	{
		Levels.Start(3);
		// After this swipe the platform is at 42 degrees and x 3, and the character's parent takes
		// the same tilt; the opposite swipe below gives 318 degrees, which is -42 wrapped into 0
		// to 360, and x -3.
		Play.Run("swipe 200 600");
		Transform platform = Play.Find("Platform").transform;
		// The last argument compares to two decimal places.
		Assert.Equal(42, platform.eulerAngles.z, 2);
		Assert.Equal(3, platform.position.x, 2);
		Assert.Equal(42, Play.Find("Sosumi Parent").transform.eulerAngles.z, 2);
		Play.Run("swipe -600 600");
		Assert.Equal(318, platform.eulerAngles.z, 2);
		Assert.Equal(-3, platform.position.x, 2);
		Play.Clean();
	}

	[Fact]
	public void FallEndsTheRunAndTheResultsSaveAndCountTheScore()
	{
		Levels.Start(3);
		Play.Run("wait 5");
		// Fall enters the fall trigger and waits four seconds, enough for the results page to
		// appear.
		Levels.Fall();
		// Truncated because the best score pref and the score labels hold whole numbers.
		int height = (int)controller.height;
		Assert.True(height > 50);
		Assert.Equal(height, PlayerPrefs.GetInt("Best Score 1"));
		// A run that ends below the first threshold of 1250 still saves a rating of 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Level1 Rating"));
		Assert.Equal(height.ToString(), Play.Text("score text"));
		Assert.Equal(height.ToString(), Play.Text("best score text"));
		Assert.True(Active("Try Again") && Active("Main Menu") && Active("fb_Submit"));
		// Next Level stays hidden because level two is not open in a fresh app.
		Assert.False(Active("Next Level"));
		Play.Clean();
	}

	[Fact]
	public void NextLevelShowsOnlyWhenTheNextLevelIsOpenAndLoadsTheMenu()
	{
		// An empty drag string leaves the bag as it is; the unlock pref alone makes Next Level
		// appear.
		Levels.FromMenu("", ("Unlock Level2", 1));
		Levels.Fall();
		Assert.True(Active("Next Level"));
		// 1.1 seconds is enough for Next Level to load scene 1, the menu.
		Play.Run("click \"Next Level\"\nwait 1.1");
		Assert.Equal(1, Application.loadedLevel);
		Play.Clean();
	}

	[Fact]
	public void TryAgainOpensTheBagAndPlayRestartsTheRunWithWhatWasDropped()
	{
		// Two foods are stocked but none is dragged, so the first run starts with an empty bag.
		Levels.FromMenu("", ("foodStoreCount", 2));
		Play.Run("wait 3");
		Levels.Fall();
		Play.Run("click \"Try Again\"\nwait 1");
		// Try Again slides the bag panel to x 0; the back button moves it to 800 and leaves the
		// results page showing.
		Assert.Equal(0, Play.Find("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons").transform.localPosition.x);
		Assert.Equal("x 2", Play.Text("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/foodCount"));
		Play.Run("click consBackButton\nwait 1");
		Assert.Equal(800, Play.Find("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons").transform.localPosition.x);
		Assert.True(Active("Try Again"));
		// Dragging food into slot 1 takes one off the bag count, x 2 to x 1.
		Play.Run("click \"Try Again\"\nwait 1\ndrag \"foodStore(stocked)\" \"slotHolder1(unlocked)\"\nwait 1");
		Assert.Equal("x 1", Play.Text("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/foodCount"));
		Play.Run("click consPlayButton\nwait 0.6");
		// The lowered count is written to prefs once play is pressed.
		Assert.Equal(1, PlayerPrefs.GetInt("foodStoreCount"));
		// A score near zero shows the run began again instead of carrying on from the fall.
		Assert.InRange(Levels.Score(), 0, 5);
		// The dragged food sits in slot index 0 with type 3.
		Assert.Equal(3, controller.itemsInSlot[0].type);
		Assert.False(Play.Find("resultsPageController").active);
		Play.Run("wait 8");
		Assert.True(Levels.Score() > 50);
		Assert.False(controller.endGame);
		Play.Clean();
	}

	[Fact]
	public void TryAgainBagGivesBackABoughtItemSwappedOutOfItsSlot()
	{
		// Food was dragged in before the first run, so after the fall slot 1 still shows roll;
		// dragging the hat over it hands the food back, raising the count from 1 to the 2 that
		// were stocked.
		Levels.FromMenu("drag \"foodStore(stocked)\" \"slotHolder1(unlocked)\"", ("foodStoreCount", 2), ("hatStoreCount", 1));
		Levels.Fall();
		Play.Run("click \"Try Again\"\nwait 1");
		Assert.Equal("roll", Play.Get<UISprite>("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/slotHolder1(unlocked)/icon").spriteName);
		Play.Run("drag \"hatStore(stocked)\" \"slotHolder1(unlocked)\"\nwait 1");
		Assert.Equal("x 2", Play.Text("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons/foodCount"));
		Play.Clean();
	}

	[Fact]
	public void MainMenuReturnsBoughtItemsStillInTheBag()
	{
		// The pref falls from 2 to 1 as soon as the balloon is dragged into the bag.
		Levels.FromMenu("drag \"balloonStore(stocked)\" \"slotHolder2(unlocked)\"", ("balloonStoreCount", 2));
		Assert.Equal(1, PlayerPrefs.GetInt("balloonStoreCount"));
		// pause and resume here stand for the app going to and from the background; the pause
		// button and Quit then go back to the menu, and the balloon still in the bag is credited
		// back, 1 to 2.
		Play.Run("pause\nwait 0.5\nresume\nwait 4\nclick pauseButton\nwait 0.5\nclick Quit\nwait 3");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("balloonStoreCount"));
		Assert.Equal("x 2", Play.Text("UIRoot/Camera/Anchor/uipanel_dragCons/balloonCount"));
		Play.Clean();
	}

	[Fact]
	public void PauseFreezesTimeAndResumePlaysOnAfterReadyAndGo()
	{
		Levels.Start(3);
		// Pausing drops timeScale to near zero, and the score then stays frozen through two
		// seconds of waiting.
		Play.Run("click pauseButton\nwait 0.5");
		Assert.True(Time.timeScale < 0.001f);
		Assert.True(Active("Chin Meter/Camera/Pause Anchor/Panel/Resume"));
		int frozen = Levels.Score();
		Play.Run("wait 2");
		Assert.Equal(frozen, Levels.Score());
		// The 3.2 seconds cover the ready and go run again after Resume, after which timeScale is
		// back to 1.
		Play.Run("click Resume\nwait 3.2");
		Assert.Equal(1, Time.timeScale);
		Play.Run("wait 1");
		Assert.True(Levels.Score() > frozen);

		// The same through the app lifecycle: the log shows the background message, but the return
		// message only appears once focus is sent by hand.
		Play.Run("pause\nwait 0.5");
		Assert.True(Time.timeScale < 0.001f);
		Play.Run("resume\nwait 3.2");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Application is Background", Play.log);
		Assert.DoesNotContain("Application is Focus from Background", Play.log);
		// Half a second after focus returns, the ready button is back at zero scale.
		Engine.Broadcast("OnApplicationFocus", true);
		Play.Run("wait 0.5");
		Assert.Equal(Vector3.zero, Play.Find("readyButton").transform.localScale);
		Play.Clean();
	}

	[Fact]
	public void ThreeStarThresholdUnlocksTheNextLevelOnce()
	{
		Levels.Start(3);
		// 2490 is ten under level one's third threshold of 2500; a second of play carries the
		// height past it, which sets Unlock Level2, marks lockCode_levels[1] and plays the
		// LevelUnlocked alert.
		controller.height = 2490;
		Play.Run("wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Unlock Level2"));
		Assert.Equal(1, StoreSaveManager.lockCode_levels[1]);
		Assert.True(Play.Find("Alert").animation.IsPlaying("LevelUnlocked"));
		Play.Run("wait 3");
		// Crossing the same threshold again does not replay the alert.
		controller.height = 2490;
		Play.Run("wait 1");
		Assert.False(Play.Find("Alert").animation.IsPlaying("LevelUnlocked"));
		Play.Clean();
	}

	[Fact]
	public void FiveStarBreakPausesSavesAndHighScorePlaysOn()
	{
		Levels.Start(3);
		// 5990 is ten under the top threshold of 6000; crossing it freezes time, saves the
		// five-star pref, a rating of 5 and a best score of exactly 6000, and shows the High Score
		// button while the pause page stays hidden.
		controller.height = 5990;
		Play.Run("wait 3");
		Assert.True(Time.timeScale < 0.001f);
		Assert.Equal(1, PlayerPrefs.GetInt("5 Star Rating - 1"));
		Assert.Equal(5, PlayerPrefs.GetInt("Level1 Rating"));
		Assert.Equal(6000, PlayerPrefs.GetInt("Best Score 1"));
		Assert.True(Active("High Score(Button)"));
		Assert.False(Active("Chin Meter/Camera/Pause Anchor"));
		// Pressing High Score restores timeScale 1, and play goes on past 6000.
		Play.Run("click \"High Score(Button)\"\nwait 5");
		Assert.Equal(1, Time.timeScale);
		Assert.True(controller.height > 6010);
		Play.Clean();
	}

	[Fact]
	public void ShareButtonsAskForLoginWhenNotSignedIn()
	{
		Levels.Start(3);
		Levels.Fall();
		// With no signed-in session, each share button asks for a login, which shows up in the
		// log.
		Play.Run("click fb_Submit\nwait 0.5\nclick twitter_Submit");
		Assert.Contains("FacebookAndroid.login", Play.log);
		Assert.Contains("TwitterAndroid.showLoginDialog", Play.log);
		Play.Clean();
	}

	[Fact]
	public void SlotPurchaseOnThePausePageHoldsTheCharacterUntilTheStoreAnswers()
	{
		Levels.FromMenu("");
		// The first store answer is a cancel: slot index 2 stays locked and the character is not
		// held.
		Assert.Equal("buy additional\nslots for $.99", Play.Text("Slot3Text"));
		Play.Run("click pauseButton\nwait 0.5\nclick Slot3\nwait 0.5");
		Assert.Contains("IABAndroid.purchaseProduct: NCons_ItemSlots", Play.log);
		Assert.Contains("purchaseCancelledEvent: NCons_ItemSlots", Play.log);
		Assert.False(character.stationary);
		Assert.True(controller.itemsInSlot[2].isLocked);

		// The next answer is paid: both slot indexes 2 and 3 unlock, the label changes, and the
		// character is still free to move.
		IABAndroidManager.answerNextPurchasePaid();
		Play.Run("click Slot3\nwait 0.5");
		Assert.Equal("slots unlocked", Play.Text("Slot3Text"));
		Assert.False(controller.itemsInSlot[2].isLocked || controller.itemsInSlot[3].isLocked);
		Assert.False(character.stationary);
		Play.Clean();
	}

	[Fact]
	public void HighScoreAlertPlaysPastTheStoredBestAndIsThenParked()
	{
		// With 100 stored as the best, the height goes from 99 past it, the HighScore alert plays,
		// and 1.5 seconds later the alert is parked at (20, 20, 20).
		Levels.Start(3, ("Best Score 1", 100));
		controller.height = 99;
		Play.Run("wait 0.5");
		Assert.True(Play.Find("Alert").animation.IsPlaying("HighScore"));
		Play.Run("wait 1.5");
		Assert.Equal(new Vector3(20, 20, 20), Play.Find("Alert").transform.position);
		Play.Clean();
	}

	[Fact]
	public void StarsFillAtTheLevelsThresholds()
	{
		// Scene 4 has thresholds 1750, 3500, 5750 and 8000; starting at 1740, star2 fills between
		// 0.4 and 0.6 seconds later and star3 stays empty.
		Levels.Start(4);
		Assert.Equal(new float[] { 1750, 3500, 5750, 8000 }, controller.scoreLevels);
		controller.height = 1740;
		Play.Run("wait 0.4");
		Assert.NotEqual("starFilled", Play.Get<UISprite>("star2").spriteName);
		Play.Run("wait 0.2");
		Assert.Equal("starFilled", Play.Get<UISprite>("star2").spriteName);
		Assert.NotEqual("starFilled", Play.Get<UISprite>("star3").spriteName);
		Play.Clean();
	}

	[Fact]
	public void DropsSpeedUpByHeightBandAndLaterStagesUnlock()
	{
		controller control = Levels.Start(3);
		// Within half a second of 895 the drop rate goes from 2 to 1.9 at stage 1; from 3995 it is
		// 1.8 at stage 2.
		controller.height = 895;
		Play.Run("wait 0.5");
		Assert.Equal(1.9f, control.dropRate, 3);
		Assert.Equal(1, controller.currentStage);
		controller.height = 3995;
		Play.Run("wait 0.5");
		Assert.Equal(1.8f, control.dropRate, 3);
		Assert.Equal(2, controller.currentStage);
		Play.Clean();
	}

	[Fact]
	public void OnlyLevelsOneToThreeUnlockTheNextAtThreeStars()
	{
		// Scene 5 saves under Level3, and 4600 rates three stars and unlocks level four; scene 6
		// saves under Level4, and 5100 also rates three but leaves Unlock Level5 at 0.
		Levels.Start(5);
		controller.height = 4600;
		Levels.Fall();
		Assert.Equal(3, PlayerPrefs.GetInt("Level3 Rating"));
		Assert.Equal(1, PlayerPrefs.GetInt("Unlock Level4"));

		Levels.Start(6);
		controller.height = 5100;
		Levels.Fall();
		Assert.Equal(3, PlayerPrefs.GetInt("Level4 Rating"));
		Assert.Equal(0, PlayerPrefs.GetInt("Unlock Level5"));
		Play.Clean();
	}
}
