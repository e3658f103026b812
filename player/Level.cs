// The player's stand-in for the eight level scenes (3 to 10) and the prefabs they load: the objects controller,
// character, ChinMeter and the other scripts look up, with placeholder clips, textures and animations.
using UnityEngine;

public static partial class Scenes
{
	// Layers as the scripts test them: 11 falling objects, 12 the character, 14 the platform, 8 the extenders,
	// 18 power-ups, 23 food, 24 zodiac, 26 birds, 29 background birds, 30 fireworks and grenades, 31 background fireworks.
	static readonly int dropLayers = 1 << 11 | 1 << 18 | 1 << 23 | 1 << 24 | 1 << 26;
	/// <summary>
	/// Mask of layers 11 and 12 (2048 | 4096 = 6144), the falling objects and the character. The
	/// shift binds tighter than the or, so each term is one bit. Falling objects, fireworks and the
	/// grenade get this mask, while the character and controller get dropLayers.
	/// </summary>
	static readonly int blastLayers = 1 << 11 | 1 << 12;

	/// <summary>
	/// Stage 1 names, each registered under Prefabs/New Falling Objects/Stage 1/. The start of a
	/// name picks the tag and decides whether the object gets firecracker animations.
	/// </summary>
	static string[] stageOne = { "pot_L1_S1", "statue_Object_L1_S1", "firecracker_L1_S1", "pot_L2_S1", "pot_L3_S1", "pot_L4_S1", "pot_L5_S1", "pot_L6_S1", "pot_L7_S1", "pot_L8_S1" };

	/// <summary>A body the scripts can push: collider, rigidbody and constant force.</summary>
	static GameObject Body(string name, GameObject parent, int layer, string tag)
	{
		// Every caller here passes a null parent, so bodies start at the world origin; the layer
		// and tag are what scripts test in contacts and finds.
		GameObject go = Make(name, parent);
		go.layer = layer;
		go.tag = tag;
		Add<Collider>(go);
		Add<Rigidbody>(go);
		Add<ConstantForce>(go);
		return go;
	}

	/// <summary>
	/// A falling item: a pushable body plus FallingObject, whose blast reaches layers 11 and 12 and
	/// whose item and explosion sounds are one-second clips.
	/// </summary>
	static GameObject Drop(string name, int layer, string tag)
	{
		GameObject go = Body(name, null, layer, tag);
		FallingObject drop = Add<FallingObject>(go);
		drop.explosionLayers = blastLayers;
		drop.sfx_ItemSound = Clip("itemSound", 1);
		drop.explode = Clip("explode", 1);
		return go;
	}

	/// <summary>A pickup with the Effect child that the character and controller hide when it goes to a slot.</summary>
	static GameObject Pickup(string name, int layer, string tag)
	{
		// Effect sits at the pickup's origin as its only child.
		GameObject go = Body(name, null, layer, tag);
		Make("Effect", go);
		return go;
	}

	/// <summary>
	/// Registers the builder, then loads the same path at once and returns the result, so the
	/// arrays and slot fields below hold loaded objects rather than builders.
	/// </summary>
	static GameObject Prefab(string path, System.Func<GameObject> build)
	{
		Engine.RegisterPrefab(path, build);
		return (GameObject)Resources.Load(path);
	}

	/// <summary>
	/// Filled once by RegisterLevelPrefabs and handed to every level's controller by Level, so
	/// registration has to run before any level scene is built.
	/// </summary>
	static GameObject[] powerUps, birds, birdsBG, fireworks, grenades, fireworksBG;
	static GameObject bagSlot, slotFood, slotHat, slotBalloon;

