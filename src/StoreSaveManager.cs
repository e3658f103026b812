/*
 * Holds game-wide store state in static fields: Awake loads UI textures and unlock and star flags
 * from PlayerPrefs, then keeps the object alive across scenes. After each scene load, OnEnable
 * rereads the consumable counts, pushes them to the scene's drag list and asks each bag slot to
 * show its lock state, choosing store or game-level UI by scene index. itemSlot changes the counts
 * and slotValues in between, and playSoundFromCam plays clips through the current main camera.
 */
using UnityEngine;

public class StoreSaveManager : MonoBehaviour {
    /// <summary>
    /// Lock codes: 0 means locked and any other value unlocked, as itemSlot.getSlotLockStatus
    /// tests; index 0 is bag slot 1 or level 1.
    /// </summary>
    public static int[] lockCode_bagSlots = new int[4], lockCode_levels = new int[8];
    /// <summary>
    /// Star flags per level, index 0 for level 1, read from PlayerPrefs; a key never saved reads as
    /// 0.
    /// </summary>
    public static int[] fiveStar_levels = new int[8], fourStar_levels = new int[8];
    public static Texture2D tex2d_unlockedSlot,
                            tex2d_bagSlotLocked,
                            tex2d_level2Locked,
                            tex2d_level3Locked,
                            tex2d_level4Locked,
                            tex2d_level5Locked,
                            tex2d_level6Locked,
                            tex2d_level7Locked,
                            tex2d_level8Locked,
                            tex2d_playButton,
                            tex2d_buyButton,
                            tex2d_levelUnlockedSlot;


    /// <summary>
    /// Filled only when the store scene (index 1) is enabled; elsewhere it keeps whatever the last
    /// store visit left in it.
    /// </summary>
    public static GUITexture[] guiTex_levelLocks = new GUITexture[8];
    /// <summary>
    /// Owned item counts; itemSlot takes one away when an item goes into a bag slot and gives it
    /// back when the item leaves.
    /// </summary>
    public static int foodStoreCount = 0,
                        hatStoreCount = 0,
                        balloonStoreCount = 0;

    public static bool gameCenterAvailable = false;
	public static bool isLevelTransition = false;

    
    /// <summary>
    /// Item held by a bag slot; itemSlot.updatePowerUpArray maps sprite roll to Food, balloonIcon
    /// to Balloon, hat to HardHat and anything else to None.
    /// </summary>
    public enum powerUpValues
    {
        None = 0,
        Food = 1,
        Balloon = 2,
        HardHat = 3
    }

    /// <summary>
    /// Written only for slots whose object name ends in (unlocked), so a locked slot keeps its old
    /// value.
    /// </summary>
    public static powerUpValues[] slotValues = new powerUpValues[4];  //index values are 0, 1, 2, 3

    public static appleLoader appleLoaderInstance;
    public static GUITexture appleBg;
    /// <summary>
    /// Scene index that loadingScreenController loads one frame after the loading screen starts.
    /// </summary>
    public static int levelToLoad = 0;

    public static AudioClip  audClip_chaChing;
	public static AudioSource audSrc_mainCam;
	

    void Awake()
    { 
		// Needs a camera tagged MainCamera in the first scene that has this object. That camera goes
		// with its scene, so playSoundFromCam takes the current scene's main camera again.
		audSrc_mainCam = Camera.main.GetComponent<AudioSource> ();
		audClip_chaChing = (AudioClip) Resources.Load("chaching");
		

        tex2d_playButton = (Texture2D)Resources.Load("StoreUI/play-button");
        tex2d_buyButton = (Texture2D)Resources.Load("StoreUI/buy");
        tex2d_unlockedSlot = (Texture2D)Resources.Load("StoreUI/Unlocked");
        tex2d_levelUnlockedSlot = (Texture2D)Resources.Load("StoreUI/LevelUnlocked");
        tex2d_bagSlotLocked = (Texture2D)Resources.Load("StoreUI/Locked");
        tex2d_level2Locked = (Texture2D)Resources.Load("StoreUI/BuyL2");
        tex2d_level3Locked = (Texture2D)Resources.Load("StoreUI/BuyL3");
        tex2d_level4Locked = (Texture2D)Resources.Load("StoreUI/BuyL4");
        tex2d_level5Locked = (Texture2D)Resources.Load("StoreUI/BuyL5");
        tex2d_level6Locked = (Texture2D)Resources.Load("StoreUI/BuyL6");
        tex2d_level7Locked = (Texture2D)Resources.Load("StoreUI/BuyL7");
        tex2d_level8Locked = (Texture2D)Resources.Load("StoreUI/BuyL8");

        // Bag slots 1 and 2 are always unlocked; slots 3 and 4 read 0, so locked, until their key
        // is saved as nonzero.
        lockCode_bagSlots[0] = 1;
        lockCode_bagSlots[1] = 1;
        lockCode_bagSlots[2] = PlayerPrefs.GetInt("BagSlot2");
        lockCode_bagSlots[3] = PlayerPrefs.GetInt("BagSlot3");

        // Level 1 is always open; the other levels follow their Unlock keys in the same way.
        lockCode_levels[0] = 1;
        lockCode_levels[1] = PlayerPrefs.GetInt("Unlock Level2");
        lockCode_levels[2] = PlayerPrefs.GetInt("Unlock Level3");
        lockCode_levels[3] = PlayerPrefs.GetInt("Unlock Level4");
        lockCode_levels[4] = PlayerPrefs.GetInt("Unlock Level5");
        lockCode_levels[5] = PlayerPrefs.GetInt("Unlock Level6");
        lockCode_levels[6] = PlayerPrefs.GetInt("Unlock Level7");
        lockCode_levels[7] = PlayerPrefs.GetInt("Unlock Level8");

        fiveStar_levels[0] = PlayerPrefs.GetInt("5 Star Rating - 1");
        fiveStar_levels[1] = PlayerPrefs.GetInt("5 Star Rating - 2");
        fiveStar_levels[2] = PlayerPrefs.GetInt("5 Star Rating - 3");
        fiveStar_levels[3] = PlayerPrefs.GetInt("5 Star Rating - 4");
        fiveStar_levels[4] = PlayerPrefs.GetInt("5 Star Rating - 5");
        fiveStar_levels[5] = PlayerPrefs.GetInt("5 Star Rating - 6");
        fiveStar_levels[6] = PlayerPrefs.GetInt("5 Star Rating - 7");
        fiveStar_levels[7] = PlayerPrefs.GetInt("5 Star Rating - 8");

        fourStar_levels[0] = PlayerPrefs.GetInt("4 Star Rating - 1");
        fourStar_levels[1] = PlayerPrefs.GetInt("4 Star Rating - 2");
        fourStar_levels[2] = PlayerPrefs.GetInt("4 Star Rating - 3");
        fourStar_levels[3] = PlayerPrefs.GetInt("4 Star Rating - 4");
        fourStar_levels[4] = PlayerPrefs.GetInt("4 Star Rating - 5");
        fourStar_levels[5] = PlayerPrefs.GetInt("4 Star Rating - 6");
        fourStar_levels[6] = PlayerPrefs.GetInt("4 Star Rating - 7");
        fourStar_levels[7] = PlayerPrefs.GetInt("4 Star Rating - 8");

        
        
        // Keeps this object across scene loads, so OnLevelWasLoaded runs again in every scene that
        // follows.
        DontDestroyOnLoad(gameObject);


    }
    
