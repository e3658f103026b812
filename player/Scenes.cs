// The player's stand-in for the game's scene files and prefabs: the objects at the names and paths the scripts look
// up, the scripts attached and their inspector fields set, blank placeholder clips and textures where art is missing.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The NGUI roots are 960 pixels high in a camera 2 units high.</summary>
	const float uiScale = 2f / 960;

	/// <summary>
	/// Prefabs are registered before any scene so builders and scripts can load them. Scene 0 is
	/// the splash, 1 the menu, 2 the loading screen and 3 to 10 the levels.
	/// </summary>
	public static void Register()
	{
		RegisterPrefabs();
		Engine.RegisterScene(0, Splash);
		Engine.RegisterScene(1, Menu);
		Engine.RegisterScene(2, Loading);
		for (int level = 3; level <= 10; level++)
		{
			// A for loop has one variable for all its iterations, so each lambda takes its own
			// copy; capturing level would build every scene with 11.
			int scene = level;
			Engine.RegisterScene(scene, () => Level(scene));
		}
	}

	// ---- building blocks -------------------------------------------------------------------------------------------

	static GameObject Make(string name, GameObject parent, Vector3 position, Vector3 scale)
	{
		// SetParent with false keeps the values set next as local ones, relative to the parent.
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		return go;
	}

	static GameObject Make(string name, GameObject parent) { return Make(name, parent, Vector3.zero, Vector3.one); }

	static GameObject Make(string name, GameObject parent, float x, float y) { return Make(name, parent, new Vector3(x, y, 0), Vector3.one); }

	static T Add<T>(GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

	static Texture2D Texture(string name) { return new Texture2D { name = name }; }

	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	/// <summary>
	/// Each end event fires at the clip's last moment, at a time equal to its length.
	/// </summary>
	static AnimationClip AnimClip(string name, float length, params string[] endEvents)
	{
		var clip = new AnimationClip { name = name, length = length };
		foreach (string e in endEvents) clip.AddEvent(new AnimationEvent { time = length, functionName = e });
		return clip;
	}

	/// <summary>An Animation component with placeholder clips of the given names, each one second long.</summary>
	static Animation Anims(GameObject go, params string[] names)
	{
		// Reuses the object's Animation if it has one, so repeated calls on one object add clips
		// to the same component.
		Animation a = go.animation ?? Add<Animation>(go);
		foreach (string n in names) a.AddClip(AnimClip(n, 1), n);
		return a;
	}

	/// <summary>A GUITexture at viewport x, y of size w by h; higher z draws on top.</summary>
	static GameObject Gui(string name, GameObject parent, float x, float y, float w, float h, float z)
	{
		// x and y are viewport fractions, w and h go into the scale, and z orders drawing.
		GameObject go = Make(name, parent, new Vector3(x, y, z), new Vector3(w, h, 1));
		Add<GUITexture>(go).texture = Texture(name);
		return go;
	}

	/// <summary>An NGUI sprite at pixel x, y; pressable ones get a collider.</summary>
	static UISprite Sprite(string name, GameObject parent, float x, float y, float size, string spriteName, bool pressable)
	{
		// size scales both axes; pressable sprites get a Collider so NGUI presses reach them.
		GameObject go = Make(name, parent, new Vector3(x, y, 0), new Vector3(size, size, 1));
		UISprite sprite = Add<UISprite>(go);
		sprite.spriteName = spriteName;
		if (pressable) Add<Collider>(go);
		return sprite;
	}

	static UILabel Label(string name, GameObject parent, float x, float y, string text)
	{
		UILabel label = Add<UILabel>(Make(name, parent, x, y));
		label.text = text;
		return label;
	}

	/// <summary>A pressable NGUI button with a label-free sprite.</summary>
	static GameObject Button(string name, GameObject parent, float x, float y, float w, float h)
	{
		// The sprite takes the button's own name, and the Collider makes it pressable.
		GameObject go = Make(name, parent, new Vector3(x, y, 0), new Vector3(w, h, 1));
		Add<UISprite>(go).spriteName = name;
		Add<Collider>(go);
		return go;
	}

	static GameObject MainCamera(float x, float y, float z, float size)
	{
		// Camera.main looks for the MainCamera tag; mainMenuController hit-tests GUITextures
		// through the GUILayer.
		GameObject go = Make("Main Camera", null, new Vector3(x, y, z), Vector3.one);
		go.tag = "MainCamera";
		Add<Camera>(go).orthographicSize = size;
		Add<GUILayer>(go);
		Add<AudioSource>(go);
		Add<CameraFade>(go);
		return go;
	}

	/// <summary>An NGUI root (UIRoot/Camera/Anchor) somewhere in the world; returns the anchor.</summary>
	static GameObject UiRoot(string rootName, float x, out GameObject camera)
	{
		// The root scales by uiScale, 2 / 960, so a 960-pixel layout spans 2 units, which the
		// camera's orthographic size of 1 shows edge to edge. Roots at different x stay apart, and
		// the path is rootName/Camera/Anchor, as in UIRoot/Camera/Anchor.
		GameObject root = Make(rootName, null, new Vector3(x, 0, 0), new Vector3(uiScale, uiScale, uiScale));
		camera = Make("Camera", root, new Vector3(0, 0, -100), Vector3.one);
		Add<Camera>(camera).orthographicSize = 1;
		return Make("Anchor", camera);
	}

	// ---- prefabs and assets that Resources.Load serves -------------------------------------------------------------

	static void RegisterPrefabs()
	{
		// Global managers come first, then the menu atlas, store textures and sound clips, then
		// the level prefabs.
		Engine.RegisterPrefab("Prefabs/Global/StoreSaveManager", () => { var go = new GameObject("StoreSaveManager"); Add<StoreSaveManager>(go); return go; });
		Engine.RegisterPrefab("Prefabs/Global/IABAndroidEventListener", () =>
		{
			var go = new GameObject("IABAndroidEventListener");
			IABAndroidEventListener listener = Add<IABAndroidEventListener>(go);
			listener.unLockTexture = Texture("slotUnlocked");
			listener.chaChing = Clip("chaching", 1);
			return go;
		});
		Engine.RegisterPrefab("Prefabs/Global/IABAndroidManager", () => { var go = new GameObject("IABAndroidManager"); Add<IABAndroidManager>(go); return go; });
		Engine.RegisterPrefab("Prefabs/Global/menuController", () =>
		{
			var go = new GameObject("menuController");
			Add<mainMenuController>(go);
			// A 60-second menu clip on the AudioSource that mainMenuController plays each time
			// scene 1 loads.
			Add<AudioSource>(go).clip = Clip("menuMusic", 60);
			return go;
		});
		Engine.RegisterPrefab("Atlases/Prefabs/menuAtlas5", () => { var go = new GameObject("menuAtlas5"); Add<UIAtlas>(go); return go; });
		foreach (string t in new[] { "play-button", "buy", "Unlocked", "LevelUnlocked", "Locked", "BuyL2", "BuyL3", "BuyL4", "BuyL5", "BuyL6", "BuyL7", "BuyL8" })
		{
			// Copy for the closure; each StoreUI path serves a texture of the same name.
			string name = t;
			Engine.RegisterPrefab("StoreUI/" + name, () => Texture(name));
		}
		Engine.RegisterPrefab("chaching", () => Clip("chaching", 1));
		// The five-star break is told from the pause page by this clip being there.
		Engine.RegisterPrefab("Steam Whistle", () => Clip("Steam Whistle", 2));
		foreach (string clip in new[] { "Dragon/dragon 1", "Dragon/dragonRoar", "Dragon/Medusa" })
		{
			string path = clip;
			// Substring(7) drops Dragon/, which is seven characters, so Dragon/dragonRoar gives a
			// clip named dragonRoar.
			Engine.RegisterPrefab(path, () => Clip(path.Substring(7), 2));
		}
		// Level prefabs come last; RegisterLevelPrefabs loads some of its own at once.
		RegisterLevelPrefabs();
	}

	// ---- scene 0: splash -------------------------------------------------------------------------------------------

	static void Splash()
	{
		MainCamera(0, 0, -10, 5);
		GameObject cam;
		GameObject anchor = UiRoot("UIRoot", 0, out cam);
		Add<UIAspectRatio>(cam.transform.parent.gameObject);
		Sprite("logo", Make("Panel", anchor), 0, 0, 400, "tvLogo", false);
		// This GUITexture starts at zero scale.
		Gui("miroriaSplash", null, 0.5f, 0.5f, 0.6f, 0.3f, 0).transform.localScale = Vector3.zero;
		Add<tvSplash>(Make("tvSplash", null));
		GameObject reports = Make("installReports", null);
		Add<AppsFireConnect>(reports);
		Add<FADConnect>(reports);
	}

	// ---- scene 1: menu, store and bag ------------------------------------------------------------------------------

	static readonly string[] levelNames = { "level-one", "greatwall", "tiananmen", "level_four", "level_five", "level_six", "level_seven", "level_eight" };

	static void Menu()
	{
		MainCamera(0, 0, -10, 5);
		Add<singletonController>(Make("singletonController", null));
		Add<GuiRatioFixerMenu>(Make("ratioFixerMenu", null));

		GameObject cam;
		GameObject anchor = UiRoot("UIRoot", 0, out cam);
		Add<UIAspectRatio>(cam.transform.parent.gameObject);
		Add<consumableDrag>(cam);
		Sprite("Cursor", cam, 0, 0, 1, null, false);
		Label("storeSectionLabel", anchor, 0, 300, "Store");
		// The bag panel starts at local x 800 under UIRoot/Camera/Anchor. mainMenuController
		// slides it to 0 when a level is chosen and back to 800 when leaving.
		BagPanel(anchor, 800);
		GameObject credits = Make("uipanel_credits", anchor);
		Button("creditsBack", credits, 250, 400, 80, 60);

		// levelController starts at world x 0, which mainMenuController reads as the level screen
		// showing.
		GameObject levels = Make("levelController", null);
		GameObject screen = Make("levelscreen", levels);
		for (int i = 0; i < 8; i++)
		{
			// Four columns at x 0.2 to 0.8: levels 1 to 4 in the row at 0.7 and levels 5 to 8 at
			// 0.5. The names follow levelNames, which mainMenuController matches against each
			// press.
			GameObject level = Gui(levelNames[i], screen, 0.2f + 0.2f * (i % 4), i < 4 ? 0.7f : 0.5f, 0.15f, 0.1f, 1);
			// Each lock, levelLock1 to levelLock8, is a child of its level at z -1.
			Gui("levelLock" + (i + 1), level, 0.35f, 0.35f, 0.3f, 0.3f, -1);
		}
		Gui("playButton", screen, 0.5f, 0.25f, 0.3f, 0.1f, 1);

		// The store starts at x 2; mainMenuController handles store presses only once its x is 0.
		GameObject store = Make("storeController", null, new Vector3(2, 0, 0), Vector3.one);
		GameObject scroll = Make("storeScrollController", store);
		GameObject items = Make("itemsController", scroll);
		Gui("BuySlots", items, 0.5f, 0.8f, 0.15f, 0.1f, 1);
		string[] packs = { "Cons_FoodPack", "Cons_HardHatPack", "Cons_BalloonPack", "Cons_UltimatePack" };
		for (int i = 0; i < 4; i++) Gui(packs[i], items, 0.2f + 0.2f * i, 0.6f, 0.15f, 0.1f, 1);
		GameObject storeLabels = Make("uipanel_storeLabels", items);
		Label("foodCount", storeLabels, 0.2f, 0.55f, "x 0");
		Label("hatCount", storeLabels, 0.4f, 0.55f, "x 0");
		Label("balloonCount", storeLabels, 0.6f, 0.55f, "x 0");
		GameObject asia = Make("levelsController", scroll), europe = Make("levelsEuropeController", scroll);
		for (int i = 0; i < 4; i++)
		{
			// i = 0 gives BuyL1 in the Asia row and BuyL5 in the Europe row.
			Gui("BuyL" + (i + 1), asia, 0.2f + 0.2f * i, 0.4f, 0.15f, 0.1f, 1);
			Gui("BuyL" + (i + 5), europe, 0.2f + 0.2f * i, 0.2f, 0.15f, 0.1f, 1);
		}
	}

	/// <summary>The consumables bag: three item stores with counts, four slots and the panel's buttons.</summary>
	static GameObject BagPanel(GameObject anchor, float x)
	{
		// Three stores at x -200, 0 and 200 with counts below them, four slot holders at -240,
		// -80, 80 and 240, and four buttons along the bottom.
		GameObject panel = Make("uipanel_dragCons", anchor, x, 0);
		string[] stores = { "foodStore", "hatStore", "balloonStore" }, icons = { "roll", "hat", "balloonIcon" }, counts = { "foodCount", "hatCount", "balloonCount" };
		// The atlas prefab must already be registered, which Register does before any scene is
		// built.
		UIAtlas atlas = ((GameObject)Resources.Load("Atlases/Prefabs/menuAtlas5")).GetComponent<UIAtlas>();
		for (int i = 0; i < 3; i++)
		{
			Sprite(stores[i], panel, -200 + 200 * i, 250, 100, icons[i], true).atlas = atlas;
			Label(counts[i], panel, -200 + 200 * i, 180, "x 0");
		}
		for (int i = 0; i < 4; i++)
		{
			// Each slot holder has a Collider, a background sprite, an icon sprite and itemSlot.
			GameObject slot = Make("slotHolder" + (i + 1), panel, new Vector3(-240 + 160 * i, 0, 0), new Vector3(120, 120, 1));
			Add<Collider>(slot);
			Sprite("background", slot, 0, 0, 1, "bag_locked", false);
			Sprite("icon", slot, 0, 0, 1, null, false);
			Add<itemSlot>(slot);
		}
		Button("reset", panel, -200, -250, 120, 80);
		Button("consPlayButton", panel, 0, -250, 120, 80);
		Button("consStoreButton", panel, 200, -250, 120, 80);
		Button("consBackButton", panel, 0, -380, 120, 80);
		return panel;
	}

	// ---- scene 2: loading screen -----------------------------------------------------------------------------------

	static void Loading()
	{
		MainCamera(0, 0, -10, 5);
		GameObject cam;
		GameObject anchor = UiRoot("UIRoot", 0, out cam);
		// loadingScreenController gets its two labels through its fields and does not look them
		// up.
		loadingScreenController loading = Add<loadingScreenController>(Make("loadingScreenController", null));
		loading.loading = Label("loading", anchor, 0, 0, "Loading...");
		loading.tips = Label("tips", anchor, 0, -200, "");
	}
}