	/// <summary>
	/// Registers the falling, zodiac and food prefabs to be loaded by path later, and loads the
	/// power-ups, slots, birds, fireworks and grenades now into the shared fields.
	/// </summary>
	static void RegisterLevelPrefabs()
	{
		foreach (string name in stageOne)
		{
			// Own copy per iteration, so each builder keeps its own name.
			string n = name;
			Engine.RegisterPrefab("Prefabs/New Falling Objects/Stage 1/" + n, () =>
			{
				// The tag comes from the start of the name: statue_Object_L1_S1 gets HeavyObject,
				// firecracker_L1_S1 gets Firecracker, and the eight pots stay Untagged. All go on
				// layer 11.
				GameObject go = Drop(n, 11, n.StartsWith("statue") ? "HeavyObject" : n.StartsWith("firecracker") ? "Firecracker" : "Untagged");
				if (n.StartsWith("firecracker")) Anims(go, "Idle", "Spark", "Explode");
				return go;
			});
		}
		// Stages 2 to 4 have one prefab each, pot_L1_S2 to pot_L1_S4, under their own stage
		// folder. n is declared inside the body, so each builder captures a separate string.
		for (int stage = 2; stage <= 4; stage++)
		{
			string n = "pot_L1_S" + stage;
			Engine.RegisterPrefab("Prefabs/New Falling Objects/Stage " + stage + "/" + n, () => Drop(n, 11, "Untagged"));
		}
		// A layer 24 drop with an Effect child, like a pickup but carrying FallingObject.
		Engine.RegisterPrefab("Prefabs/New Zodiac Items/zodiacRat", () => { GameObject go = Drop("zodiacRat", 24, "Untagged"); Make("Effect", go); return go; });
		Engine.RegisterPrefab("Prefabs/New Food Power Ups/roll", () =>
		{
			GameObject go = Drop("roll", 23, "Untagged");
			// The roll's Effect sits one level deeper, under a HealthEffect(Clone) child.
			Make("Effect", Make("HealthEffect(Clone)", go));
			return go;
		});
		// This is the order controller sees in powerUps: BruceLee, HardHat, Buddha, Balloon. The
		// balloon object is named in lower case while its tag is Balloon.
		powerUps = new[] {
			Prefab("Prefabs/Power Ups/BruceLee", () => Pickup("BruceLee", 18, "BruceLee")),
			Prefab("Prefabs/Power Ups/HardHat", () => Pickup("HardHat", 18, "HardHat")),
			Prefab("Prefabs/Power Ups/Buddha", () => Pickup("Buddha", 18, "Buddha")),
			Prefab("Prefabs/Power Ups/Balloon", () => Pickup("balloon", 18, "Balloon")) };
		// A bare object with a Renderer only: no body, collider or layer, unlike the three slots
		// below.
		bagSlot = Prefab("Prefabs/Slots/bagSlot", () => { var go = new GameObject("bagSlot"); Add<Renderer>(go); return go; });
		slotFood = Prefab("Prefabs/Slots/rollSlot", () => Pickup("rollSlot", 23, "Untagged"));
		slotHat = Prefab("Prefabs/Slots/HardHatSlot", () => Pickup("HardHatSlot", 18, "HardHat"));
		slotBalloon = Prefab("Prefabs/Slots/balloonSlot", () => Pickup("balloonSlot", 18, "Balloon"));
		// One bird on layer 26 with a Die animation; controller gets this one-element array.
		birds = new[] { Prefab("Prefabs/Birds/bird", () =>
		{
			GameObject go = Body("bird", null, 26, "Bird");
			Anims(go, "Die");
			Add<birdScript>(go);
			return go;
		}) };
		// The background bird is a layer 29 body with birdBGScript and no animations.
		birdsBG = new[] { Prefab("Prefabs/Birds/birdBG", () => { GameObject go = Body("birdBG", null, 29, "Untagged"); Add<birdBGScript>(go); return go; }) };
		fireworks = new[] { Prefab("Prefabs/Fireworks/firework", () =>
		{
			GameObject go = Body("firework", null, 30, "Untagged");
			fireworksScript script = Add<fireworksScript>(go);
			script.explosionLayers = blastLayers;
			// The rocket's Shoot animation lives on a child, and the script keeps that child
			// rather than its own object.
			script.animationRoot = Anims(Make("animationRoot", go), "Shoot").gameObject;
			// Stands for the end of the Shoot animation, which carries the rocket about 40 units up before it pops.
			script.explosionPoint = Make("explosionPoint", script.animationRoot, 0, 40);
			return go;
		}) };
		grenades = new[] { Prefab("Prefabs/Fireworks/holyGrenade", () =>
		{
			// Layer 30 like the firework, but the explode animation sits on the grenade itself.
			GameObject go = Body("holyGrenade", null, 30, "Untagged");
			Anims(go, "HHGrenadeExplode");
			HolyGrenade script = Add<HolyGrenade>(go);
			script.explosionLayers = blastLayers;
			// explosionPoint is at the grenade's own origin, not raised like the firework's.
			script.explosionPoint = Make("explosionPoint", go);
			return go;
		}) };
		fireworksBG = new[] { Prefab("Prefabs/Fireworks/fireworkBG", () =>
		{
			// Layer 31, with no explosion mask or explosionPoint, only the Shoot child.
			GameObject go = Body("fireworkBG", null, 31, "Untagged");
			fireworkBGScript script = Add<fireworkBGScript>(go);
			script.animationRoot = Anims(Make("animationRoot", go), "Shoot").gameObject;
			return go;
		}) };
	}

