/*
 * Tests power-ups, damage and hazards by switching on the pooled clones that the level has already
 * made and reporting contacts through the hit and enter commands, so the game's own contact
 * handlers run. The speed given with a hit matters: in these tests a pot at 17 does no harm, while
 * 17.5 or faster takes a quarter of health, and birds and the dragon hurt at any speed. Checks
 * read character and controller statics, the character's playing animation, slot contents and
 * object positions, and LevelSevenEffectEndsWithThePower repeats a power at level seven for its
 * own effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 20 to 28: power-ups, damage and hazards on contacts the engine reports, through the pooled
/// objects the controller made; then the rules they rest on.</summary>
public class PowerUpTests
{
	/// <summary>Activates the pool's own clone where a drop would, and reports that the character hit it.</summary>
	static GameObject Hit(string name, float speed)
	{
		// The clone is made active before the contact is reported.
		GameObject go = Drop(name);
		Play.Run("hit \"Sosumi Parent\" \"" + name + "\" " + speed);
		return go;
	}

	static GameObject Drop(string name)
	{
		// Takes the first object with that exact name, active or not, since pool clones wait
		// inactive; SetActiveRecursively turns on its children too.
		GameObject go = Engine.SceneObjects().First(o => o.name == name);
		go.SetActiveRecursively(true);
		return go;
	}

	/// <summary>Level seven (scene 9) shows its own effect for the power and takes it away when the power ends.</summary>
	static void LevelSevenEffectEndsWithThePower(string power, string effect, string lasts)
	{
		// The effect shows 0.1 seconds after the hit and is gone once the given time has passed.
		Levels.Start(9);
		Hit(power, 5);
		Play.Run("wait 0.1");
		Assert.True(Play.Find(effect).active);
		Play.Run("wait " + lasts);
		Assert.False(Play.Find(effect).active);
		Play.Clean();
	}

	static GameObject Chin { get { return Play.Find("Sosumi Parent"); } }

	static string Playing { get { return Play.Find("Sosumi Parent/Sosumi").animation.playing; } }

	static void Damage(int hits)
	{
		// Each pot hit at speed 20 is fast enough to hurt, with 0.6 seconds after each.
		for (int i = 0; i < hits; i++) { Hit("pot_L1_S1(Clone)", 20); Play.Run("wait 0.6"); }
	}

	[Fact]
	public void HardHatTakesThreeHitsAndASpareFromTheBagReplacesIt()
	{
		Levels.FromMenu("");
		// The first hat is put on with a count of 3; a second hat while one is worn goes to slot 0
		// as type 1.
		Hit("HardHat(Clone)", 5);
		Play.Run("wait 0.6");
		Assert.True(character.hardHat && controller.hatInstance.active);
		Assert.Equal(3, character.hardHatCount);
		Hit("HardHat(Clone)", 5);
		Assert.Equal(1, controller.itemsInSlot[0].type);
		Play.Run("wait 1");
		// Three hits use up the worn hat but health stays at 1, and the stored hat is put on at
		// once: count back to 3, slot emptied (findTypeInSlot gives -1 when none is found).
		Damage(3);
		Assert.Equal(1, character.health);
		Assert.True(character.hardHat);
		Assert.Equal(3, character.hardHatCount);
		Assert.Equal(-1, controller.findTypeInSlot(1));
		// Three more hits leave no hat at all, still at full health.
		Damage(3);
		Assert.False(character.hardHat || controller.hatInstance.active);
		Assert.Equal(1, character.health);
		Play.Clean();
	}

	[Fact]
	public void BruceLeePullsObjectsInThenBlastsThemAwayAndReturnsToNormal()
	{
		Levels.Start(3);
		GameObject pot = Drop("pot_L1_S1(Clone)");
		// The pot starts to the right at (6, -3), so while the power runs it is pulled in, with
		// negative x velocity.
		pot.transform.position = new Vector3(6, -3, 0);
		float height = controller.height;
		Hit("BruceLee(Clone)", 5);
		Play.Run("wait 0.1");
		Assert.Equal(character.characterStates.BruceLee, character.sosumiStates);
		Assert.Equal("BruceLee_copy", Playing);
		Assert.Equal("bruceLeeSuit", Play.Find("Sosumi Parent/Sosumi/Mesh").renderer.material.mainTexture.name);
		Assert.True(Play.Find("BruceLeeEffect").active);
		Assert.True(pot.rigidbody.velocity.x < 0);
		Play.Run("wait 1.6");
		// 1.6 seconds of the power lift the height by 200 to 210.
		Assert.InRange(controller.height - height, 200, 210);
		Play.Run("wait 1.25");
		// Around three seconds in, the state is back to Normal, the pot's x velocity jumps by more
		// than 100 and it gets a downward constant force of 20.
		float pulled = pot.rigidbody.velocity.x;
		Play.Run("wait 0.15");
		Assert.Equal(character.characterStates.Normal, character.sosumiStates);
		Assert.True(pot.rigidbody.velocity.x > pulled + 100);
		Assert.Equal(new Vector3(0, -20, 0), pot.constantForce.force);
		Play.Run("wait 0.6");
		Assert.False(controller.bruceLee);
		Assert.Equal("regularSuit", Play.Find("Sosumi Parent/Sosumi/Mesh").renderer.material.mainTexture.name);
		Play.Clean();
		// At level seven this power shows HerculesPower, which is off within 3.5 seconds.
		LevelSevenEffectEndsWithThePower("BruceLee(Clone)", "HerculesPower", "3.5");
	}

	[Fact]
	public void BuddhaShieldsAndLiftsThenReturnsToNormal()
	{
		Levels.Start(3);
		float height = controller.height;
		Hit("Buddha(Clone)", 5);
		Play.Run("wait 0.1");
		// The Monk state and Buddha animation last under 0.4 seconds; after that the state is
		// Normal but invincible, with both shields on.
		Assert.Equal(character.characterStates.Monk, character.sosumiStates);
		Assert.Equal("Buddha", Playing);
		Play.Run("wait 0.3");
		Assert.Equal(character.characterStates.Normal, character.sosumiStates);
		Assert.True(character.invincible && controller.buddha);
		Assert.True(Play.Find("BruceLeeShield").active && controller.buddhaShieldMesh.active);
		Play.Run("wait 1.5");
		// About 1.9 seconds in, the height has risen by 200 to 215; by 3.4 seconds the flags and
		// shields are all off.
		Assert.InRange(controller.height - height, 200, 215);
		Play.Run("wait 1.5");
		Assert.False(character.invincible || controller.buddha || controller.buddhaShieldMesh.active || Play.Find("BuddhaShield").active);
		Play.Clean();
		// At level seven the shield is GreekShield, off within 8.5 seconds.
		LevelSevenEffectEndsWithThePower("Buddha(Clone)", "GreekShield", "8.5");
	}

	[Fact]
	public void BalloonGoesToASlotAndLiftsTheCharacterInsteadOfTheResults()
	{
		Levels.FromMenu("");
		Hit("balloon(Clone)", 5);
		// A balloon is kept in slot 0 as type 2 rather than used at once.
		Assert.Equal(2, controller.itemsInSlot[0].type);
		Assert.True(controller.balloonState);
		// A later fall uses it: the Balloon state with BalloonUp, back to Normal after 2.5
		// seconds, no results page, and the slot emptied.
		Play.Run("wait 1\nenter \"Sosumi Parent\" FallTriggerZone\nwait 0.1");
		Assert.Equal(character.characterStates.Balloon, character.sosumiStates);
		Assert.Equal("BalloonUp", Playing);
		Play.Run("wait 2.5");
		Assert.Equal(character.characterStates.Normal, character.sosumiStates);
		Assert.False(controller.endGame || Play.Find("resultsPageController").active);
		Assert.Equal(-1, controller.findTypeInSlot(2));
		Play.Clean();
	}

	[Fact]
	public void FoodHealsOrGoesToASlotAtFullHealth()
	{
		Levels.FromMenu("");
		// From 0.5 a roll adds a whole point, 1.5 after half a second, with the Healthup
		// animation; at 1.5 the next roll is stored in slot 0 as type 3.
		character.health = 0.5f;
		Hit("roll(Clone)", 5);
		Assert.Equal("Healthup", Play.Find("HealthMeter").animation.playing);
		Play.Run("wait 0.5");
		Assert.Equal(1.5f, character.health);
		Hit("roll(Clone)", 5);
		Assert.Equal(3, controller.itemsInSlot[0].type);
		Play.Clean();
	}

	[Fact]
	public void StoredFoodIsEatenAtAQuarterHealth()
	{
		Levels.FromMenu("");
		// With a roll stored, three hits take health from 1 to about 0.25, and the fourth hit eats
		// the stored food, emptying the slot and bringing health back to 1 or more.
		Hit("roll(Clone)", 5);
		Play.Run("wait 1");
		Damage(3);
		Assert.InRange(character.health, 0.25f, 0.27f);
		Hit("pot_L1_S1(Clone)", 20);
		Play.Run("wait 0.5");
		Assert.Equal(-1, controller.findTypeInSlot(3));
		Assert.True(character.health >= 1);
		Play.Clean();

		// Below a quarter with no food stored, food stored later still saves the character.
		Levels.FromMenu("");
		// Two rolls from 0.2 health, then enough hits that the stored food must be used; its slot
		// is empty at the end.
		character.health = 0.2f;
		Hit("roll(Clone)", 5);
		Play.Run("wait 0.6");
		Hit("roll(Clone)", 5);
		Play.Run("wait 1");
		Damage(3);
		Hit("pot_L1_S1(Clone)", 20);
		Play.Run("wait 0.5");
		Assert.Equal(-1, controller.findTypeInSlot(3));
		Play.Clean();
	}

	[Fact]
	public void ZodiacShowsItsEffectAndLifts()
	{
		Levels.Start(3);
		float height = controller.height;
		Hit("zodiacRat(Clone)", 5);
		// The effect shows at once; after 1.05 seconds the lift has added 200 to 205, and 0.5
		// seconds later the effect is off.
		Assert.True(Play.Find("ZodiacEffect").active);
		Play.Run("wait 1.05");
		Assert.InRange(controller.height - height, 200, 205);
		Play.Run("wait 0.5");
		Assert.False(Play.Find("ZodiacEffect").active);
		Play.Clean();
	}

	[Fact]
	public void HealthGoneTurnsDizzyClearsTheObjectsAndDropsTheCharacterToTheResults()
	{
		Levels.Start(3);
		// Four hits at a quarter each leave the state Normal; the fifth turns it Dizzy and
		// deactivates the pot.
		Damage(4);
		Assert.Equal(character.characterStates.Normal, character.sosumiStates);
		Damage(1);
		Assert.Equal(character.characterStates.Dizzy, character.sosumiStates);
		Assert.Equal("Dizzy", Playing);
		Assert.False(Play.Find("pot_L1_S1(Clone)").active);
		Play.Run("wait 1.5");
		// 1.5 seconds on, layers 12 and 14 and layers 8 and 12 ignore each other, so a platform
		// hit prints nothing.
		Assert.True(Physics.GetIgnoreLayerCollision(12, 14) && Physics.GetIgnoreLayerCollision(8, 12));
		Assert.Empty(Play.Run("hit \"Sosumi Parent\" Platform 5"));
		Levels.Fall();
		Assert.True(Play.Find("resultsPageController").active);
		// With the results showing, a ground hit at 18 plays Death.
		Play.Run("hit \"Sosumi Parent\" Ground 18");
		Assert.Equal("Death", Playing);
		Play.Clean();
	}

	[Fact]
	public void OnlyFastObjectsHurtAndOnlyInTheNormalState()
	{
		Levels.Start(3);
		// 17 is too slow to hurt; 17.5 takes health from 1 to about 0.75.
		Hit("pot_L1_S1(Clone)", 17);
		Play.Run("wait 0.6");
		Assert.Equal(1, character.health);
		Hit("pot_L1_S1(Clone)", 17.5f);
		Play.Run("wait 0.6");
		Assert.InRange(character.health, 0.74f, 0.76f);
		// Hit 0.05 seconds after Buddha, a speed 30 pot does no further harm.
		Hit("Buddha(Clone)", 5);
		Play.Run("wait 0.05");
		Hit("pot_L1_S2(Clone)", 30);
		Play.Run("wait 0.6");
		Assert.InRange(character.health, 0.74f, 0.77f);
		Play.Clean();
	}

	[Fact]
	public void BarricadesAndTheDragonHurtAtAnySpeed()
	{
		Levels.Start(5);
		// At scene 5 a bird at speed 1 takes 0.1, and the dragon zone takes a little more.
		Hit("bird(Clone)", 1);
		Play.Run("wait 0.6");
		Assert.InRange(character.health, 0.89f, 0.91f);
		Play.Run("enter \"Sosumi Parent\" DragonAttack");
		Assert.InRange(character.health, 0.86f, 0.875f);
		Play.Clean();
	}

	[Fact]
	public void SlotsAreTakenLowestFirstAndFoundHighestFirst()
	{
		// BagSlot2 opens three slots: the balloon takes slot 0, the roll slot 1, and a second
		// balloon, renamed so it is a separate object, slot 2, while the fourth stays 0.
		// findTypeInSlot(2) then returns 2, the higher index, and slotAvailable returns -1 when
		// every open slot is full.
		Levels.FromMenu("", ("BagSlot2", 1));
		Hit("balloon(Clone)", 5);
		Play.Run("wait 0.6");
		Hit("roll(Clone)", 5);
		Play.Run("wait 0.6");
		Drop("balloon(Clone)").name = "second balloon";
		Play.Run("hit \"Sosumi Parent\" \"second balloon\" 5");
		Assert.Equal(new[] { 2, 3, 2, 0 }, controller.itemsInSlot.Select(s => s.type));
		Assert.Equal(2, controller.findTypeInSlot(2));
		Assert.Equal(-1, controller.slotAvailable());
		Play.Clean();
	}

	[Fact]
	public void BirdsDiveDieOnContactAndAreRecycled()
	{
		Levels.Start(3);
		GameObject bird = Drop("bird(Clone)");
		// Placed at (-14, 20), the bird holds still for 0.9 seconds and by 2 has moved right and
		// down.
		bird.transform.position = new Vector3(-14, 20, 0);
		Play.Run("wait 0.9");
		Assert.Equal(-14, bird.transform.position.x);
		Play.Run("wait 1.1");
		Assert.True(bird.transform.position.x > -14 && bird.transform.position.y < 20);
		// A hit plays Die and counts toward ach_birdCount; 1.9 seconds later the bird is inactive.
		Hit("bird(Clone)", 3);
		Assert.Equal("Die", bird.animation.playing);
		Assert.Equal(1, controller.ach_birdCount);
		Play.Run("wait 1.9");
		Assert.False(bird.active);
		// Dropped again with no hit, it is still recycled within 10.1 seconds.
		Drop("bird(Clone)");
		Play.Run("wait 10.1");
		Assert.False(bird.active);
		Play.Clean();
	}

	[Fact]
	public void FireworksAndGrenadesPushBodiesUnlessInvincible()
	{
		Levels.Start(6);
		GameObject firework = Drop("firework(Clone)");
		// A firework below and to the right pushes the character left and is parked at (20, 20,
		// 20) by 3.5 seconds.
		firework.transform.position = new Vector3(3, -40, 0);
		Play.Run("wait 1.5");
		Assert.True(Chin.rigidbody.velocity.x < 0);
		Play.Run("wait 2");
		Assert.Equal(new Vector3(20, 20, 20), firework.transform.position);

		Levels.Start(10);
		GameObject grenade = Drop("holyGrenade(Clone)");
		grenade.transform.position = new Vector3(3, -8, 0);
		// With invincible set, the grenade at scene 10 leaves the character's velocity at zero.
		character.invincible = true;
		Play.Run("wait 1.5");
		Assert.Equal(Vector3.zero, Chin.rigidbody.velocity);
		Play.Clean();
	}

	[Fact]
	public void FirecrackerExplodesThreeSecondsAfterTouchingThePlatform()
	{
		Levels.Start(3);
		GameObject cracker = Drop("firecracker_L1_S1(Clone)");
		cracker.transform.position = new Vector3(4, -6, 0);
		// Platform contact starts Spark; nothing moves at 2.9 seconds, by 3.05 it plays Explode
		// and pushes the character left, and a second later it is inactive.
		Play.Run("hit \"firecracker_L1_S1(Clone)\" Platform 5");
		Assert.Equal("Spark", cracker.animation.playing);
		Play.Run("wait 2.9");
		Assert.Equal(Vector3.zero, Chin.rigidbody.velocity);
		Play.Run("wait 0.15");
		Assert.Equal("Explode", cracker.animation.playing);
		Assert.True(Chin.rigidbody.velocity.x < 0);
		Play.Run("wait 1");
		Assert.False(cracker.active);
		Play.Clean();
	}

	[Fact]
	public void ObjectsAreRecycledAtGroundAndWallsAndHardLandingsThud()
	{
		Levels.Start(3);
		GameObject statue = Drop("statue_Object_L1_S1(Clone)");
		// A landing at 16 resets drag to 0 and shakes the camera off (0, 2, -10); ground and wall
		// hits then deactivate the objects.
		statue.rigidbody.drag = 1;
		Play.Run("hit \"statue_Object_L1_S1(Clone)\" Platform 16");
		Assert.Equal(0, statue.rigidbody.drag);
		Play.Run("wait 0.1");
		Assert.NotEqual(new Vector3(0, 2, -10), Play.Find("Main Camera").transform.position);
		Play.Run("hit \"statue_Object_L1_S1(Clone)\" Ground 5");
		Assert.False(statue.active);
		Drop("pot_L1_S1(Clone)");
		Play.Run("hit \"pot_L1_S1(Clone)\" rightWall 5");
		Assert.False(Play.Find("pot_L1_S1(Clone)").active);
		Play.Clean();
	}

	[Fact]
	public void FallThroughZoneDropsTheCharacterThroughThePlatform()
	{
		Levels.Start(3);
		// Within 0.3 seconds the zone makes layers 12 and 14 ignore each other.
		Play.Run("enter \"Sosumi Parent\" FallThrough\nwait 0.3");
		Assert.True(Physics.GetIgnoreLayerCollision(12, 14));
		Play.Clean();
	}

	[Fact]
	public void DragonWarnsOnLevelTwoAndAttacksWithAShakeFromLevelThree()
	{
		// With sound on, level two's dragon clip starts between 34 and 35 seconds while the dragon
		// stays at x -100.
		Levels.Start(4, ("Sound", 1));
		Play.Run("wait 34");
		Assert.NotEqual("dragon 1", Play.Find("menuSoundController").audio.clip?.name);
		Play.Run("wait 1");
		Assert.Equal("dragon 1", Play.Find("menuSoundController").audio.clip.name);
		Assert.Equal(-100, Play.Find("DragonAttack").transform.position.x);

		// At scene 5 the centre attack is playing by 16.6 seconds, near x 0 with a camera shake,
		// and is back at -100 five seconds later.
		Levels.Start(5);
		Play.Run("wait 16.6");
		GameObject dragon = Play.Find("DragonAttack");
		Assert.Equal("DragonAttackCenter", dragon.animation.playing);
		Assert.InRange(dragon.transform.position.x, -1, 1);
		Assert.NotEqual(new Vector3(0, 2, -10), Play.Find("Main Camera").transform.position);
		Play.Run("wait 5");
		Assert.Equal(-100, dragon.transform.position.x);
		Play.Clean();
	}

	[Fact]
	public void BackgroundBirdsAndFireworksCross()
	{
		// By 10 seconds the background flock is animating and moving; by 25 one fireworkBG is
		// playing Shoot.
		Levels.Start(6);
		Play.Run("wait 10");
		GameObject flock = Play.Find("birdFlockBG");
		Assert.NotNull(flock.animation.playing);
		float x = flock.transform.position.x;
		Play.Run("wait 1");
		Assert.NotEqual(x, flock.transform.position.x);
		Play.Run("wait 14");
		Assert.Contains(Engine.SceneObjects(), go => go.active && go.name.StartsWith("fireworkBG") && go.transform.Find("animationRoot").animation.playing == "Shoot");
		Play.Clean();
	}

	[Fact]
	public void AchievementsAreSavedPastTheirCounts()
	{
		Levels.Start(3);
		// Each achievement pref is set only after its count is reached: three BruceLee hits, five
		// balloons, and twenty birds, with ach_bird still 0 after nineteen.
		for (int i = 0; i < 3; i++) { Hit("BruceLee(Clone)", 5); Play.Run("wait 4"); }
		Assert.Equal(1, PlayerPrefs.GetInt("ach_bLee"));
		for (int i = 0; i < 5; i++) { Hit("balloon(Clone)", 5); Play.Run("wait 0.6"); }
		Assert.Equal(1, PlayerPrefs.GetInt("ach_balloon"));
		for (int i = 0; i < 19; i++) Hit("bird(Clone)", 1);
		Assert.Equal(0, PlayerPrefs.GetInt("ach_bird"));
		Hit("bird(Clone)", 1);
		Assert.Equal(1, PlayerPrefs.GetInt("ach_bird"));
		Play.Clean();
	}
}