    /// <summary>
    /// Refreshes per-scene UI from the saved counts. Scene 1 is the store and any index above 2 is
    /// a game level; indices 0 and 2 match neither branch, so nothing is refreshed there.
    /// </summary>
    void OnEnable()
    {
        if (Application.loadedLevel == 1)  //if the level loaded is the store
        {

            // Each lookup needs this exact hierarchy; if levelController or a child is missing,
            // the chained call throws and the rest of OnEnable is skipped.
            guiTex_levelLocks[0] = GameObject.Find("levelController").transform.Find("levelscreen/level-one/levelLock1").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[1] = GameObject.Find("levelController").transform.Find("levelscreen/greatwall/levelLock2").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[2] = GameObject.Find("levelController").transform.Find("levelscreen/tiananmen/levelLock3").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[3] = GameObject.Find("levelController").transform.Find("levelscreen/level_four/levelLock4").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[4] = GameObject.Find("levelController").transform.Find("levelscreen/level_five/levelLock5").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[5] = GameObject.Find("levelController").transform.Find("levelscreen/level_six/levelLock6").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[6] = GameObject.Find("levelController").transform.Find("levelscreen/level_seven/levelLock7").gameObject.GetComponent<GUITexture>();
            guiTex_levelLocks[7] = GameObject.Find("levelController").transform.Find("levelscreen/level_eight/levelLock8").gameObject.GetComponent<GUITexture>();
			

            // Counts come from PlayerPrefs, so in-memory changes not saved under these keys are
            // replaced here.
            foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
            hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
            balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");

            ///we need to update the array first

            GameObject dragConsGO = GameObject.Find("UIRoot").transform.Find("Camera/Anchor/uipanel_dragCons").gameObject;
            consumableDrag.populateConsumables(new int[] { foodStoreCount, hatStoreCount, balloonStoreCount });
            // i runs from 1 to 4 for the four holders; each one gets its own name as placement,
            // which getSlotLockStatus maps to its lock index. DontRequireReceiver lets a holder
            // without that method pass silently.
            for (int i = 1; i < 5; i++)
            {
                dragConsGO.transform.Find("slotHolder" + i).SendMessage("getSlotLockStatus", "slotHolder" + i, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Application.loadedLevel > 2)  //if it's a game level
        {
            
            

            foodStoreCount = PlayerPrefs.GetInt("foodStoreCount");
            hatStoreCount = PlayerPrefs.GetInt("hatStoreCount");
            balloonStoreCount = PlayerPrefs.GetInt("balloonStoreCount");

            GameObject dragConsGO = GameObject.Find("Chin Meter").transform.Find("Camera/Drag Cons Anchor/uipanel_dragCons").gameObject;
            // Does the same refresh as the store branch, but against the Chin Meter hierarchy and
            // the in-game drag list.
            ConsumableDragInGame.populateConsumables(new int[] { foodStoreCount, hatStoreCount, balloonStoreCount });
            for (int i = 1; i < 5; i++)
            {
                dragConsGO.transform.Find("slotHolder" + i).SendMessage("getSlotLockStatus", "slotHolder" + i, SendMessageOptions.DontRequireReceiver);
            }
        }
    }


    /// <summary>
    /// This object lives through scene loads, so each new scene gets its counts and slot locks here.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        OnEnable();
    }

    void OnDisable()
    {
		
    }
	
	/// <summary>
	/// One AudioSource serves every call, so a new clip replaces and restarts whatever that camera
	/// was playing; volume and loop are set before Play so they apply to this clip.
	/// </summary>
	public static void playSoundFromCam(AudioClip clip, float vol, bool isLoop){

		StoreSaveManager.audSrc_mainCam = Camera.main.GetComponent<AudioSource> ();
		StoreSaveManager.audSrc_mainCam.clip = clip;
		StoreSaveManager.audSrc_mainCam.volume = vol;
		StoreSaveManager.audSrc_mainCam.loop = isLoop;
		StoreSaveManager.audSrc_mainCam.Play();
	}
}