	/// <summary>
	/// Indexed by scene minus 3. Levels 1 to 4 (scenes 3 to 6) share the health meter, the hard hat
	/// and FG_root, and each later level has its own.
	/// </summary>
	static readonly string[] meters = { "HealthMeter", "HealthMeter", "HealthMeter", "HealthMeter", "TeaMeter", "WineMeter", "OliveMeter", "GrailMeter" };
	static readonly string[] hats = { "HardHat", "HardHat", "HardHat", "HardHat", "Hat/LondonHelmet", "Hat/ParisHelmet", "Hat/AthensHelmet", "Hat/VaticanHelmet" };
	static readonly string[] foregrounds = { "FG_root", "FG_root", "FG_root", "FG_root", "FG_L5", "FG_L6", "FG_L7", "FG_L8" };

	/// <summary>
	/// Builds one level scene, 3 to 10, from n = scene - 2, the level number. The camera and
	/// platform come first, then the NGUI pages, the character with its animations and effects, the
	/// controller's fields, and last the walls, zones, meters and backgrounds. For scene 7, n is 5:
	/// meters[4] is TeaMeter, the hat is Hat/LondonHelmet, the foreground is FG_L5 and the
	/// background is BG_L5.
	/// </summary>
	static void Level(int scene)
	{
		int n = scene - 2;
		// Orthographic size 16 shows 32 units of height, centred two units up.
		GameObject cam = MainCamera(0, 2, -10, 16);
		Add<appleLoader>(cam).loaderStyle = new GUIStyle();
		Add<UIAspectRatio>(Make("aspectRatio", null));

		// Scaled 8 wide and half a unit high, so the extender hosts at local x -0.5 and 0.5 sit at
		// its ends, 4 units either side.
		GameObject platform = Body("Platform", null, 14, "Platform");
		platform.transform.localScale = new Vector3(8, 0.5f, 2);
		Add<AudioSource>(platform);
		Make("LeftExtenderHost", platform, -0.5f, 0);
		Make("RightExtenderHost", platform, 0.5f, 0);
		// controller and gcscript share the platform object with its AudioSource; controller's
		// fields are set further down, once the character exists.
		controller control = Add<controller>(platform);
		Add<gcscript>(platform);

		// Builds the level's NGUI pages at world x 1000, away from the play field.
		ChinMeterScene();

		// The character: rigidbody on the parent, animations and the power-up effects on Sosumi.
		GameObject parent = Body("Sosumi Parent", null, 12, "Character");
		Add<AudioSource>(parent);
		// Sosumi carries the Character tag too, so both the parent and the child answer to it.
		GameObject sosumi = Make("Sosumi", parent);
		sosumi.tag = "Character";
		Animation anim = Anims(sosumi, "Idle", "slide", "AtEdge", "Death", "Dizzy", "BalloonUp", "Buddha", "TeaTime", "SmokeBreak", "GreekSheild", "BiblePower");
		// Reaction lasts half a second, shorter than the one-second clips above.
		anim.AddClip(AnimClip("Reaction", 0.5f), "Reaction");
		// Each power animation lasts 3 seconds and fires bruceLeeExplodeAnim at its end, at time
		// 3.
		foreach (string power in new[] { "BruceLee_copy", "QueenGuard_copy", "Mime_copy", "Hercules_copy", "PopePower_copy" })
			anim.AddClip(AnimClip(power, 3, "bruceLeeExplodeAnim"), power);
		// The character's blast hits the layers in dropLayers: falling objects, power-ups, food,
		// zodiac and birds, not the character itself.
		characterObjectCollider blast = Add<characterObjectCollider>(sosumi);
		blast.sosumiParent = parent;
		blast.explosionLayers = dropLayers;
		// The head's path is Sosumi/OffsetNode/Body/Head.
		GameObject head = Make("Head", Make("Body", Make("OffsetNode", sosumi)));
		Add<Collider>(head);
		Add<headCollider>(head);
		// For scene 8, n - 1 is 5, so Hat/ParisHelmet loses its first four characters and becomes
		// a ParisHelmet object under a new Head/Hat child. Levels 1 to 4 put HardHat straight
		// under Head.
		Make(hats[n - 1].Contains("/") ? hats[n - 1].Substring(4) : hats[n - 1], hats[n - 1].Contains("/") ? Make("Hat", head) : head);
		// Only scenes 3 to 6 get the BuddhaEffect pair, an object of that name inside another.
		if (scene <= 6) Make("BuddhaEffect", Make("BuddhaEffect", sosumi));
		// One entry per level, with a space between effects, so level 7 (scene 9) gets
		// HerculesPower and GreekShield children, each with an animation of its own name.
		string[] levelEffects = { null, null, null, null, "TeaTime", "SmokeBreak", "HerculesPower GreekShield", "PopeEffect BiblePower" };
		if (levelEffects[n - 1] != null)
			foreach (string e in levelEffects[n - 1].Split(' ')) Anims(Make(e, sosumi), e);
		GameObject mesh = Make("Mesh", sosumi);
		Add<Renderer>(mesh);

		// character sits on the parent and reaches the child through sosumiChild.
		character chin = Add<character>(parent);
		chin.sosumiChild = sosumi;
		// The effect objects are children of Sosumi with one animation each; the clips in the Anim
		// fields below are made separately from the ones added to these components.
		chin.healthEffect = Anims(Make("HealthEffect", sosumi), "HealthEffect").gameObject;
		chin.zodiacEffect = Anims(Make("ZodiacEffect", sosumi), "ZodiacEffect").gameObject;
		chin.zodiacEffectAnim = AnimClip("ZodiacEffect", 1);
		chin.healthEffectAnim = AnimClip("HealthEffect", 1);
		chin.reactionAnim = AnimClip("Reaction", 0.5f);
		chin.bruceLeeAnim = AnimClip("BruceLee_copy", 3);
		chin.buddhaAnim = AnimClip("Buddha", 3);

		// The ropes hang 17.5 units up. RopeRoot is their child, while RopeLevel is a separate
		// root object at the same height.
		GameObject ropes = Make("PlatformRopes", null, 0, 17.5f);
		Add<AudioSource>(ropes);
		Make("RopeJoint", ropes);
		chin.platformRopes = ropes;

		control.sosumi = sosumi;
		control.sosumiParent = parent;
		control.ropeRootNode = Make("RopeRoot", ropes);
		control.ropeLevelNode = Make("RopeLevel", null, 0, 17.5f);
		control.meshSosumi = mesh;
		control.bagSlot = bagSlot;
		control.slotFood = slotFood;
		control.slotHat = slotHat;
		control.slotBalloon = slotBalloon;
		control.powerUps = powerUps;
		control.gObj_bird = birds;
		control.gObj_birdBG = birdsBG;
		// Only scene 10 gets the holy grenade in place of the firework.
		control.obArrFireworks = scene == 10 ? grenades : fireworks;
		control.obArrFireworksBG = fireworksBG;
		control.explosionLayers = dropLayers;
		// Pause sits at viewport x 0.93; ready and go are centred with zero size, and all three
		// are at z 2.
		control.pauseButton = Gui("pauseButton", null, 0.93f, 0.032f, 0.1f, 0.06f, 2).guiTexture;
		Add<GuiRatioFixer>(control.pauseButton.gameObject);
		control.readyButton = Gui("readyButton", null, 0.5f, 0.5f, 0, 0, 2).guiTexture;
		control.goButton = Gui("goButton", null, 0.5f, 0.5f, 0, 0, 2).guiTexture;
		foreach (string suit in new[] { "regularSuit", "bruceLeeSuit", "queensGuardSuit", "mimeSuit", "herculesSuit", "popeSuit", "slotLocked", "slotUnlocked", "starGrey", "starFill" })
			typeof(controller).GetField(suit).SetValue(control, Texture(suit));
		control.buddhaShield = Anims(Make("BuddhaShield", sosumi), "BuddaEffect").gameObject;
		control.bruceLeeShield = Make("BruceLeeShield", sosumi);
		control.bruceLeeEffect = Anims(Make("BruceLeeEffect", sosumi), "BruceLeeEffect").gameObject;
		// Only scene 7 (level 5) gets a QueenGuardEffect object.
		if (scene == 7)
		{
			control.queenGuardEffect = Anims(Make("QueenGuardEffect", sosumi), "QueenGuardEffect").gameObject;
		}
		control.bruceLeeEffectAnim = AnimClip("BruceLeeEffect", 3);
		control.buddhaEffectAnim = AnimClip("BuddaEffect", 3);
		control.balloonEffectAnim = AnimClip("BalloonUp", 2);
		control.dizzyAnim = AnimClip("Dizzy", 2);
		control.go_birdBG = Anims(Make("birdFlockBG", null, 0, 13), "FlockFly_1", "FlockFly_2", "FlockFly_3").gameObject;
		// Scene 9 uses MedusaAttack, scene 10 DemonAttack and the rest DragonAttack. The name also
		// begins its Right, Left and Center animations, such as MedusaAttackLeft.
		string dragon = scene == 9 ? "MedusaAttack" : scene == 10 ? "DemonAttack" : "DragonAttack";
		// Starts at x -100, far beyond the left wall at -11.
		control.go_dragon = Make(dragon, null, -100, -4);
		control.go_dragon.tag = "Dragon";
		Add<Collider>(control.go_dragon);
		Add<dragonScript>(control.go_dragon);
		Anims(control.go_dragon, dragon + "Right", dragon + "Left", dragon + "Center");

		// The world around the platform.
		Zone("leftWall", "LeftWall", -11, 0, new Vector3(1, 80, 2));
		// The walls at x ±11 are 80 tall. Below the platform come FallThrough at y -7,
		// FallTriggerZone at -12 and Ground at -16, the two lower ones 30 wide.
		Zone("rightWall", "RightWall", 11, 0, new Vector3(1, 80, 2));
		Zone("Ground", "Ground", 0, -16, new Vector3(30, 1, 2));
		Zone("FallTriggerZone", "FallTriggerZone", 0, -12, new Vector3(30, 1, 2));
		Zone("FallThrough", "FallThrough", 0, -7, new Vector3(4, 1, 2));
		foreach (string side in new[] { "Left", "Right" })
		{
			// Both extenders start at the same spot, 0, -6.5, on layer 8; only their follow
			// scripts differ.
			GameObject extender = Zone(side + "Extender", "Extender", 0, -6.5f, new Vector3(2, 0.5f, 2));
			extender.layer = 8;
			if (side == "Left") Add<LeftPlatformExtenderFollow>(extender);
			else Add<RightPlatformExtenderFollow>(extender);
		}
		Add<AudioSource>(Make("SFX_Object", null));
		Add<AudioSource>(Make("Voice_FX", null));
		Add<AudioSource>(Make("menuSoundController", null));
		// The meter's HP_Root/HealthMeterNode path is the same for every level, whatever the meter
		// is named.
		GameObject meter = Make(meters[n - 1], null);
		Anims(meter, "Powerup", "Healthup", "Warning", "Idle");
		Make("HealthMeterNode", Make("HP_Root", meter));
		Anims(Make(foregrounds[n - 1], null), "FGScroll");
		if (scene == 7) Anims(Make("Fog_root", null), "FogScroll");
		// BG_L plus the level number, BG_L1 to BG_L8, with BG_Addon inside it.
		Make("BG_Addon", Make("BG_L" + n, null, 0.65f, 4.5f));
		Make(scene == 10 ? "BG_Heaven" : "BG_Stars", null, 0, 2);
		Anims(Make("BalloonEffect", null), "BalloonUp");
		// Alert waits at 20, 20, outside the walls.
		Anims(Make("Alert", null, 20, 20), "HighScore", "LevelUnlocked");
		GameObject results = Make("resultsPageController", null, 0, 1);
		// Five star GUITextures under resultsPageController, named 1 Star to 5 Star, at x 0.3 to
		// 0.7 in steps of 0.1.
		for (int i = 1; i <= 5; i++) Gui(i + " Star", results, 0.2f + 0.1f * i, 0.6f, 0.08f, 0.05f, 1);
	}

	/// <summary>
	/// A tagged collider at x, y, scaled to size and with no body, so scripts meet it through its
	/// tag.
	/// </summary>
	static GameObject Zone(string name, string tag, float x, float y, Vector3 size)
	{
		GameObject go = Make(name, null, new Vector3(x, y, 0), size);
		go.tag = tag;
		Add<Collider>(go);
		return go;
	}

	/// <summary>The level's NGUI interface: meter, score, pause, results, high-next, social and the in-game bag.</summary>
	static void ChinMeterScene()
	{
		GameObject cam;
		// The root sits at x 1000. ChinMeter goes on that root, which is the camera's parent, and
		// ConsumableDragInGame goes on the camera.
		GameObject anchor = UiRoot("Chin Meter", 1000, out cam);
		Add<ChinMeter>(cam.transform.parent.gameObject);
		Add<ConsumableDragInGame>(cam);
		Sprite("Cursor", cam, 0, 0, 1, null, false);
		// Renamed after UiRoot made it, so its path is Chin Meter/Camera/Chin Meter Anchor; the
		// other anchors below are direct children of the camera.
		anchor.name = "Chin Meter Anchor";
		GameObject meterPanel = Make("Panel", anchor, -237, -19);
		Make("chinHead", meterPanel, new Vector3(193, -290, 0), new Vector3(44, 36, 1));
		// star2 to star5 all start at the same point with the starEmpty sprite.
		for (int i = 2; i <= 5; i++) Sprite("star" + i, meterPanel, 191.8f, 0, 35, "starEmpty", false);
		Label("score", Make("Panel", Make("Score Anchor", cam), -213, -19), 0, 400, "0");

		GameObject pause = Make("Panel", Make("Pause Anchor", cam));
		Button("Resume", pause, 0, 100, 200, 80);
		Button("Quit", pause, 0, -20, 200, 80);
		Button("Slot3", pause, 0, -140, 200, 80);
		Label("Slot3Text", pause, 0, -220, "");

		GameObject resultsAnchor = Make("Results Anchor", cam);
		Label("score text", resultsAnchor, 0, 196.46f, "0");
		Label("best score text", resultsAnchor, 0, 16.95f, "0");

		GameObject highNext = Make("Panel", Make("High Next Anchor", cam));
		Button("Next Level(Button)", highNext, 100, -200.8f, 160, 80);
		Label("Next Level(Label)", highNext, 100, -260, "Next Level");
		Button("Main Menu(Button)", highNext, -101.45f, -200.8f, 160, 80);
		Button("High Score(Button)", highNext, 0, 0, 200, 100);

		Sprite("Dark Screen", Make("Dark Screen Anchor", cam), 0, 0, 1, "dark", false);

		GameObject social = Make("Panel", Make("Social Anchor", cam));
		Button("fb_Submit", social, -150, -380, 100, 80);
		Button("twitter_Submit", social, 150, -380, 100, 80);
		Button("Main Menu", social, -150, -280, 160, 80);
		Button("Try Again", social, 0, -280, 160, 80);
		Button("Next Level", social, 150, -280, 160, 80);

		// The same bag as the menu's, at local x 800 under its own anchor.
		BagPanel(Make("Drag Cons Anchor", cam), 800);
	}
}
