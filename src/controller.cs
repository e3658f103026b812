using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class controller : MonoBehaviour {
    
    public GameObject[] objectsToDrop;
    public GameObject sosumi;
    public GameObject sosumiParent;
    public GameObject ropeRootNode;
    public GameObject ropeLevelNode;
    public GameObject meshSosumi;
    public GameObject bagSlot;
    
    /// <summary>
    /// Hit-tested through the camera's GUILayer as "pauseButton" in the Normal state; Start makes
    /// it more transparent, and the results and high-next code slide it to viewport x 1.4 and back
    /// to 0.93.
    /// </summary>
    public GUITexture pauseButton;
    
    /// <summary>
    /// Body textures for the character mesh: regularSuit is restored after each power move, and
    /// bruceLeeShieldActivate picks one of the others by level (bruceLeeSuit below whatLevel 7,
    /// then queensGuardSuit, mimeSuit, herculesSuit and popeSuit for 7 to 10).
    /// </summary>
    public Texture2D regularSuit;
    public Texture2D bruceLeeSuit;
    public Texture2D queensGuardSuit;
    public Texture2D mimeSuit;
    public Texture2D herculesSuit;
    public Texture2D popeSuit;
    
    /// <summary>
    /// slotLocked is applied to a slot background by the slotItem constructor whenever its stored
    /// lock code is not 1.
    /// </summary>
    public Texture2D slotLocked;
    public Texture2D slotUnlocked;
    
    /// <summary>
    /// Shown one after the other by readyGoAnim, each scaled in and then set back to zero scale
    /// after 1.5 s of real time.
    /// </summary>
    public GUITexture readyButton;
    public GUITexture goButton;
    
    public static GUITexture guiTex_bagSlot1;
    public static GUITexture guiTex_bagSlot2;
    public static GUITexture guiTex_bagSlot3;
    
    public bool maxLevel = true;
        
    /// <summary>
    /// Seconds between drops in FallingObjects. Start and levelStartInit both set a per-level base
    /// (2 on whatLevel 3 down to 1 on whatLevel 10), so a restart begins at the base again;
    /// increaseDropRate lowers it as height rises and never lets it go below 0.23.
    /// </summary>
    public float dropRate = 1.5f;
    public string productIdentifiers = string.Empty;
    
    /// <summary>
    /// Seconds playSound lets initialBGM play before switching to the looping level song; whatLevel
    /// 7 to 10 set it to 0 along with a null intro clip.
    /// </summary>
    public float initialIntro = 14.2f;
    
    private AudioClip soSimpoSong;
    private AudioClip loseClip;
    private AudioClip ropeSound;
    private AudioClip menuClick;
    private AudioClip audClip_ready;
    private AudioClip audClip_go;
    public static AudioClip bruceLeeEndSound;
    public static AudioClip mimePop;
    
    /// <summary>
    /// Music position stored when play is frozen, so readyGoAnim(1) can continue the song from the
    /// same point on resume.
    /// </summary>
    public float pausedClipPoint;
    
    public Font font_3gs;
    public Font font_iPhone;
    
    /// <summary>
    /// healthMeterNode is a child of healthMeter whose local z Update sets each frame to
    /// character.health clamped to 0..1.
    /// </summary>
    public static GameObject healthMeterNode;
    public static GameObject healthMeter;
    public static GameObject hatInstance;
    public static GameObject sosumiFg;
    public static GameObject sosumiBg;
    public static GameObject resultsPage;
    public static GameObject scoreController;
    public static GameObject balloonEffect;
    public static GameObject bgAddOn;
    public static GameObject inGameAlerts;
    public static GameObject fgFog;
    public static GameObject thisGameObject;
    public static GameObject pausedPage;
    
    /// <summary>
    /// Score label, rewritten every frame with the integer part of height.
    /// </summary>
    private UILabel scoreText;
    
    public GameObject buddhaShield;
    public static GameObject teaShield;
    public static GameObject smokeShield;
    public static GameObject greekShield;
    public static GameObject buddhaShieldMesh;
    
    
    public int objType;
    
    /// <summary>
    /// Captured once in Start; the drag handlers compare the pointer x with half the width to
    /// decide whether a vertical drag tilts the platform one way or the other.
    /// </summary>
    public static float screenWidth;
    public static float screenHeight;
    public static float screenWidthHalf;
    
    /// <summary>
    /// One pool for the whole scene, built in Start; static so static helpers such as resetSlot can
    /// return objects to it.
    /// </summary>
    public static objectRecycler recycleBin;
    /// <summary>
    /// Layer mask for the OverlapSphere run every frame of the BruceLee state; only bodies on these
    /// layers are pulled.
    /// </summary>
    public LayerMask explosionLayers;

    public GameObject bruceLeeDarkness;
    public GameObject bruceLeeShield;
    /// <summary>
    /// Accumulated platform rotation. Drags add to its z, clamp it to ±42 and then copy it onto the
    /// transform, so during a drag this field, not the transform, holds the angle; the power
    /// coroutines reload it from the transform when they finish.
    /// </summary>
    private Vector3 platformEulers;
    
    public static RuntimePlatform runTimePlatform;
    
    public GameObject bruceLeeEffect;
    public GameObject herculesEffect;
    public static GameObject bibleEffect;
    public GameObject queenGuardEffect;
    public GameObject popeEffect;
    
    /// <summary>
    /// Only the lengths of these clips are used, as the durations passed to the matching power-up
    /// coroutines (the dizzy one minus 0.25 s).
    /// </summary>
    public AnimationClip bruceLeeEffectAnim;
    public AnimationClip buddhaEffectAnim;
    public AnimationClip balloonEffectAnim;
    public AnimationClip dizzyAnim;
    
    /// <summary>
    /// thisAudioSource plays the level music and its time is saved on pause; ropeAudio holds the
    /// looping rope sound; menuAudio backs playMenuSound; sfxPlayer is muted on pause and unmuted
    /// by readyGoAnim.
    /// </summary>
    public static AudioSource thisAudioSource;
    /// <summary>
    /// The rope loop plays all the time once a run starts and is only muted or unmuted: the drag
    /// handlers unmute it while the vertical delta keeps changing and the Sound setting is 1.
    /// </summary>
    public static AudioSource ropeAudio;
    public static AudioSource menuAudio;
    public static AudioSource sfxPlayer;
    
    /// <summary>
    /// Pointer position from the previous frame and its change this frame; the y part of each delta
    /// is clamped to ±75 pixels before it drives the tilt.
    /// </summary>
    private Vector3 mousePos;
    private Vector3 mousePosDelta;
    
    private Vector2 touchPos;
    private Vector2 touchPosDelta;
    
    /// <summary>
    /// GUILayer of the main camera, used to hit-test GUITextures (the pause button) under the
    /// mouse.
    /// </summary>
    private GUILayer menuHit;
    
    private CameraFade cameraFadeInstance;
    
    private AudioClip initialBGM;
    
    /// <summary>
    /// Previous tilt step (mouse y delta divided by 3). A drag frame whose step differs from it
    /// unmutes the rope sound; the same step again mutes it, so the sound stops when the drag holds
    /// still.
    /// </summary>
    public float lastMouseYDelta;
    
    /// <summary>
    /// Read every frame by startBgScroll: the background sinks at 1.2 / bgSpeed units per second
    /// (0.6 with the default 2) and the foreground scroll clip plays at 0.7 × fgSpeed.
    /// </summary>
    public static float bgSpeed = 2f;
    public static float fgSpeed = 1f;
    
    /// <summary>
    /// Run flags shared by all repeating coroutines, which keep looping only while endGame is false
    /// and startGame is true. levelStartInit clears endGame and sets startGame; restartLevel sets
    /// endGame so the old loops end.
    /// </summary>
    public static bool endGame = false;
    public static bool startGame = false;
    
    /// <summary>
    /// True while a balloon is ready to use. The Balloon state starts the lift only while it is
    /// true and clears it at once; balloonEffectActivate sets it again if another balloon is still
    /// in a slot.
    /// </summary>
    public static bool balloonState = false;
    /// <summary>
    /// Makes the Dizzy state start its coroutines only once per run; levelStartInit clears it.
    /// </summary>
    public static bool dizzyState = false;
    
    /// <summary>
    /// Current score. heightCalc adds 1 per tick, powerUpHeightAndMeter tweens it up, and the star,
    /// best-score and results code compare it with scoreLevels.
    /// </summary>
    public static float height = 0f;
    
    /// <summary>
    /// Set the first frame the BruceLee state runs; while it is true the drag handlers ignore input
    /// and the pull runs every frame. levelStartInit clears it.
    /// </summary>
    public static bool bruceLee = false;
    /// <summary>
    /// Prefab arrays filled by loadStageArray in ip_init and wrapped into the itemProgression
    /// arrays that seed the pool.
    /// </summary>
    private GameObject[] stage1;
    private GameObject[] stage2;
    private GameObject[] stage3;
    private GameObject[] stage4;
    
    public GameObject[] powerUps;
    private GameObject[] foodItems;
    private GameObject[] zodiacItems;
    public GameObject[] gObj_bird;
    public GameObject[] gObj_birdBG;
    public GameObject[] obArrFireworks;
    public GameObject[] obArrFireworksBG;
    /// <summary>
    /// Attack object parked at x -100; dragonSpawn moves it in for each attack, and its name
    /// selects the Dragon, Medusa or Demon set of clips.
    /// </summary>
    public GameObject go_dragon;
    /// <summary>
    /// Background flock tweened across the sky by birdFlock; coroutineStopper stops it and pushes
    /// it 30 units back in z when the run ends.
    /// </summary>
    public GameObject go_birdBG;
    
    /// <summary>
    /// True while buddhaActivate runs: the character stops copying the platform rotation and the
    /// shield follows it in the Normal state.
    /// </summary>
    public static bool buddha = false;
    
    /// <summary>
    /// While true the slide animation is not played.
    /// </summary>
    public static bool takingDamage = false;
    
    private AudioClip dragonWarning;
    private AudioClip dragonRoar;
    
    public static AudioClip audClip_alertSound;
    
    /// <summary>
    /// 0 selects mouse controls and 1 touch controls; Start sets it from the runtime platform, and
    /// any platform outside both lists keeps the previous value (0 at first load).
    /// </summary>
    public static int platform = 0;
    
    /// <summary>
    /// Highest stage whose pooled items can be handed out, since getNextFreeObject only picks
    /// entries with stage ≤ currentStage. Starts at 1 each run; heightCalc raises it to 2 above
    /// height 3000, 3 above 5500 and 4 above 8500.
    /// </summary>
    public static int currentStage = 1;
    
    /// <summary>
    /// Heights for the 2nd to 5th star, set per level in Start; for example whatLevel 3 uses 1250,
    /// 2500, 4250 and 6000.
    /// </summary>
    public static float[] scoreLevels = new float[4];
    
    /// <summary>
    /// True while powerUpHeightAndMeter's tween is writing height; heightCalc skips its own
    /// increment meanwhile.
    /// </summary>
    public static bool isHeightAnimating = false;
    
    public void ip_init(){
        // Scene indexes 3 to 10 choose stage-1 sets "1-1" to "1-8", so later levels draw from more
        // stage-1 prefab groups; the stage 2 to 4, zodiac and food sets are the same on every
        // level. whatLevel must already be set, which Start does before calling this.
        if(whatLevel == 3){
            stage1 = loadStageArray("1-1");
            
        }
        else if(whatLevel == 4){
            stage1 = loadStageArray("1-2");
            
        }
        else if(whatLevel == 5){
            stage1 = loadStageArray("1-3");
            
        }
        else if(whatLevel == 6){
            stage1 = loadStageArray("1-4");
            
        }
        else if(whatLevel == 7){
            stage1 = loadStageArray("1-5");
        }
        else if(whatLevel == 8){
            stage1 = loadStageArray("1-6");
        }
        else if(whatLevel == 9){
            stage1 = loadStageArray("1-7");
        }
        else if(whatLevel == 10){
            stage1 = loadStageArray("1-8");
        }
        
        // Each whatLevel branch above fills stage1; stage1.Length below is read with whatever that
        // branch loaded.
        stage2 = loadStageArray("2");
        stage3 = loadStageArray("3");
        stage4 = loadStageArray("4");
        zodiacItems = loadStageArray("CNY");
        foodItems = loadStageArray("Food");
        
        // Each prefab is wrapped with the number it is later requested under and its stage: stage
        // lists use 11 with stages 1 to 4, then power-ups 18, food 23, zodiac 24, foreground birds
        // 26, background birds 29, fireworks 30 and 31, all at stage 1. These are the numbers the
        // spawners pass to getNextFreeObject.
        stage1_ip = new objectRecycler.itemProgression[stage1.Length];
        stage2_ip = new objectRecycler.itemProgression[stage2.Length];
        stage3_ip = new objectRecycler.itemProgression[stage3.Length];
        stage4_ip = new objectRecycler.itemProgression[stage4.Length];
        powerUps_ip = new objectRecycler.itemProgression[powerUps.Length];
        foodItems_ip = new objectRecycler.itemProgression[foodItems.Length];
        zodiacItems_ip = new objectRecycler.itemProgression[zodiacItems.Length];
        flockOfBirds_ip = new objectRecycler.itemProgression[gObj_bird.Length];
        flockOfBirdsBG_ip = new objectRecycler.itemProgression[gObj_birdBG.Length];
        fireworks_ip = new objectRecycler.itemProgression[obArrFireworks.Length];
        fireworksBG_ip = new objectRecycler.itemProgression[obArrFireworksBG.Length];
        
        for(int i = 0; i < stage1.Length; i++){
            stage1_ip[i] = new objectRecycler.itemProgression(stage1[i], 11, 1);
        }
        for(int i = 0; i < stage2.Length; i++){
            stage2_ip[i] = new objectRecycler.itemProgression(stage2[i], 11, 2);
        }
        for(int i = 0; i < stage3.Length; i++){
            stage3_ip[i] = new objectRecycler.itemProgression(stage3[i], 11, 3);
        }
        for(int i = 0; i < stage4.Length; i++){
            stage4_ip[i] = new objectRecycler.itemProgression(stage4[i], 11, 4);
        }
        for(int i = 0; i < powerUps.Length; i++){
            powerUps_ip[i] = new objectRecycler.itemProgression(powerUps[i], 18, 1);
        }
        for(int i = 0; i < foodItems.Length; i++){
            foodItems_ip[i] = new objectRecycler.itemProgression(foodItems[i], 23, 1);
        }
        for(int i = 0; i < zodiacItems.Length; i++){
            zodiacItems_ip[i] = new objectRecycler.itemProgression(zodiacItems[i], 24, 1);
        }
        for(int i = 0; i < gObj_bird.Length; i++){
            flockOfBirds_ip[i] = new objectRecycler.itemProgression(gObj_bird[i], 26, 1);
        }
        for(int i = 0; i < gObj_birdBG.Length; i++){
            flockOfBirdsBG_ip[i] = new objectRecycler.itemProgression(gObj_birdBG[i], 29, 1);
        }
        for(int i = 0; i < obArrFireworks.Length; i++){
            fireworks_ip[i] = new objectRecycler.itemProgression(obArrFireworks[i], 30, 1);
        }
        for(int i = 0; i < obArrFireworksBG.Length; i++){
            fireworksBG_ip[i] = new objectRecycler.itemProgression(obArrFireworksBG[i], 31, 1);
        }
    }
    
    public objectRecycler.itemProgression[] fireworks_ip;
    public objectRecycler.itemProgression[] fireworksBG_ip;
    public objectRecycler.itemProgression[] stage1_ip;
    public objectRecycler.itemProgression[] stage2_ip;
    public objectRecycler.itemProgression[] stage3_ip;
    public objectRecycler.itemProgression[] stage4_ip;
    public objectRecycler.itemProgression[] powerUps_ip;
    public objectRecycler.itemProgression[] foodItems_ip;
    public objectRecycler.itemProgression[] zodiacItems_ip;
    public objectRecycler.itemProgression[] flockOfBirds_ip;
    public objectRecycler.itemProgression[] flockOfBirdsBG_ip; 
    
    public GameObject[] loadStageArray(string index){
        // Loads every GameObject under one Resources folder and, for stage keys, keeps prefabs
        // whose names contain both a level tag "L<n>" and a stage tag "S<n>". Because && binds
        // tighter than ||, each clause is one pair: "1-3" keeps S1 names with L1, L2 or L3. From
        // "1-6" on the set is L1 to L4 plus that key's own level, so "1-7" takes L1–L4 and L7.
        // Stages 2 to 4 take only L1, and "CNY" and "Food" take the whole folder.
        IEnumerable<Object> loaded = null;
        switch(index){
        case "1-1" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1"));
            break;
        case "1-2" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1"));
            break;
        case "1-3" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1"));
            break;
        case "1-4" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1") || 
                                              i.name.Contains("L4") && i.name.Contains("S1"));
            break;
        case "1-5" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1") || 
                                              i.name.Contains("L4") && i.name.Contains("S1") || i.name.Contains("L5") && i.name.Contains("S1"));
            break;
        case "1-6" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1") || 
                                              i.name.Contains("L4") && i.name.Contains("S1") || i.name.Contains("L6") && i.name.Contains("S1"));
            break;
        case "1-7" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1") || 
                                              i.name.Contains("L4") && i.name.Contains("S1") || i.name.Contains("L7") && i.name.Contains("S1"));
            break;
        case "1-8" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 1", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S1") || i.name.Contains("L2") && i.name.Contains("S1") || i.name.Contains("L3") && i.name.Contains("S1") || 
                                              i.name.Contains("L4") && i.name.Contains("S1") || i.name.Contains("L8") && i.name.Contains("S1"));
            break;
        case "2" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 2", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S2"));
            break;
        case "3" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 3", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S3"));
            break;
        case "4" : 
            loaded = Resources.LoadAll("Prefabs/New Falling Objects/Stage 4", typeof(GameObject)).Where(i => i.name.Contains("L1") && i.name.Contains("S4"));
            break;
        case "CNY" : 
            loaded = Resources.LoadAll("Prefabs/New Zodiac Items", typeof(GameObject));
            break;
        case "Food" : 
            loaded = Resources.LoadAll("Prefabs/New Food Power Ups", typeof(GameObject));
            break;
        }
        
        // ToArray runs the query once; each element is then cast to GameObject, the type LoadAll
        // was asked for.
        Object[] obj = loaded.ToArray();
        
        GameObject[] gArray = new GameObject[obj.Count()];
        for(int i = 0; i < obj.Count(); i++){
            gArray[i] = (GameObject) obj[i];
        }
        return gArray;
    }
    
    
    //Item placement structure
    public static slotItem[] itemsInSlot = new slotItem[4];
    
    /// <summary>
    /// Opens a locked slot as an empty usable one with the given background texture; item and
    /// isPurchase are left as they were.
    /// </summary>
    public static void unLockingSlot(int i, Texture2D newTexture){
        itemsInSlot[i].backGround.renderer.material.mainTexture = newTexture;
        itemsInSlot[i].type = 0;
        itemsInSlot[i].available = true;
        itemsInSlot[i].isLocked = false;
    }
    
    /// <summary>
    /// Empties a slot and hands its current item back to the pool, which also detaches it from the
    /// slot background; levelStartInit calls this on restart for every unlocked slot.
    /// </summary>
    public static void resetSlot(int index){
        itemsInSlot[index].type = 0;
        itemsInSlot[index].available = true;
        itemsInSlot[index].isLocked = false;
        itemsInSlot[index].isPurchase = false;
        recycleBin.freeObjectInRecycler(itemsInSlot[index].item);
    }
    
    /// <summary>
    /// Returns the lowest slot index that is unlocked and empty, or -1 when all four are locked or
    /// filled; the BruceLee state uses the -1 case to switch collisions between layers 23 and 17
    /// off.
    /// </summary>
    public static int slotAvailable(){
        int index = -1;
        for(int a = 0; a < 4; a++){
            if(!itemsInSlot[a].isLocked){
                if(itemsInSlot[a].available){
                    index = a;
                    break;
                }
            }
        }
        return index;
    }
    
    /// <summary>
    /// Scans from slot 3 down and returns the highest-index filled slot whose type is t (1 hat, 2
    /// balloon, 3 food, as set by the slot helpers below), or -1 if none. Empty slots are skipped
    /// even when their type field is stale.
    /// </summary>
    public static int findTypeInSlot(int t){
        int index = -1;
        for(int a = 3; a >= 0; a--){
            if(!itemsInSlot[a].available && itemsInSlot[a].type == t){
                index = a;
                break;
            }
        }
        return index;
    }
    
    //Utility functions to push items to each slot
    private void setBalloonToslot(GameObject target, Vector3 pos, slotItem slot) {
        // Shows the pre-made slot balloon in a slot: its Effect child is hidden, the slot records
        // type 2 and becomes unavailable, balloonState is raised so the Balloon state can fire,
        // and the object is parented to the slot background and made kinematic so it moves with
        // the slot when the slot tweens instead of falling.
        target.SetActiveRecursively(true);
        target.transform.position = pos;
        target.transform.Find("Effect").gameObject.SetActiveRecursively(false);
        slot.addGameObject(target, 2, false);
        balloonState = true;
        slot.isPurchase = true;
        target.transform.parent = slot.backGround.transform;
        target.rigidbody.isKinematic = true;
    }
    
    /// <summary>
    /// Same steps as the balloon helper with type 3, and without touching balloonState.
    /// </summary>
    private void setFoodToSlot(GameObject target, Vector3 pos, slotItem slot) {
        target.SetActiveRecursively(true);
        target.transform.position = pos;
        target.transform.Find("Effect").gameObject.SetActiveRecursively(false);
        slot.addGameObject(target, 3, false);
        slot.isPurchase = true;
        target.transform.parent = slot.backGround.transform;
        target.rigidbody.isKinematic = true;
    }
    
    /// <summary>
    /// Same steps with type 1; on first start levelStartInit wears the first hat instead of calling
    /// this for it.
    /// </summary>
    private void setHatToSlot(GameObject target, Vector3 pos, slotItem slot){
        target.SetActiveRecursively(true);
        target.transform.position = pos;
        target.transform.Find("Effect").gameObject.SetActiveRecursively(false);
        slot.addGameObject(target, 1, false);
        slot.isPurchase = true;
        target.transform.parent = slot.backGround.transform;
        target.rigidbody.isKinematic = true;
    }
    
    /// <summary>
    /// One pre-made object per slot index for each item kind, created in Start; slot a always uses
    /// index a, so two slots never share an object.
    /// </summary>
    private GameObject[] slotFoodArray = new GameObject[4];
    
    private GameObject[] slotHatArray = new GameObject[4];
    
    private GameObject[] slotBalloonArray = new GameObject[4];

    /// <summary>
    /// Aspect ≤ 5/8 is a tall portrait screen, for example 9:16 = 0.5625; the camera then shows
    /// more (orthographic size 18) and the backdrop is moved, and on whatLevel 10 stretched, to
    /// cover the extra height.
    /// </summary>
    void Start () {
        //Initial Screen setup
        whatLevel = Application.loadedLevel; 
        // Application.loadedLevel has just been copied into whatLevel; everything below branches
        // on it, with scenes 3 to 10 being the playable levels.
        if (Camera.main.aspect <= (5f / 8f)) {
            Camera.main.orthographicSize = 18;
            if (whatLevel != 10) {
                GameObject.Find("BG_Stars").transform.position = new Vector3(0f, 2f, 6f);
            }
            else {
                GameObject iPadStretch = GameObject.Find("BG_Heaven");
                iPadStretch.transform.position = new Vector3(0f, 2f, 6f);
                iPadStretch.transform.localScale = new Vector3(2.15f, 2.13f, 0f);
            }
        }
        
        // UI objects are looked up by their full hierarchy path; Find returns null for a renamed
        // or moved object, and the first member call on it then throws.
        dragConsPanel = GameObject.Find("Chin Meter/Camera/Drag Cons Anchor/uipanel_dragCons");
        
        leftWall = GameObject.Find("leftWall");
        rightWall = GameObject.Find("rightWall");
        
        pausedPage = GameObject.Find("Chin Meter/Camera/Pause Anchor");
        // The pause page starts hidden. soundCache mirrors the Sound preference, and every play
        // helper in this class plays only when it equals 1.
        pausedPage.SetActiveRecursively(false);
        soundCache = PlayerPrefs.GetInt("Sound");
        
        resultsScoreAnchor = GameObject.Find("Chin Meter/Camera/Results Anchor");
        resultsMenu_score = resultsScoreAnchor.transform.Find("score text").GetComponent<UILabel>();
        resultsMenu_bestScore = resultsScoreAnchor.transform.Find("best score text").GetComponent<UILabel>();
        // An exact 0.75 ratio, such as 768×1024, moves both results score labels to local x 84.5.
        if(((float)Screen.width/(float)Screen.height) == 0.75f) {
            resultsMenu_score.transform.localPosition = new Vector3(84.5f, resultsMenu_score.transform.localPosition.y, resultsMenu_score.transform.localPosition.z);
            resultsMenu_bestScore.transform.localPosition = new Vector3(84.5f, resultsMenu_bestScore.transform.localPosition.y, resultsMenu_bestScore.transform.localPosition.z);
        }
        
        highNext_nextLevelButton = GameObject.Find("Chin Meter/Camera/High Next Anchor/Panel/Next Level(Button)");
        highNext_nextLevel = GameObject.Find("Chin Meter/Camera/High Next Anchor/Panel/Next Level(Label)");
        highNext_mainMenuButton = GameObject.Find("Chin Meter/Camera/High Next Anchor/Panel/Main Menu(Button)");
        
        chinMeterPanel = GameObject.Find("Chin Meter/Camera/Chin Meter Anchor/Panel");
        
        scoreText = GameObject.Find("Chin Meter/Camera/Score Anchor/Panel/score").GetComponent<UILabel>();
        
        star1 = GameObject.Find("resultsPageController/1 Star").guiTexture;
        star2 = GameObject.Find("resultsPageController/2 Star").guiTexture;
        star3 = GameObject.Find("resultsPageController/3 Star").guiTexture;
        star4 = GameObject.Find("resultsPageController/4 Star").guiTexture;
        star5 = GameObject.Find("resultsPageController/5 Star").guiTexture;
        
        // Static handle to this object so the static powerUpHeightAndMeter can aim iTween
        // callbacks at it.
        thisGameObject = this.gameObject;
        
        darkScreenPanel = GameObject.Find("Chin Meter/Camera/Dark Screen Anchor/Dark Screen");
        highNextPanel = GameObject.Find("Chin Meter/Camera/High Next Anchor/Panel");
        
        fb_Button = GameObject.Find("Chin Meter/Camera/Social Anchor/Panel/fb_Submit");
        tw_Button = GameObject.Find("Chin Meter/Camera/Social Anchor/Panel/twitter_Submit");
        fb_Button.SetActiveRecursively(false);
        tw_Button.SetActiveRecursively(false);
        
        mm_Button = GameObject.Find("Chin Meter/Camera/Social Anchor/Panel/Main Menu");
        ty_Button = GameObject.Find("Chin Meter/Camera/Social Anchor/Panel/Try Again");
        nl_Button = GameObject.Find("Chin Meter/Camera/Social Anchor/Panel/Next Level");
        
        runTimePlatform = Application.platform;
        
        fgFog = GameObject.Find("Fog_root");
        inGameAlerts = GameObject.Find("Alert");
        
        audClip_alertSound = (AudioClip) Resources.Load("AsianJingle");
        
        //FOR SFX AND ANIMATIONS
        bruceLeeEndSound = (AudioClip) Resources.Load("bl3");
        loseClip = (AudioClip) Resources.Load("loseAudio");
        ropeSound = (AudioClip)Resources.Load("ropeSound");
        menuClick = (AudioClip) Resources.Load("menuClick");
        audClip_ready = (AudioClip) Resources.Load("ready");
        audClip_go = (AudioClip) Resources.Load("Sosumi - SFX - Gong 2");
        mimePop = (AudioClip) Resources.Load("Europe Audio/mimePop");
        
        // Comma-separated store product ids; the one used in this class is NCons_ItemSlots, sent
        // when slot 3 is bought.
        productIdentifiers = "NCons_ItemSlots,Cons_UltimatePack,Cons_BalloonPack,Cons_FoodPack,Cons_HardHatPack,NCons_LevelUnlock002,NCons_LevelUnlock003,NCons_LevelUnlock004,NCons_LevelUnlock005,NCons_LevelUnlock006,NCons_LevelUnlock007,NCons_LevelUnlock008";
        
        // Three kinematic, inactive objects per slot index (food, balloon, hat), later activated
        // by the slot helpers for the matching slot.
        for(int i=0; i<4; i++){
            slotFoodArray[i] = (GameObject)Instantiate(slotFood);
            slotFoodArray[i].SetActiveRecursively(false);
            slotFoodArray[i].rigidbody.isKinematic = true;
            slotBalloonArray[i] = (GameObject)Instantiate(slotBalloon);
            slotBalloonArray[i].SetActiveRecursively(false);
            slotBalloonArray[i].rigidbody.isKinematic = true;
            slotHatArray[i] = (GameObject)Instantiate(slotHat);
            slotHatArray[i].SetActiveRecursively(false);
            slotHatArray[i].rigidbody.isKinematic = true;
        }
        
        // Desktop, web player and editor get mouse controls (0); iPhone and Android get touch
        // controls (1).
        if(runTimePlatform == RuntimePlatform.WindowsWebPlayer || runTimePlatform == RuntimePlatform.OSXEditor ||
           runTimePlatform == RuntimePlatform.OSXPlayer || runTimePlatform == RuntimePlatform.OSXWebPlayer ||
           runTimePlatform == RuntimePlatform.WindowsEditor || runTimePlatform == RuntimePlatform.WindowsPlayer) {
            platform = 0;
        }
        else if(runTimePlatform == RuntimePlatform.IPhonePlayer || runTimePlatform == RuntimePlatform.Android) {
            platform = 1;
        }
        
        // Per-level setup keyed by scene index (3 is level 1, 10 is level 8): drop interval, intro
        // clip and its length, music volume and song, which meter, hat and foreground objects to
        // use, shield objects, attack sounds, and the four star thresholds. whatLevel 7 to 10 have
        // no intro and their own meter and shield objects, with buddhaShieldMesh null, which
        // buddhaActivate checks.
        if(whatLevel == 3) {
            dropRate = 2f;
            initialBGM = (AudioClip) Resources.Load("Sosumi - Intro to the main Techno");
            initialIntro = 14.889f;
            volume = 0.35f;
            soSimpoSong = (AudioClip) Resources.Load("Sosumi - Test BGM");
            healthMeter = GameObject.Find("HealthMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/HardHat").gameObject;
            sosumiFg = GameObject.Find("FG_root");
            buddhaShieldMesh = GameObject.Find("Sosumi Parent/Sosumi/BuddhaEffect/BuddhaEffect");
            scoreLevels[0] = 1250;
            scoreLevels[1] = 2500;
            scoreLevels[2] = 4250;
            scoreLevels[3] = 6000;
        }
        else if(whatLevel == 4) {
            dropRate = 1.9f;
            initialBGM = (AudioClip) Resources.Load("LVL2 BGM/Sosumi - Wall of China Intro");
            initialIntro = 14.289f;
            volume = 0.35f;
            soSimpoSong = (AudioClip) Resources.Load("LVL2 BGM/Sosumi - Wall of China");
            healthMeter = GameObject.Find("HealthMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/HardHat").gameObject;
            sosumiFg = GameObject.Find("FG_root");
            buddhaShieldMesh = GameObject.Find("Sosumi Parent/Sosumi/BuddhaEffect/BuddhaEffect");
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 1750;
            scoreLevels[1] = 3500;
            scoreLevels[2] = 5750;
            scoreLevels[3] = 8000;
        }
        else if(whatLevel == 5) {
            dropRate = 1.8f;
            initialBGM = (AudioClip) Resources.Load("LVL3 BGM/Sosumi - Tiananman Square Intro");
            initialIntro = 13.727f;
            volume = 0.35f;
            soSimpoSong = (AudioClip) Resources.Load("LVL3 BGM/Sosumi - Tiananman Square");
            healthMeter = GameObject.Find("HealthMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            sosumiFg = GameObject.Find("FG_root");
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/HardHat").gameObject;
            buddhaShieldMesh = GameObject.Find("Sosumi Parent/Sosumi/BuddhaEffect/BuddhaEffect");
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 2250;
            scoreLevels[1] = 4500;
            scoreLevels[2] = 6750;
            scoreLevels[3] = 9000;
        }
        else if(whatLevel == 6) {
            dropRate = 1.7f;
            initialBGM = (AudioClip) Resources.Load("LVL4 BGM/Sosumi - Shanghai Skyline Intro");
            initialIntro = 14.689f;
            volume = 0.35f;
            soSimpoSong = (AudioClip) Resources.Load("LVL4 BGM/Sosumi - Shanghai Skyline");
            healthMeter = GameObject.Find("HealthMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            sosumiFg = GameObject.Find("FG_root");
            buddhaShieldMesh = GameObject.Find("Sosumi Parent/Sosumi/BuddhaEffect/BuddhaEffect");
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/HardHat").gameObject;
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 2500;
            scoreLevels[1] = 5000;
            scoreLevels[2] = 7500;
            scoreLevels[3] = 10000;
        }
        else if(whatLevel == 7) {
            dropRate = 1.3f;
            healthMeter = GameObject.Find("TeaMeter");
            initialIntro = 0;
            initialBGM = null;
            volume = 0.75f;
            soSimpoSong = (AudioClip) Resources.Load("LVL5 BGM/Sosumi - London");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            teaShield = GameObject.Find("Sosumi Parent/Sosumi/TeaTime");
            teaShield.SetActiveRecursively(false);
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/Hat/LondonHelmet").gameObject;
            sosumiFg = GameObject.Find("FG_L5");
            buddhaShieldMesh = null;
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 2500;
            scoreLevels[1] = 5000;
            scoreLevels[2] = 7500;
            scoreLevels[3] = 10000;
        }
        else if(whatLevel == 8) {
            dropRate = 1.2f;
            healthMeter = GameObject.Find("HealthMeter");
            initialIntro = 0;
            initialBGM = null;
            volume = 0.6f;
            soSimpoSong = (AudioClip) Resources.Load("LVL6 BGM/Sosumi - France");
            healthMeter = GameObject.Find("WineMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            smokeShield = GameObject.Find("Sosumi Parent/Sosumi/SmokeBreak");
            smokeShield.SetActiveRecursively(false);
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/Hat/ParisHelmet").gameObject;
            sosumiFg = GameObject.Find("FG_L6");
            buddhaShieldMesh = null;
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 2750;
            scoreLevels[1] = 5500;
            scoreLevels[2] = 8250;
            scoreLevels[3] = 11000;
        }
        else if(whatLevel == 9) {
            dropRate = 1.1f;
            healthMeter = GameObject.Find("OliveMeter");
            initialIntro = 0;
            initialBGM = null;
            volume = 1f;
            soSimpoSong = (AudioClip) Resources.Load("LVL7 BGM/Sosumi - Greece");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            herculesEffect = GameObject.Find("Sosumi Parent/Sosumi/HerculesPower");
            herculesEffect.SetActiveRecursively(false);
            greekShield = GameObject.Find("Sosumi Parent/Sosumi/GreekShield");
            greekShield.SetActiveRecursively(false);
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/Hat/AthensHelmet").gameObject;
            sosumiFg = GameObject.Find("FG_L7");
            buddhaShieldMesh = null;
            // On whatLevel 9 the attack sound played by dragonSpawn is the Medusa clip instead of
            // the roar.
            dragonRoar = (AudioClip) Resources.Load("Dragon/Medusa");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 3000;
            scoreLevels[1] = 6000;
            scoreLevels[2] = 9000;
            scoreLevels[3] = 12000;
        }
        else if(whatLevel == 10) {
            dropRate = 1.0f;
            initialIntro = 0;
            initialBGM = null;
            volume = 1f;
            soSimpoSong = (AudioClip) Resources.Load("LVL8 BGM/Sosumi - Vatican");
            healthMeter = GameObject.Find("GrailMeter");
            healthMeterNode = healthMeter.transform.Find("HP_Root/HealthMeterNode").gameObject;
            popeEffect = GameObject.Find("Sosumi Parent/Sosumi/PopeEffect");
            popeEffect.SetActiveRecursively(false);
            bibleEffect = GameObject.Find("Sosumi Parent/Sosumi/BiblePower");
            bibleEffect.SetActiveRecursively(false);
            hatInstance = sosumiParent.transform.Find("Sosumi/OffsetNode/Body/Head/Hat/VaticanHelmet").gameObject;
            sosumiFg = GameObject.Find("FG_L8");
            buddhaShieldMesh = null;
            dragonRoar = (AudioClip) Resources.Load("Dragon/dragonRoar");
            dragonWarning = (AudioClip) Resources.Load("Dragon/dragon 1");
            scoreLevels[0] = 3000;
            scoreLevels[1] = 6000;
            scoreLevels[2] = 9000;
            scoreLevels[3] = 12000;
        }
        
        // Divisors used by FallingObjects to choose what to drop: every 20th drop a power-up,
        // otherwise every 15th food, otherwise every 10th a zodiac item.
        modPowerUps = 20;
        modFood = 15;
        modZodiac = 10;
        
        // ip_init needs whatLevel from above, and the pool built below needs the arrays it fills.
        ip_init();
        
        appleLoaderInstance = Camera.main.gameObject.GetComponent<appleLoader>();
        
        sfxPlayer = GameObject.Find("SFX_Object").GetComponent<AudioSource>();
        ropeAudio = GameObject.Find("PlatformRopes").GetComponent<AudioSource>();
        menuAudio = GameObject.Find("menuSoundController").GetComponent<AudioSource>();
        
        resultsPage = GameObject.Find("resultsPageController");
        scoreController = GameObject.Find("Chin Meter/Camera/Score Anchor/Panel");
        
        // Pins the foreground to viewport height 0.172 at depth 4, so it sits at the same screen
        // position on any aspect.
        sosumiFg.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0,0.172f,4));
        if (Camera.main.aspect <= (5f / 8f)) {
            sosumiFg.transform.localScale = new Vector3(2f, 2.2f, 1);
        }
        
        // The background name follows the level number, so whatLevel 3 finds BG_L1; its BG_Addon
        // child is the layer tweenClouds moves.
        sosumiBg = GameObject.Find("BG_L" + (whatLevel - 2).ToString());
        bgAddOn = sosumiBg.transform.Find("BG_Addon").gameObject;
        
        balloonEffect = GameObject.Find("BalloonEffect");
        balloonEffect.SetActiveRecursively(false);
        
        //Object recycle Bin initialization
        recycleBin = new objectRecycler(
            stage1_ip,stage2_ip,
            stage3_ip,stage4_ip,
            powerUps_ip,foodItems_ip,
            zodiacItems_ip,flockOfBirds_ip,
            flockOfBirdsBG_ip,
            fireworks_ip,
            fireworksBG_ip,1);
        
        // recycleBin was built just above with one instance per prefab (qty 1); getNextFreeObject
        // adds more when a layer runs out of free objects.
        thisAudioSource = this.gameObject.GetComponent<AudioSource>();
        
        platformEulers = this.transform.eulerAngles;
        
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        
        menuHit = Camera.main.GetComponent<GUILayer>();
        
        // Color32 alpha 96 becomes 96/255, about 0.38, taken off the button's alpha, so it is
        // drawn partly transparent.
        pauseButton.color -= new Color32(0, 0, 0, 96);
        
        cameraFadeInstance = Camera.main.GetComponent<CameraFade>();
        
        // Type 0 marks the first start of the scene; restartLevel calls levelStartInit(1).
        StartCoroutine(levelStartInit(0));
        
        iTween.Init(this.gameObject);
    }

    /// <summary>
    /// Puts the scene into a fresh-run state and starts play. Type 0 builds the four slots and
    /// plays the ready/go sequence; type 1, from restartLevel, reuses the existing slots and starts
    /// at once.
    /// </summary>
    IEnumerator levelStartInit(int type) {

        //resets the chin meter
        ChinMeter.setFirstHighNext();
        // Per-run counters go back to zero first: stage 1, the achievement counts (so
        // achievementTracker counts one run at a time) and the high-score flag.
        currentStage = 1;
        ach_bLeeCount = 0;
        ach_birdCount = 0;
        ach_balloonCount = 0;

        newHighScore = false;
        ChinMeter.resetPos();
        //uiPanel stuff
        darkScreenPanel.SetActiveRecursively(false);
        // The consumable drag panel is parked off-screen at x 800 until tryAgainResultsPageAnimOut
        // slides it to 0.
        dragConsPanel.transform.localPosition = new Vector3(800, 0, 0);
        
        highNext_mainMenuButton.transform.localPosition = new Vector3(-101.45f, -200.8f, 0);
        
        highNextPanel.SetActiveRecursively(false);
        
        // nextLevelUnlock true means the next level is already open, so playNextLevelUnlock does
        // nothing and the results page may show Next Level. lockCode_levels[whatLevel - 2] is the
        // entry playNextLevelUnlock writes, for example index 1 on whatLevel 3; the last level
        // counts as open.
        if(whatLevel==10)
        {
            nextLevelUnlock = true;
        }
        else if(StoreSaveManager.lockCode_levels[whatLevel - 2] == 1){
            nextLevelUnlock = true;
        }
        else{
            nextLevelUnlock = false;
        }
        
        GameObject.Find("Sosumi Parent/Sosumi/OffsetNode/Body/Head").GetComponent<Collider>().enabled = true;
        
        resultsScoreAnchor.SetActiveRecursively(false);
        
        chinMeterPanel.transform.localPosition = new Vector3(-237, -19, 0);
        
        character.shouldFallThrough = false;
        
        inGameAlerts.transform.position = new Vector3(20, 20, 20);
        
        character.invincible = false;
        character.stationary = true;
        
        pauseButton.transform.position = new Vector3(0.93f, 0.032f, 0f);
        
        // Platform back to the centre at y -6.5, the height every drag handler pins it to.
        this.gameObject.transform.position = new Vector3(0, -6.5f, 0);
        this.gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        
        // The rope root is aimed at the platform; this LookAt is repeated wherever the platform
        // moves.
        ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);
        
        if (Camera.main.aspect <= (5f / 8f)) {
            ropeLevelNode.transform.position = new Vector3(0f, 20f, 0f);
            GameObject.Find("PlatformRopes/RopeJoint").transform.localPosition =  new Vector3(0f, -2.5f, 19f);
        }
        else {
            ropeLevelNode.transform.position = new Vector3(0f, 17.5f, 0f);
        }
        
        fb_Button.SetActiveRecursively(false);
        tw_Button.SetActiveRecursively(false);
        mm_Button.SetActiveRecursively(false);
        ty_Button.SetActiveRecursively(false);
        nl_Button.SetActiveRecursively(false);
        // Scene 5's background starts lower than the other levels.
        if(Application.loadedLevel != 5) {
            if (Camera.main.aspect <= (5f / 8f)) {
                sosumiBg.transform.position = new Vector3(0.65f, 2f, 5);
            }
            else {
                sosumiBg.transform.position = new Vector3(0.65f, 4.5f, 5);
            }
        }
        else {
            sosumiBg.transform.position = new Vector3(0.65f, 1f, 5);
        }
        
        ChinMeter.meterInit(scoreLevels);
        
        // The character parent starts just above the platform and stays kinematic until play
        // begins at the end of this method.
        sosumiParent.transform.position = new Vector3(0, -5.9f, 0);
        sosumiParent.transform.eulerAngles = this.gameObject.transform.eulerAngles;
        sosumi.transform.eulerAngles = sosumiParent.transform.eulerAngles;
        
        sosumiParent.rigidbody.isKinematic = true;
        
        resultsPage.transform.position = new Vector3(0, 1, 0);
        resultsPage.SetActiveRecursively(false);
        
        character.sosumiStates = character.characterStates.Normal;
        
        // Health meter placed at viewport (0.125, 0.078); highNextDeactivate tweens it back to
        // this same point.
        healthMeter.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.125f, 0.078f, 1));
        
        // Scale depends on which meter object the level uses.
        if(healthMeter.name == "HealthMeter" || healthMeter.name == "OliveMeter" || healthMeter.name =="WineMeter") {
            healthMeter.transform.localScale = new Vector3(3f, 3f, 1f);
        }
        else if(healthMeter.name == "TeaMeter") {
            healthMeter.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
        }
        else if(healthMeter.name == "GrailMeter") {
            healthMeter.transform.localScale = new Vector3(2.4f, 2.4f, 1f);
        }
        
        scoreController.transform.localPosition = new Vector3(-213, -19, 0);
        
        meshSosumi.renderer.material.mainTexture = regularSuit;
        
        bruceLeeEffect.SetActiveRecursively(false);
       
        buddhaShield.SetActiveRecursively(false);
        
        bruceLeeShield.SetActiveRecursively(false);
        
        // false lets layers 14–12 and 8–12 collide again after a dizzy ending made them ignore
        // each other.
        resetLayerIgnore(false);

        // Hat hidden and hard-hat state cleared; a stored hat choice can bring it back through the
        // HardHat state below.
        hatInstance.gameObject.active = false;
        
        balloonState = false;
        dizzyState = false;
        
        character.hardHat = false;
        character.hardHatCount = 0;
        
        character.characterFalling = false;
        character.health = 1;
        
        sosumi.animation.Play("Idle");
        
        height = 0;
        
        endGame = false;
        startGame = true;

        // First start: build the four slot objects from bagSlot with their stored lock codes,
        // stack them with updatePos, and fill each slot from the stored choices. The first HardHat
        // choice is not placed in a slot but switches the character to the HardHat state, which
        // Update turns into a worn hat with 3 hits; further hat choices go into their slots.
        if(type == 0) {
            bool firstHat = true;

            for(int a=0; a<4; a++){
                itemsInSlot[a] = new slotItem((GameObject)Instantiate(bagSlot), StoreSaveManager.lockCode_bagSlots[a], slotLocked);
                itemsInSlot[a].updatePos(a);
                itemsInSlot[a].backGround.name = "itemSlot #" + a;
                
                if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.Balloon && itemsInSlot[a].available){
                    setBalloonToslot(slotBalloonArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                }
                else if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.Food && itemsInSlot[a].available){
                    setFoodToSlot(slotFoodArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                }
                else if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.HardHat && itemsInSlot[a].available){
                    if(!firstHat){
                        setHatToSlot(slotHatArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                    }
                    else{
                        firstHat = false;
                        character.sosumiStates = character.characterStates.HardHat;
                    }
                }
                else if(itemsInSlot[a].item != null) {
                    itemsInSlot[a].replaceGameObject(new GameObject(), 0, true, false);
                }
            }
            
            // 0.5 s after setup the ready/go sequence starts; the camera fade component is
            // switched off 3 s later.
            yield return new WaitForSeconds(0.5f);
            
            StartCoroutine(readyGoAnim(0));
            
            yield return new WaitForSeconds(3);
            
            cameraFadeInstance.enabled = false;
        }
        else {
            // Restart: each slot background goes back home, slots whose item was not bought are
            // cleared, unlocked slots are emptied into the pool, and slots are refilled from the
            // stored choices. Here every hat choice is put into a slot; afterwards the
            // highest-index hat is freed, its slot cleared, and the hat worn through the HardHat
            // state.
            for(int a=0; a<4; a++) {
                itemsInSlot[a].backGround.transform.position = itemsInSlot[a].resetPos();
                
                
                if(!itemsInSlot[a].isPurchase) {
                    itemsInSlot[a].replaceGameObject(new GameObject(), 0, true, false);
                }
                
                if(!itemsInSlot[a].isLocked) {
                    resetSlot(a);
                }
                
                if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.Balloon && itemsInSlot[a].available){
                    setBalloonToslot(slotBalloonArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                }
                else if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.Food && itemsInSlot[a].available){
                    setFoodToSlot(slotFoodArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                }
                else if(StoreSaveManager.slotValues[a]==StoreSaveManager.powerUpValues.HardHat && itemsInSlot[a].available){
                    setHatToSlot(slotHatArray[a], new Vector3(itemsInSlot[a].x,itemsInSlot[a].y,-8), itemsInSlot[a]);
                }
                
                print("Item Slot Available: " + a + " " + itemsInSlot[a].available);
                
                
            }
            int balloonFind = findTypeInSlot(2);
            if(balloonFind != -1) {
                balloonState = true;
            }
            int hatFind = findTypeInSlot(1);
            if(hatFind != -1) {
                character.sosumiStates = character.characterStates.HardHat;
                recycleBin.freeObjectInRecycler(itemsInSlot[hatFind].item);
                itemsInSlot[hatFind].replaceGameObject(new GameObject(), 0, true, false);
            }
        }
        
        // The best score is stored under "Best Score " + level number, for example "Best Score 1"
        // on whatLevel 3. With none stored (0), newHighScore starts true, so the in-run high-score
        // alert does not play on a first attempt.
        thisLevelHighScore = PlayerPrefs.GetInt("Best Score " + (whatLevel - 2).ToString());
        if(thisLevelHighScore==0) {
            newHighScore = true;
        }
        else {
            newHighScore = false;
        }
            
        // Level spawners are started by name so coroutineStopper can stop them by the same
        // strings. Level 1 gets one balloon after 3 s; from whatLevel 4, attacks join the bird
        // flocks, with fireworks on 6 and grenades on 10, and whatLevel 7 has no extra spawners.
        // dropRate is reset here too, so a restart starts at the base interval.
        if(whatLevel == 3) {
            dropRate = 2;
            StartCoroutine("fuckingFreeBalloon", 3f);
            StartCoroutine("birdFlock", 20f);
        }
        else if(whatLevel == 4) {
            dropRate = 1.9f;
            StartCoroutine("birdFlock", 20f);
            StartCoroutine("dragonSpawn", 30f);
        }
        else if(whatLevel == 5) {
            dropRate = 1.8f;
            StartCoroutine("birdFlock", 20f);
            StartCoroutine("dragonSpawn", 30f);
        }
        else if(whatLevel == 6) {
            dropRate = 1.7f;
            StartCoroutine("birdFlock", 20f);
            StartCoroutine("dragonSpawn", 30f);
            StartCoroutine("fireWorksBG", 25f);
        }
        else if(whatLevel == 7) {
            dropRate = 1.3f;
        }
        else if(whatLevel == 8) {
            dropRate = 1.2f;
            StartCoroutine("birdFlock", 20f);
        }
        else if(whatLevel == 9) {
            dropRate = 1.1f;
            StartCoroutine("dragonSpawn", 10f);
            StartCoroutine("birdFlock", 20f);
            
        }
        else if(whatLevel == 10) {
            dropRate = 1f;
            StartCoroutine("dragonSpawn", 10f);
            StartCoroutine("grenades", 15f);
            StartCoroutine("birdFlock", 20f);
        }
        
        // Play begins: the platform and character physics are released, drops and the height
        // counter start by name, and the cloud, regen and scroll loops start.
        character.stationary = false;
        sosumiParent.rigidbody.isKinematic = false;
        StartCoroutine("FallingObjects", 1f);
        StartCoroutine("heightCalc", 1f);
        
        StartCoroutine(tweenCloudsRight());
        
        StartCoroutine(healthRegen());
        
        StartCoroutine(startBgScroll());
        
        // Music only when the Music preference is 1; playSound also requires the Sound setting.
        if(PlayerPrefs.GetInt("Music")==1) {
            StartCoroutine(playSound(soSimpoSong, volume, true));
        }
        
        // The rope loop starts playing but muted; only the drag handlers unmute it.
        ropeAudio.audio.clip = ropeSound;
        ropeAudio.loop = true;
        ropeAudio.volume = 0.65f;
        ropeAudio.Play();
        ropeAudio.mute = true;
        
        StartCoroutine(coroutineStopper());
        
        allowTouch = true;
        
        // Pointer history, platform angle and platform tracking are zeroed for the new run.
        mousePos = Vector3.zero;
        touchPos = Vector2.zero;
        mousePosDelta = Vector3.zero;
        touchPosDelta = Vector2.zero;
        
        platformEulers = Vector3.zero;
        platformDeltaX = 0;
        platformPosX = 0;
        
        // A HardHat state set by the slot setup above is left pending for Update; any other state
        // becomes Normal.
        if(character.sosumiStates != character.characterStates.HardHat)
        {
            character.sosumiStates = character.characterStates.Normal;
        }
        
        bruceLee = false;
    }
    
    void Update() 
    {
        // The label shows height truncated to a whole number.
        scoreText.text = ((int)height).ToString();
        
        // While a menu is open, a click is ray-cast through the ChinMeter UI camera up to 1000
        // units and dispatched on the name of the collider hit. character.stationary blocks this,
        // for example while a slot purchase is being sent.
        if(character.sosumiStates == character.characterStates.Menu)
        {
            //if receive touch or click (menu items)
            if(Input.GetMouseButtonDown(0) && !character.stationary )
            {
                Ray ray = ChinMeter.thisUiCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                
                if(Physics.Raycast(ray, out hit, 1000)) 
                {
                    if (hit.transform.name == "High Score(Button)") {
                        StartCoroutine(highNextDeactivate());
                    }
                    else if (hit.transform.name == "Next Level(Button)") {
                        // Both Next Level buttons set isLevelTransition before loading.
                        StoreSaveManager.isLevelTransition = true;
                        StartCoroutine(loadNextLevel());
                    }
                    else if (hit.transform.name == "Main Menu(Button)") {
                        StartCoroutine(loadMainMenu());
                    }
                    else if (hit.transform.name == "fb_Submit") {
                        reportFb();
                    }
                    else if (hit.transform.name == "twitter_Submit") {
                        reportTw();
                    }
                    else if (hit.transform.name == "Slot3") {
                        // Slot 3 can be bought only while its stored lock code is 0.
                        if(StoreSaveManager.lockCode_bagSlots[3] == 0) {
                            character.stationary = true;
                            StartCoroutine(sendPurchaseWithVerify("NCons_ItemSlots", 1));
                        }
                    }
                    else if(hit.transform.name == "Quit") {
                        StartCoroutine(loadMainMenu());
                    }
                    else if(hit.transform.name == "Resume") {
                        resumeFromPaused();
                    }
                    else if(hit.transform.name == "Main Menu") {
                        playMenuSound(menuClick, 1, false, 1);
                        StartCoroutine(loadMainMenu());
                    }
                    else if(hit.transform.name == "Try Again") {
                        playMenuSound(menuClick, 1, false, 1);
                        StartCoroutine(tryAgainResultsPageAnimOut());
                        
                    }
                    else if(hit.transform.name == "Next Level") {
                        playMenuSound(menuClick, 1, false, 1);
                        StoreSaveManager.isLevelTransition = true;
                        StartCoroutine(loadNextLevel());
                    }
                    else if(hit.transform.name == "consPlayButton") {
                        playMenuSound(menuClick, 1, false, 1);
                        StartCoroutine(restartLevel());
                        character.characterFalling = false;
                        character.sosumiStates = character.characterStates.Normal;
                    }
                    else if(hit.transform.name == "consBackButton") {
                        playMenuSound(menuClick, 1, false, 1);
                        StartCoroutine(tryAgainResultsPageAnimBack());

                    }
                }
            }
        }
        
        // The mouse delta is recomputed every frame in every state, so it always spans one frame;
        // its y is clamped to ±75 pixels.
        mousePosDelta = Input.mousePosition - mousePos;
        mousePos = Input.mousePosition;
        mousePosDelta = new Vector3(mousePosDelta.x, Mathf.Clamp(mousePosDelta.y, -75f, 75f), mousePosDelta.z);
        
        //Update Health Meter
        healthMeterNode.transform.localPosition = new Vector3(healthMeterNode.transform.localPosition.x, healthMeterNode.transform.localPosition.y, Mathf.Clamp(character.health, 0, 1));
        
        switch(character.sosumiStates)
        {
        case character.characterStates.Normal:
            //mobile touch controls
            if(!character.stationary && !endGame && !sosumi.animation.IsPlaying("BruceLee_copy")) 
            {   
                // Touch path: exactly one finger, mobile platform, no Bruce Lee move, input
                // allowed. platformDeltaX becomes the platform's x change since the previous touch
                // frame, which OnCollisionStay consumes.
                if(Input.touchCount == 1 && platform == 1 && !bruceLee && allowTouch) {
                    platformDeltaX = this.transform.position.x-platformPosX;
                    platformPosX = this.transform.position.x;
                    Touch touch = Input.touches[0];
                    touchPosDelta = touch.position - touchPos;
                    touchPos = touch.position;
                    touchPosDelta = new Vector2(touchPosDelta.x, Mathf.Clamp(touchPosDelta.y, -75f, 75f));
                    
                    switch(touch.phase) {
                    case TouchPhase.Began:
                        break;
                        
                    case TouchPhase.Moved:
                        
                        // The rope sound check uses mousePosDelta, the same as the mouse path, not
                        // touchPosDelta.
                        if(mousePosDelta.y/3f != lastMouseYDelta){
                            if(soundCache == 1){
                                ropeAudio.mute = false;
                            }
                            lastMouseYDelta = mousePosDelta.y/3f;
                        }
                        else {
                            ropeAudio.mute = true;
                        }
                        
                        // A vertical swipe on the right half adds to the tilt and on the left half
                        // subtracts, at delta/5; a clamped 75-pixel step turns the platform 15°.
                        if(touch.position.x > screenWidth/2) {
                            platformEulers += new Vector3(0, 0,  touchPosDelta.y / 5f);
                        }
                        else {
                            platformEulers -= new Vector3(0f,0f, touchPosDelta.y / 5f);
                        }
                        // Tilt is kept within ±42°.
                        platformEulers.z = Mathf.Clamp(platformEulers.z, -42, 42);
                        
                        //Clamp this child trasnform
                        this.transform.position += new Vector3(touchPosDelta.x / 40, 0, 0);
                        // The sideways slide is the x delta divided by 40 per frame, kept within x
                        // -3..3, with y fixed at -6.5 and z at 0.
                        this.transform.position = new Vector3(Mathf.Clamp(this.gameObject.transform.position.x, -3, 3), -6.5f, 0);
                        ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);
                        
                        this.transform.eulerAngles = platformEulers;
                        
                        //Aim for Sosumi only if buddha is not active
                        if(!buddha) {
                            // The character copies the platform angle unless the Buddha power is
                            // holding it.
                            sosumiParent.transform.eulerAngles = this.transform.eulerAngles;
                        }
                        break;
                    case TouchPhase.Ended:
                        touchPosDelta = new Vector2(0,0);
                        ropeAudio.mute = true;
                        break;
                    }
                }
                // A click over any GUITexture ends this frame's Normal handling, because the outer
                // break leaves the state switch; only the pause button triggers an action.
                if(Input.GetMouseButtonDown(0) && allowTouch) {
                    if(menuHit.HitTest(Input.mousePosition) != null) {
                        switch(menuHit.HitTest(Input.mousePosition).name) {
                        case "pauseButton":
                            StartCoroutine(pausedMenuActivate(null));
                            break;
                        }
                        break;
                    }
                }
                // Mouse path on desktop: same steps as touch but tilt is y delta/3 and slide is x
                // delta/12; a 30-pixel upward drag on the right half adds 10°, and a 24-pixel
                // sideways move shifts the platform 2 units before the ±3 clamp.
                if(Input.GetMouseButton(0) && platform == 0 && !bruceLee && allowTouch){
                    platformDeltaX = this.transform.position.x-platformPosX;
                    platformPosX = this.transform.position.x;
                    if(mousePosDelta.y/3f != lastMouseYDelta){
                        if(soundCache == 1){
                            ropeAudio.mute = false;
                        }
                        lastMouseYDelta = mousePosDelta.y/3f;
                    }
                    else {
                        ropeAudio.mute = true;
                    }
                    if(Input.mousePosition.x > screenWidth/2) {
                        platformEulers += new Vector3(0, 0,  mousePosDelta.y / 3f);
                    }
                    else {
                        platformEulers -= new Vector3(0f,0f, mousePosDelta.y / 3f);
                    }
                    
                    platformEulers.z = Mathf.Clamp(platformEulers.z, -42, 42);
                    this.transform.position += new Vector3(mousePosDelta.x / 12, 0, 0);
                    
                    this.transform.position = new Vector3(Mathf.Clamp(this.gameObject.transform.position.x, -3, 3), -6.5f, 0);
                    ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);
                    
                    this.transform.eulerAngles = platformEulers;
                    
                    
                }
                // Releasing the button mutes the rope sound.
                if(platform == 0 && Input.GetMouseButtonUp(0)){
                    ropeAudio.mute = true;
                }
                
                // slide animation stuffs
                if(sosumiParent.rigidbody.velocity.x > 0 || sosumiParent.rigidbody.velocity.x < 0) {
                    // Any sideways motion plays the slide clip unless an edge trigger, Buddha,
                    // damage or a Bruce Lee move owns the animation.
                    if(!character.isEdgeTrigger && !buddha & !takingDamage && !bruceLee) {
                        sosumi.animation.Play("slide");
                    }
                }
                // Outside Buddha the character parent follows the platform angle and the model's
                // local rotation is zeroed, so only the parent carries the tilt.
                if(!buddha) {
                    sosumiParent.transform.eulerAngles = this.transform.eulerAngles;
                    sosumi.transform.localEulerAngles = Vector3.zero;
                }
                
                // During Buddha the shield sits 1.7 units above the model.
                if(buddha) {
                    bruceLeeShield.transform.position = new Vector3(sosumi.transform.position.x, sosumi.transform.position.y + 1.7f, sosumi.transform.position.z);
                }
                
                // Releasing the button zeroes the mouse delta for the rest of this frame.
                if(Input.GetMouseButtonUp(0) && platform == 0 && !bruceLee) {
                    mousePosDelta = Vector2.zero;
                }
                
            }
            //-------------END CHARACTER.SOSUMISTATES.NORMAL-------------
            break;
        
        //POWER UPS SWITCH STATEMENTS--------------
        
        //BRUCE LEE CASE --------------
        case character.characterStates.BruceLee: 
            // First frame of the move: input and platform drift are stopped, bruceLee is set so
            // this block runs only once, and the timed move starts for the length of the effect
            // clip.
            ropeAudio.mute = true;
            
            if(!bruceLee) {
                platformDeltaX = 0;
                
                allowTouch = false;
                
                bruceLee = true;
           
                StartCoroutine(bruceLeeShieldActivate(bruceLeeEffectAnim.length));
            }
            
            if(bruceLee) {
                ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);
                
                // Every frame of the move, bodies within radius 20 on explosionLayers have their
                // constant force zeroed (except those tagged Dragon) and get an explosion force of
                // -150, which pulls them toward the character.
                Collider[] thisItem = Physics.OverlapSphere(sosumiParent.transform.position, 20f, explosionLayers );
                
                // Layer 23 and 17 collide only while some slot is unlocked and empty; with no free
                // slot they pass through each other.
                if(slotAvailable() != -1) {
                    Physics.IgnoreLayerCollision(23,17,false);
                }
                else {
                    Physics.IgnoreLayerCollision(23,17,true);
                }
                
                for ( var i = 0; i < thisItem.Length; i ++) 
                {
                    Rigidbody rigBody = thisItem[i].rigidbody;
                    if(rigBody != null && rigBody.tag != "Dragon") {
                        rigBody.constantForce.force = new Vector3(0f, 0f, 0f);
                    }
                    if(rigBody == null) {
                        continue;
                    }
                    rigBody.AddExplosionForce(-150, sosumiParent.transform.position,  1000);
                }
            }
            //-----------END STATE TWO -------------------
            break;
        //CASE STATES FOR POWER UPS
        //******************************************************
        //SETS A HARD HAT FOR 3 HITS ------
        case character.characterStates.HardHat:
            
            // Lasts one frame: shows the hat, sets 3 remaining hits and returns to Normal.
            // Entering it again resets the count to 3.
            hatInstance.gameObject.active = true;
            character.hardHat = true;
            character.hardHatCount = 3;
            
            character.sosumiStates = character.characterStates.Normal;
            break;
            //----END HARD HAT ------
            
            //******************************************************
            //BUDDHA POWER -------
        case character.characterStates.Monk:
            
            // Starts the shield once; buddha stays true until buddhaActivate finishes, while
            // sosumiKinematics returns the state to Normal early.
            ropeAudio.mute = true;
            
               
            if(!buddha) {
                buddha = true;
            
                StartCoroutine(buddhaActivate(buddhaEffectAnim.length));
            }

            break;
            //------BUDDHA END ---------------
            
            //******************************************************
            //BALLOON POWER---------------
        case character.characterStates.Balloon: 
            
            // Only acts while balloonState is true and clears it at once, so one lift starts per
            // balloon; input stays off until balloonEffectActivate ends.
            ropeAudio.mute = true;
            
            if(balloonState) {
                allowTouch = false;
                
                balloonState = false;
                
                StartCoroutine(balloonEffectActivate(balloonEffectAnim.length));
            }
            
            break;
            //-------BALLOON POWER END------------
            
            
        case character.characterStates.Dizzy: 
            // First Dizzy frame: the dizzy ending starts (pool cleared, then layers set to ignore
            // near the end of the clip) along with the meter warning loop.
            ropeAudio.mute = true;
            if(!dizzyState) {
                dizzyState = true;
                
                StartCoroutine(endGameDizzyAnim(dizzyAnim.length-0.25f));
                StartCoroutine(healthMeterSplatAnim());
            }
            break;
        
        //end powerups switch statements 
        //********************************************************
        }
    }
    
    
    void LateUpdate() {
        //Flipping sosumi when gravity flips
        if(!buddha && !endGame && !easyFollow) {
            // Mirrors the model with its x scale from the parent's horizontal velocity; the ±0.5
            // dead band keeps small jitter from flipping it. Skipped during Buddha, after the run
            // ends, and while easyFollow is set.
            if(sosumiParent.rigidbody.velocity.x > 0.5) {
                
                sosumi.transform.localScale = new Vector3(1, 1, 1);
            }
            else if(sosumiParent.rigidbody.velocity.x < -0.5) {
                
                sosumi.transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }
    
    /// <summary>
    /// Layer 14 bodies touching the platform are carried by 70 % of the platform's last x move.
    /// Lerp clamps t, and t is Time.time, so once Time.time reaches 1 the body moves the full
    /// amount: a 0.5-unit platform step moves it 0.35. platformDeltaX is zeroed after each contact,
    /// so each move is applied once.
    /// </summary>
    void OnCollisionStay(Collision other) {
        if(allowTouch && other.gameObject.layer == 14) {
            other.rigidbody.position = Vector3.Lerp(other.rigidbody.position, other.rigidbody.position + new Vector3(platformDeltaX, 0, 0) * 0.7f, Time.time);
        }
        platformDeltaX = 0;
    }
    
    /// <summary>
    /// Polls each frame until endGame, then stops the background flock and the four spawners that
    /// were started by name; StopCoroutine with a string only stops coroutines started with that
    /// string. FallingObjects and heightCalc end through their own endGame checks.
    /// </summary>
    IEnumerator coroutineStopper() {
        while(!endGame) {
            yield return null;
        }
        go_birdBG.animation.Stop();
        iTween.Stop(go_birdBG);
        go_birdBG.transform.position += new Vector3(0, 0, 30);
        
        StopCoroutine("birdFlock");
        StopCoroutine("dragonSpawn");
        StopCoroutine("fireWorksBG");
        StopCoroutine("grenades");
    }
    
    /// <summary>
    /// On whatLevel 4 each cycle is 20 s + 15 s, the warning sound, then a random 10 to 21 s,
    /// because the attack itself needs whatLevel 5 or more. From 5 on, a cycle is 15 s, warning, 2
    /// s, attack with roar and a light 4.4 s shake, then a strong 1 s shake, 0.6 s, reset: about 22
    /// s.
    /// </summary>
    IEnumerator dragonSpawn(float wait) {
        while(!endGame && startGame) {
            if(whatLevel == 4) {
                yield return new WaitForSeconds(20);
            }
            yield return new WaitForSeconds(15);
            playMenuSound(dragonWarning, 1, false, 1);
            if(whatLevel >= 5) {
                
                yield return new WaitForSeconds(2);
                
                // Integer Random.Range excludes the maximum, so the attacker starts at x -1, 0 or
                // 1.
                go_dragon.transform.position = new Vector3(Random.Range(-1,2), -4, 0);
                
                // The attack side follows the character: x ≥ 4 plays the Right clip, x ≤ -4 the
                // Left clip, otherwise Center.
                if(go_dragon.name == "DragonAttack") {
                    if(sosumi.transform.position.x >= 4) {
                        go_dragon.animation.Play("DragonAttackRight");
                    }
                    else if(sosumi.transform.position.x <= -4) {
                        go_dragon.animation.Play("DragonAttackLeft");
                    }
                    else {
                        go_dragon.animation.Play("DragonAttackCenter");
                    }
                }
                else if(go_dragon.name == "MedusaAttack") {
                    if(sosumi.transform.position.x >= 4) {
                        go_dragon.animation.Play("MedusaAttackRight");
                    }
                    else if(sosumi.transform.position.x <= -4) {
                        go_dragon.animation.Play("MedusaAttackLeft");
                    }
                    else {
                        go_dragon.animation.Play("MedusaAttackCenter");
                    }
                }
                else if(go_dragon.name == "DemonAttack") {
                    if(sosumi.transform.position.x >= 4) {
                        go_dragon.animation.Play("DemonAttackRight");
                    }
                    else if(sosumi.transform.position.x <= -4) {
                        go_dragon.animation.Play("DemonAttackLeft");
                    }
                    else {
                        go_dragon.animation.Play("DemonAttackCenter");
                    }
                }
                
                playMenuSound(dragonRoar, 1, false, 1);
                
                // iTween.Stop clears earlier tweens on the camera first, so the two shakes do not
                // stack.
                iTween.Stop(Camera.main.gameObject);
                iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.175f, "y", 0.175f, "time", 5.5f));
                
                yield return new WaitForSeconds(4.4f);
                
                iTween.Stop(Camera.main.gameObject);
                iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.7f, "y", 0.7f, "time", 1f));
                
                yield return new WaitForSeconds(0.6f);
                
                // The camera is put back to (0, 2, -10) after shaking, then the attacker is parked
                // off-screen at x -100.
                Camera.main.transform.position = new Vector3(0, 2f, -10f);
                
                go_dragon.transform.position = new Vector3(-100, -4, 0);
            }
            
            else {
                yield return new WaitForSeconds(Random.Range(10f,21f));
            }
        }
    }
    
    /// <summary>
    /// Ten positions in x -9..9 and y -55..-30 are rolled before the wait, then a layer 30 pool
    /// object is placed at each at z 0. The gap starts at 1 s and drops by 0.1 before each wait
    /// while it is above 0.3, giving gaps of 0.9, 0.8, 0.7 s and so on. The run ending stops it
    /// early.
    /// </summary>
    IEnumerator fireWorks(float wait) {
        print("start fireworks");
        float y1 = -55f;
        float y2 = -30f;
        float x1 = -9f;
        float x2 = 9f;
        
        int count = 10;
        
        float[] yPos = new float[5];
        float[] xPos = new float[5];
        
        yPos = new float[count];
        xPos = new float[count];
        
        for(int i = 0; i < count; i++) {
            float y = Random.Range(y1, y2);
            float x = Random.Range(x1, x2);
            
            yPos[i] = y;
            xPos[i] = x;
        }
        
        yield return new WaitForSeconds(wait);
        float spawnTime = 1f;
        
        for(int i = 0; i < count; i++) {
            if(endGame) {
                break;
            }
            GameObject firework = recycleBin.getNextFreeObject(30);
            firework.transform.position = new Vector3(xPos[i], yPos[i], 0);
            if(spawnTime > 0.3f){
                spawnTime -= 0.1f;
            }
            yield return new WaitForSeconds(spawnTime);
        }
        
        
    }
    
    /// <summary>
    /// Repeating form of fireWorks used on whatLevel 10: each cycle re-rolls ten positions in x
    /// -9..9 and y -35..-10, waits `wait` seconds, then places layer 30 objects at z 2.5 with the
    /// same shrinking gap.
    /// </summary>
    IEnumerator grenades(float wait) {
        float y1 = -35f;
        float y2 = -10f;
        float x1 = -9f;
        float x2 = 9f;
        
        int count = 10;
        
        float[] yPos = new float[5];
        float[] xPos = new float[5];
        
        yPos = new float[count];
        xPos = new float[count];
        
        while(!endGame && startGame) {
            for(int i = 0; i < count; i++) {
                float y = Random.Range(y1, y2);
                float x = Random.Range(x1, x2);
                
                yPos[i] = y;
                xPos[i] = x;
            }
            
            yield return new WaitForSeconds(wait);
            float spawnTime = 1f;
            
            for(int i = 0; i < count; i++) {
                if(endGame) {
                    break;
                }
                GameObject firework = recycleBin.getNextFreeObject(30);
                firework.transform.position = new Vector3(xPos[i], yPos[i], 2.5f);
                if(spawnTime > 0.3f){
                    spawnTime -= 0.1f;
                }
                yield return new WaitForSeconds(spawnTime);
            }
        }
        
        
    }
    
    /// <summary>
    /// Each cycle rolls ten spots in x -8..8 and y -11..3, waits, starts a foreground fireWorks
    /// burst that begins 2.5 s later, and places layer 31 objects at z 4.2 with the same shrinking
    /// gap.
    /// </summary>
    IEnumerator fireWorksBG(float wait) {
        float y1 = -11f;
        float y2 = 3f;
        float x1 = -8f;
        float x2 = 8f;
        
        int count = 10;
        
        float[] yPos = new float[5];
        float[] xPos = new float[5];
        
        while(!endGame && startGame) {
            yPos = new float[count];
            xPos = new float[count];
            
            for(int i = 0; i < count; i++) {
                float y = Random.Range(y1, y2);
                float x = Random.Range(x1, x2);
                
                yPos[i] = y;
                xPos[i] = x;
            }
            
            yield return new WaitForSeconds(wait);
            
            StartCoroutine(fireWorks(2.5f));
            
            float spawnTime = 1f;
            
            for(int i = 0; i < count; i++) {
                if(endGame) {
                    break;
                }
                GameObject fireworkBG = recycleBin.getNextFreeObject(31);
                fireworkBG.transform.position = new Vector3(xPos[i], yPos[i], 4.2f);
                if(spawnTime>0.3f){
                    spawnTime -= 0.1f;
                }
                yield return new WaitForSeconds(spawnTime);
            }
        }
    }
    
    /// <summary>
    /// Each cycle waits wait/2 (10 s for 20), sends the background flock across, waits wait/2
    /// again, then on every level except whatLevel 3 releases four pairs of foreground birds one
    /// second apart. Direction alternates: the first cycle faces the flock to y 180 and tweens it
    /// from x 13 to -25 over 15 s with foreground birds entering at x -14; the next cycle mirrors
    /// that.
    /// </summary>
    IEnumerator birdFlock(float wait) {
        float[] y1 = new float[4] {29,26,23,20};
        
        float[] y2 = new float[4] {17,14,11,8};
        
        int[] birdPos1 = new int[4];
        int[] birdPos2 = new int[4];
        
        float x = 20f;
        
        float newWait = wait/2;
        
        bool goLeft = true;
        
        while(!endGame && startGame) {
            yield return new WaitForSeconds(newWait);
            
            
            birdPos1 = new int[4];
            birdPos2 = new int[4];
            
            // Random row indexes 0..3 into y1 (29 to 20) and y2 (17 to 8); both birds of a pair
            // use birdPos2 for their row.
            for(int i = 0; i < 4; i++) {
                int j = Random.Range(0, 4);
                int k = Random.Range(0, 4);
                birdPos1[i] = j;
                birdPos2[i] = k;
            }
            
            //BG FLY
            if(goLeft) {
                x = -14;
                go_birdBG.transform.position = new Vector3(13, 13, 4.2f);
                switch(Random.Range(0,3)) {
                case 0:
                    go_birdBG.animation.Play("FlockFly_1");
                    break;
                case 1:
                    go_birdBG.animation.Play("FlockFly_2");
                    break;
                case 2:
                    go_birdBG.animation.Play("FlockFly_3");
                    break;
                default: go_birdBG.animation.Play("FlockFly_1");
                    break;
                }
                go_birdBG.transform.eulerAngles = new Vector3(0, 180, 0);
                iTween.MoveTo(go_birdBG, iTween.Hash("x", -25, "time", 15, "easetype", iTween.EaseType.linear));
                goLeft = false;
            }
            else {
                go_birdBG.transform.position = new Vector3(-13, 13, 4.2f);
                switch(Random.Range(0,3)) {
                case 0:
                    go_birdBG.animation.Play("FlockFly_1");
                    break;
                case 1:
                    go_birdBG.animation.Play("FlockFly_2");
                    break;
                case 2:
                    go_birdBG.animation.Play("FlockFly_3");
                    break;
                default: go_birdBG.animation.Play("FlockFly_1");
                    break;
                }
                go_birdBG.transform.eulerAngles = new Vector3(0, 0, 0);
                goLeft = true;
                x = 14;
                iTween.MoveTo(go_birdBG, iTween.Hash("x", 25, "time", 15, "easetype", iTween.EaseType.linear));
            }
            
            yield return new WaitForSeconds(newWait);
            
            if(whatLevel != 3) {
                for(int i = 0; i < 4; i++) {
                    // Birds enter from outside the wall on their side, so each new bird ignores
                    // that wall's collider: x 14 uses rightWall and faces y 180, x -14 uses
                    // leftWall and faces y 0.
                    if(x > 0) {
                        GameObject bird1 = recycleBin.getNextFreeObject(26);
                        Physics.IgnoreCollision(bird1.collider, rightWall.collider);
                        bird1.transform.position = new Vector3(x, y1[birdPos2[i]], 0);
                        bird1.transform.eulerAngles = new Vector3(0, 180, -60);
                        
                        yield return new WaitForSeconds(1);
                        
                        GameObject bird2 = recycleBin.getNextFreeObject(26);
                        Physics.IgnoreCollision(bird2.collider, rightWall.collider);
                        bird2.transform.position = new Vector3(x, y2[birdPos2[i]], 0);
                        bird2.transform.eulerAngles = new Vector3(0, 180, -60);
                        yield return new WaitForSeconds(1);
                    }
                    else {
                        GameObject bird1 = recycleBin.getNextFreeObject(26);
                        Physics.IgnoreCollision(bird1.collider, leftWall.collider);
                        bird1.transform.position = new Vector3(x, y1[birdPos2[i]], 0);
                        bird1.transform.eulerAngles = new Vector3(0, 0, -60);
                        
                        yield return new WaitForSeconds(1);
                        
                        GameObject bird2 = recycleBin.getNextFreeObject(26);
                        Physics.IgnoreCollision(bird2.collider, leftWall.collider);
                        bird2.transform.position = new Vector3(x, y2[birdPos2[i]], 0);
                        bird2.transform.eulerAngles = new Vector3(0, 0, -60);
                        yield return new WaitForSeconds(1);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Eases bgAddOn's local x to -1.5 over 16 s, then starts tweenCloudsLeft, which returns it to
    /// 1.5; the pair keeps alternating without checking endGame.
    /// </summary>
    IEnumerator tweenCloudsRight() {
        iTween.MoveTo(bgAddOn, iTween.Hash("x", -1.5f, "time", 16, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        yield return new WaitForSeconds(16);
        StartCoroutine(tweenCloudsLeft());
    }
    
    /// <summary>
    /// Other half of the cloud ping-pong; hands back to tweenCloudsRight after 16 s.
    /// </summary>
    IEnumerator tweenCloudsLeft() {
        iTween.MoveTo(bgAddOn, iTween.Hash("x", 1.5f, "time", 16, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        yield return new WaitForSeconds(16);
        StartCoroutine(tweenCloudsRight());
    }
    
    /// <summary>
    /// Each height band lowers dropRate once, guarded by its flag; the fStage values are the
    /// per-level step for each band.
    /// </summary>
    IEnumerator heightCalc(float time) {
        bool bStage1 = true;
        bool bStage2 = true;
        bool bStage3 = true;
        bool bStage4 = true;
        
        bool bStage5 = true;
        bool bStage6 = true;
        bool bStage7 = true;
        
        float fStage1;
        float fStage2;
        float fStage3;
        float fStage4;
        float fStage5;
        float fStage6;
        float fStage7;
        
        // For example whatLevel 3 takes 0.1 at every band, so dropRate goes 2 → 1.9 at height 900
        // → 1.8 at 4000 … → 1.3 at 14000. whatLevel 10 starts at 1, takes 0.1 six times and then
        // 0.2, reaching 0.2, which increaseDropRate raises to its 0.23 floor.
        if(whatLevel == 3) {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.1f;
            fStage5 = 0.1f;
            fStage6 = 0.1f;
            fStage7 = 0.1f;
        }
        else if(whatLevel == 4) {
            fStage1 = 0.23f;
            fStage2 = 0.23f;
            fStage3 = 0.23f;
            fStage4 = 0.23f;
            fStage5 = 0.23f;
            fStage6 = 0.23f;
            fStage7 = 0.23f;
        }
        else if(whatLevel == 5) {
            fStage1 = 0.22f;
            fStage2 = 0.22f;
            fStage3 = 0.22f;
            fStage4 = 0.22f;
            fStage5 = 0.22f;
            fStage6 = 0.22f;
            fStage7 = 0.22f;
        }
        else if(whatLevel == 6) {
            fStage1 = 0.21f;
            fStage2 = 0.21f;
            fStage3 = 0.21f;
            fStage4 = 0.21f;
            fStage5 = 0.21f;
            fStage6 = 0.21f;
            fStage7 = 0.21f;
        }
        else if(whatLevel == 7) {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.2f;
            fStage5 = 0.2f;
            fStage6 = 0.2f;
            fStage7 = 0.2f;
        }
        else if(whatLevel == 8) {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.1f;
            fStage5 = 0.2f;
            fStage6 = 0.2f;
            fStage7 = 0.2f;
        }
        else if(whatLevel == 9) {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.1f;
            fStage5 = 0.1f;
            fStage6 = 0.2f;
            fStage7 = 0.2f;
        }
        else if(whatLevel == 10) {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.1f;
            fStage5 = 0.1f;
            fStage6 = 0.1f;
            fStage7 = 0.2f;
        }
        
        else {
            fStage1 = 0.1f;
            fStage2 = 0.1f;
            fStage3 = 0.1f;
            fStage4 = 0.1f;
            fStage5 = 0.1f;
            fStage6 = 0.2f;
            fStage7 = 0.2f;
        }
        
        // Ticks about every 0.033 s, roughly 30 times a second, adding 1 to height and moving the
        // chin meter head, except while a power-up tween is writing height.
        while(!endGame && startGame) {
            if(!isHeightAnimating) {
                height++;
                ChinMeter.moveHeadUp();
            }
        
            // modFood is recomputed every tick: 5 while health is at or below 0.25, else 15, so
            // food drops more often when health is low.
            if(character.health <= 0.25f) {
                modFood = 5;
            }
            else {
                modFood = 15;
            }
            
            // These star fills need an exact match, which whole-number steps hit; tweened heights
            // fill stars by range in itweenHeightAnim.
            if(height == scoreLevels[0]) {
                ChinMeter.fillStar(2);
            }
            else if(height == scoreLevels[1]) {
                ChinMeter.fillStar(3);
            }
            else if(height == scoreLevels[2]) {
                ChinMeter.fillStar(4);
            }
            else if(height == scoreLevels[3]) {
                ChinMeter.fillStar(5);
            }
            
            // The high-score alert plays once per run, on the first tick above the stored best.
            if(!newHighScore && height > thisLevelHighScore) {
                newHighScore = true;
                StartCoroutine(playAnimHighScore());
            }
            
            // The bands start at 900, 4000, 6000, 8500, 10000, 12000 and 14000. Inside them
            // currentStage rises to 2 above 3000, 3 above 5500 and 4 above 8500, and is set to 4
            // from 14000; nothing in this loop lowers it.
            if(height >= 900 && height < 4000) {
                if(bStage1) {
                    bStage1 = false;
                    increaseDropRate(fStage1);
                }
                if(height > 3000 && currentStage <= 1) {
                    currentStage = 2;
                }
            }
            else if(height >= 4000 && height < 6000) {
                if(bStage2) {
                    bStage2 = false;
                    increaseDropRate(fStage2);
                }
                if(height > 5500 && currentStage <= 2) {
                    currentStage = 3;
                }
            }
            else if(height >= 6000 && height < 8500) {
                if(bStage3) {
                    bStage3 = false;
                    increaseDropRate(fStage3);
                }
            }
            else if(height >= 8500 && height < 10000) {
                if(bStage4) {
                    bStage4 = false;
                    increaseDropRate(fStage4);
                }
                if(height > 8500 && currentStage <= 3) {
                    currentStage = 4;
                }
            }
            else if(height >= 10000 && height < 12000) {
                if(bStage5) {
                    bStage5 = false;
                    increaseDropRate(fStage5);
                }
            }
            else if(height >= 12000 && height < 14000) {
                if(bStage6) {
                    bStage6 = false;
                    increaseDropRate(fStage6);
                }
            }
            else if(height >= 14000) {
                currentStage = 4;
                if(bStage7) {
                    bStage7 = false;
                    increaseDropRate(fStage7);
                }
            }
            
            yield return new WaitForSeconds(0.033f);
        }
    }
    
    /// <summary>
    /// Runs once per run: writes "Unlock Level" + (whatLevel - 1), for example "Unlock Level2" on
    /// whatLevel 3, mirrors it in lockCode_levels[whatLevel - 2], and plays the unlock alert.
    /// </summary>
    public void playNextLevelUnlock() {
        if(!nextLevelUnlock) {
            nextLevelUnlock = true;
            PlayerPrefs.SetInt ("Unlock Level"+(whatLevel - 1), 1);
            StoreSaveManager.lockCode_levels[whatLevel-2] = 1;
            StartCoroutine(playAnimLevelUnlock());
        }
    }
    
    /// <summary>
    /// Subtracts the step and clamps the interval at 0.23 s. Reaching the floor also doubles the
    /// spawn divisors to 40, 30 and 20, so per drop, special items come half as often.
    /// </summary>
    public void increaseDropRate(float rate) {
        dropRate -= rate;
        if(dropRate <= 0.23f) {
            dropRate = 0.23f;
            modPowerUps = 40;
            modFood = 30;
            modZodiac = 20;
        }
    }
    
    /// <summary>
    /// After 2 s, drops one object every dropRate seconds from y 35 at a random x in -6..6.5. Count
    /// picks the kind: divisible by modPowerUps gives a power-up and restarts Count at 1, else
    /// divisible by modFood gives food, else by modZodiac a zodiac item, else a stage object. With
    /// 20/15/10 drop 10 is zodiac, 15 food, 20 a power-up; with modFood 5, drops 5, 10 and 15 are
    /// all food, because food is checked first.
    /// </summary>
    IEnumerator FallingObjects(float time) {
        int Count = 1;
        
        yield return new WaitForSeconds(2);
        
        while(!endGame && startGame) {
            float xPos = Random.Range(-6f, 6.5f);
            
            if(Count % modPowerUps == 0) {
                GameObject go = recycleBin.getNextFreeObject(18);
                go.transform.position = new Vector3(xPos, 35, 0);
                Count = 1;
            }
            else if(Count % modFood == 0) {
                GameObject go = recycleBin.getNextFreeObject(23);
                go.transform.position = new Vector3(xPos, 35, 0);
                Count++;
            }
            else if(Count % modZodiac == 0) {
                GameObject go = recycleBin.getNextFreeObject(24);
                go.transform.position = new Vector3(xPos, 35, 0);
                Count++;
            }
            
            else {
                GameObject go = recycleBin.getNextFreeObject(11);
                go.transform.position = new Vector3(xPos, 35, 0);
                Count++;
            }
            
            yield return new WaitForSeconds(dropRate);
        }
    }
    
    /// <summary>
    /// While health is below 1, adds 0.01 after each 1-second wait, so going from 0.6 to full takes
    /// about 40 s; at or above 1 it is set to exactly 1. Ends when the run ends.
    /// </summary>
    IEnumerator healthRegen() {
        while(!endGame) {
            if(character.health < 1f) {
                yield return new WaitForSeconds(1);
                character.health += 0.01f;
            }
            else {
                character.health = 1;
            }

            yield return null;
        }
    }
    
    /// <summary>
    /// Every frame: keeps the foreground scroll clip at 0.7 × fgSpeed (plus the fog on whatLevel 7)
    /// and lowers the background by 1.2 / bgSpeed units per second.
    /// </summary>
    IEnumerator startBgScroll() {
        while(!endGame && startGame) {
            sosumiFg.animation["FGScroll"].speed = 0.7f * fgSpeed;
            sosumiFg.animation.Play("FGScroll");
            
            if(whatLevel == 7) {
                fgFog.animation["FogScroll"].speed = 0.05f;
                fgFog.animation.Play("FogScroll");
            }
            
            sosumiBg.transform.position += new Vector3(0, -(Time.deltaTime * 1.2f) / bgSpeed, 0);
            
            yield return null;
        }
    }
    
    //------BeginHeightAndMeterAnimationUtilities----------
    
    public static void powerUpHeightAndMeter(float amount, float time) {
        // Adds amount to height over time seconds instead of at once. isHeightAnimating keeps
        // heightCalc from adding its own steps until heightStopAnimate runs at the end. A second
        // tween moves the meter head by ChinMeter.meterIncrement per unit through
        // itweenChinMeterAnim on this object. For example, amount 500 at height 1000 over 2 s
        // ramps height linearly to 1500.
        isHeightAnimating = true;
        
        iTween.ValueTo(thisGameObject, iTween.Hash("from", height, "to", height + amount, "time", time, "onupdate", "itweenHeightAnim", "oncomplete", "heightStopAnimate", "easetype", iTween.EaseType.linear));
        
        iTween.ValueTo(ChinMeter.thisGameObject, iTween.Hash("from", ChinMeter.chinHeadMeter.transform.localPosition.y, "to", ChinMeter.chinHeadMeter.transform.localPosition.y + (ChinMeter.meterIncrement*amount), "onupdatetarget", thisGameObject, "onupdate", "itweenChinMeterAnim", "time", time, "easetype", iTween.EaseType.linear));
    }
    
    /// <summary>
    /// Fills stars by range because tweened values are fractional and rarely equal a threshold. The
    /// tests are strict, so a value exactly on scoreLevels[0], [1] or [2] fills nothing on that
    /// update; the fifth star also needs ChinMeter.isFirstHighNext().
    /// </summary>
    void itweenHeightAnim(float newValue) {
        height = newValue;
        if(height > scoreLevels[0] && height < scoreLevels[1]) {
            ChinMeter.fillStar(2);
        }
        else if(height > scoreLevels[1] && height < scoreLevels[2]) {
            ChinMeter.fillStar(3);
        }
        else if(height > scoreLevels[2] && height < scoreLevels[3]) {
            ChinMeter.fillStar(4);
        }
        else if(height >= scoreLevels[3] && ChinMeter.isFirstHighNext()) {
            ChinMeter.fillStar(5);
        }
    }
    
    /// <summary>
    /// Moves the head only while it is below the five-star position, with its local x fixed at 193.
    /// </summary>
    void itweenChinMeterAnim(float newValue) {
        if(ChinMeter.chinHeadMeter.transform.localPosition.y < ChinMeter.findPositionOnMeter(scoreLevels[3])) {
            ChinMeter.chinHeadMeter.transform.localPosition = new Vector3(193 , newValue,0);
        }
    }
    
    /// <summary>
    /// Completion callback of the height tween; lets heightCalc count again.
    /// </summary>
    void heightStopAnimate() {
        isHeightAnimating = false;
    }
    
    //---------END BeginHeightAndMeterAnimationUtilities---------
    
    //-------BeginPowerupAbilities----------
    
    IEnumerator bruceLeeShieldActivate(float wait) {
        // Runs for the effect clip length: the character becomes invincible and kinematic, the
        // shield scales up, and the suit and move animation depend on the level (below 7 the base
        // move, 7 to 10 their own). Character, platform and both rotations tween back to the
        // centre in 0.5 s.
        character.invincible = true;
        
        ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);
        
        sosumiParent.rigidbody.isKinematic = true;
        bruceLeeShield.SetActiveRecursively(true);
        hatInstance.gameObject.active = false;
        
        if(whatLevel < 7) {
            meshSosumi.renderer.material.mainTexture = bruceLeeSuit;
        }
        else if(whatLevel == 7){
            meshSosumi.renderer.material.mainTexture = queensGuardSuit;
        }
        else if(whatLevel == 8){
            meshSosumi.renderer.material.mainTexture = mimeSuit;
        }
        else if(whatLevel == 9){
            meshSosumi.renderer.material.mainTexture = herculesSuit;
        }
        else if(whatLevel == 10){
            meshSosumi.renderer.material.mainTexture = popeSuit;
        }
        
        iTween.ScaleTo(bruceLeeShield, iTween.Hash("x", 10, "y", 10, "z", 1, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
        
        if(whatLevel == 10) {
            bruceLeeShield.transform.position = new Vector3(0.078f, -0.5f, -1);
        }
        
        iTween.MoveTo(sosumiParent, iTween.Hash("x", 0, "y", -5.9f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(sosumiParent, iTween.Hash("rotation", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(sosumi, iTween.Hash("rotation", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        
        if(whatLevel < 7) {
            sosumi.animation.Play("BruceLee_copy");
            bruceLeeEffect.SetActiveRecursively(true);
            bruceLeeEffect.animation.Play("BruceLeeEffect");
        }
        
        else if(whatLevel == 7) {
            sosumi.animation.Play("QueenGuard_copy");
            queenGuardEffect.SetActiveRecursively(true);
            queenGuardEffect.animation.Play("QueenGuardEffect");
        }
        
        else if(whatLevel == 8) {
            sosumi.animation.Play("Mime_copy");
        }
        
        else if(whatLevel == 9) {
            sosumi.animation.Play("Hercules_copy");
            herculesEffect.SetActiveRecursively(true);
            herculesEffect.animation.Play("HerculesPower");
        }
        
        else if(whatLevel == 10) {
            sosumi.animation.Play("PopePower_copy");
            popeEffect.SetActiveRecursively(true);
            popeEffect.animation.Play("PopeEffect");
        }
        
        // After the move, the steps are undone: effects hidden, physics back, shield shrunk and
        // hidden, hat shown again only if still owned. Pointer and platform tracking are zeroed
        // and platformEulers is re-read from the transform, so the next drag starts from the
        // current angle; input returns 0.3 s later.
        yield return new WaitForSeconds(wait);
        meshSosumi.renderer.material.mainTexture = regularSuit;
        bruceLeeEffect.SetActiveRecursively(false);
        if(whatLevel == 7) {
            queenGuardEffect.SetActiveRecursively(false);
        }
        if(whatLevel == 9) {
            herculesEffect.SetActiveRecursively(false);
        }
        if(whatLevel == 10) {
            popeEffect.SetActiveRecursively(false);
        }
        
        sosumiParent.rigidbody.isKinematic = false;
        
        iTween.ScaleTo(bruceLeeShield, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
        
        bruceLeeShield.SetActiveRecursively(false);
        
        character.invincible = false;
        
        if(character.hardHat) {
            hatInstance.gameObject.active = true;
        }
        
        platformDeltaX = 0;
        platformPosX = 0;
        touchPosDelta = Vector2.zero;
        mousePosDelta = Vector2.zero;
        
        platformEulers = this.transform.eulerAngles;
        
        yield return new WaitForSeconds(0.3f);
        
        allowTouch = true;
    }
    
    /// <summary>
    /// Shield power: invincible, hat hidden, model tweened upright. Below whatLevel 7 it lasts the
    /// Buddha clip length; whatLevel 7 to 10 each show their own shield object and last a fixed 8
    /// s.
    /// </summary>
    IEnumerator buddhaActivate(float wait) {
        if(buddhaShieldMesh != null) {
            buddhaShieldMesh.SetActiveRecursively(true);
        }
        
        hatInstance.gameObject.active = false;
        
        character.invincible = true;
        
        iTween.RotateTo(sosumi, iTween.Hash("rotation", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
        
        
        if(whatLevel < 7) {
            sosumi.animation.Play("Buddha");
            bruceLeeShield.SetActiveRecursively(true);
        }
        
        else if(whatLevel == 7) {
            sosumi.animation.Play("TeaTime");
            
            teaShield.SetActiveRecursively(true);
            bruceLeeShield.SetActiveRecursively(true);
            wait = 8f;
        }
        else if(whatLevel == 8) {
            sosumi.animation.Play("SmokeBreak");
            
            smokeShield.SetActiveRecursively(true);
            bruceLeeShield.SetActiveRecursively(true);
            wait = 8f;
        }
        else if(whatLevel == 9) {
            sosumi.animation.Play("GreekSheild");
            
            greekShield.SetActiveRecursively(true);
            greekShield.animation.Play("GreekShield");
            bruceLeeShield.SetActiveRecursively(true);
            wait = 8f;
        }
        else if(whatLevel == 10) {
            sosumi.animation.Play("BiblePower");
            
            bibleEffect.SetActiveRecursively(true);
            bibleEffect.animation.Play("BiblePower");
            bruceLeeShield.SetActiveRecursively(true);
            wait = 8f;
        }
        
        // Drag 100 nearly stops the character. The shield's 0.2 s scale tween then calls
        // sosumiKinematics, which clears the drag and returns the state to Normal while buddha
        // stays true until the wait ends.
        sosumiParent.rigidbody.drag = 100f;
        
        iTween.ScaleTo(bruceLeeShield, iTween.Hash("x", 8, "y", 8, "z", 1, "oncompletetarget", this.gameObject, "oncomplete", "sosumiKinematics", "time", 0.2f, "easetype", iTween.EaseType.easeOutExpo));
        
        if(whatLevel < 7) {
            buddhaShield.SetActiveRecursively(true);
            buddhaShield.animation.Play("BuddaEffect");
            
        }
        else if(whatLevel == 7) {
            teaShield.animation.Play("TeaTime");
        }
        else if(whatLevel == 8) {
            smokeShield.animation.Play("SmokeBreak");
        }
        
        // Clean-up hides each level's shield object that exists; the null checks are there because
        // each is assigned only on its own level. The shield is parked at (0.078, -4, -1).
        yield return new WaitForSeconds(wait);
        
        iTween.ScaleTo(bruceLeeShield, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.4f, "easetype", iTween.EaseType.easeOutElastic));
        
        bruceLeeShield.SetActiveRecursively(false);
        
        if(teaShield != null) {
            teaShield.SetActiveRecursively(false);
        }
        if(smokeShield != null) {
            smokeShield.SetActiveRecursively(false);
        }
        if(greekShield != null) {
            greekShield.SetActiveRecursively(false);
        }
        if(bibleEffect != null) {
            bibleEffect.SetActiveRecursively(false);
        }
        buddhaShield.SetActiveRecursively(false);
        bruceLeeShield.transform.position = new Vector3(0.078f, -4, -1);
        
        buddha = false;
        
        character.invincible = false;
        
        if(character.hardHat) {
            hatInstance.gameObject.active = true;
        }
        
        if(buddhaShieldMesh != null) {
            buddhaShieldMesh.SetActiveRecursively(false);
        }
        
        platformDeltaX = 0;
        
        sosumi.transform.localEulerAngles = Vector3.zero;
    }
    
    /// <summary>
    /// Lifts the character for the balloon clip length: it goes kinematic, the effect and meter
    /// clips play, and character, platform and rotations ease to the centre. The effect's x scale
    /// takes the opposite sign of the model's, so it matches the way the model faces.
    /// </summary>
    IEnumerator balloonEffectActivate(float wait) {
        sosumiParent.rigidbody.isKinematic = true;
        
        balloonEffect.SetActiveRecursively(true);
        balloonEffect.animation.Play("BalloonUp");
        
        sosumi.animation.Play("BalloonUp");
        healthMeter.animation.Play("Powerup");
        
        
        if(sosumi.transform.localScale.x > 0) {
            balloonEffect.transform.localScale = new Vector3(-1.5f, 1.5f, 1f);
        }
        else {
            balloonEffect.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        
        // The onupdate callbacks keep the rope aimed at the platform and the effect on the
        // character on every tween frame.
        iTween.MoveTo(sosumiParent, 	iTween.Hash("x", 0, "y", -5.8f, "time", wait, "onupdatetarget", this.gameObject, "onupdate", "ropeLookAt", "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "time", wait, "onupdatetarget", this.gameObject, "onupdate", "balloonFollowChar", "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", Vector3.zero, "time", wait, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(sosumiParent, iTween.Hash("rotation", Vector3.zero, "time", wait, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(sosumi, iTween.Hash("rotation", Vector3.zero, "time", wait, "easetype", iTween.EaseType.easeOutExpo));
        
        yield return new WaitForSeconds(wait);
        
        // After the lift: Normal state, layer pairs 12–14 and 8–12 collide again, and balloonState
        // is raised again only if another balloon remains in a slot. Pointer tracking is cleared
        // and input returns 0.3 s later.
        character.sosumiStates = character.characterStates.Normal;
        Physics.IgnoreLayerCollision(12,14,false);
        Physics.IgnoreLayerCollision(8,12,false);
        
        balloonState = false;
        
        balloonEffect.SetActiveRecursively(false);
        sosumiParent.rigidbody.isKinematic = false;
        
        int balloonSlot = findTypeInSlot(2);
        
        if(balloonSlot != -1) {
            balloonState = true;
        }
        
        platformDeltaX = 0;
        platformPosX = 0;
        touchPosDelta = Vector2.zero;
        mousePosDelta = Vector2.zero;
        
        platformEulers = this.transform.eulerAngles;
        
        yield return new WaitForSeconds(0.3f);
        
        allowTouch = true;
    }
    
    /// <summary>
    /// iTween onupdate callback during the balloon lift.
    /// </summary>
    void ropeLookAt() {
        ropeRootNode.transform.LookAt(this.gameObject.transform, Vector3.back);

    }
    
    /// <summary>
    /// iTween onupdate callback that keeps the balloon effect on the character parent.
    /// </summary>
    void balloonFollowChar() {
        balloonEffect.transform.position = sosumiParent.transform.position;		
    }
    
    /// <summary>
    /// Called by the shield's scale tween on completion: Normal state, zero drag, and no stale
    /// pointer deltas.
    /// </summary>
    void sosumiKinematics() {
        character.sosumiStates = character.characterStates.Normal;
        sosumiParent.rigidbody.drag = 0;
        touchPosDelta = Vector2.zero;
        mousePosDelta = Vector2.zero;
    }
    //-------ENDUpdate POWERUPS--
    //------BeginDizzyAnimation---------
    IEnumerator endGameDizzyAnim(float wait) {
        // Clears the pool's active objects almost at once, plays the dizzy clip, and near its end
        // makes layers 14 and 8 ignore layer 12.
        StartCoroutine(objectCleaner(0));
        sosumi.animation.Play("Dizzy");
        
        balloonState = false;
        
        yield return new WaitForSeconds(wait);
        resetLayerIgnore(true);
    }
    
    //-------END Animation-------
    
    //-------BeginAudioHandlers------
    IEnumerator playSound(AudioClip clip, float vol, bool isLoop) {
        // Plays the intro clip, waits initialIntro seconds, then switches to clip with the given
        // loop flag from its start. On levels with no intro, initialBGM is null and initialIntro
        // is 0, so the main clip starts straight away.
        if(soundCache == 1) {
            thisAudioSource.volume = vol;
            thisAudioSource.clip = initialBGM;
            thisAudioSource.Play();

            yield return new WaitForSeconds(initialIntro);
        
            thisAudioSource.clip = clip;
            thisAudioSource.loop = isLoop;
            thisAudioSource.Play();
            
            thisAudioSource.time = 0;
        }
    }
    
    /// <summary>
    /// Plays on another object's AudioSource, overwriting its clip, volume, loop and pitch.
    /// </summary>
    void playSoundOnOther(GameObject to, AudioClip clip, float vol, bool isLoop, float pitch ) {
        if(soundCache == 1) {
            to.audio.clip = clip;
            to.audio.volume = vol;
            to.audio.loop = isLoop;
            to.audio.pitch = pitch;
            to.audio.Play();
        }
    }
    
    /// <summary>
    /// Static so static code and other classes can play through the shared menu source; a new call
    /// replaces whatever clip it was playing.
    /// </summary>
    public static void playMenuSound(AudioClip clip, float vol, bool isLoop, float pitch) {
        if(soundCache == 1) {
            menuAudio.volume = vol;
            menuAudio.loop = isLoop;
            menuAudio.clip = clip;
            menuAudio.Play();
            menuAudio.pitch = pitch;
        }
    }
    
    //-------END AudioHandlers---------
    
    //REPLAYS AND DAMAGE RELATED STUFFS
    //------INITIALIZERS && REBOOTS---------
    IEnumerator restartLevel() {
        // Sets endGame so every loop and coroutineStopper wind down, stops music and the
        // foreground scroll, fades out over 0.5 s, then starts levelStartInit(1) while fading in.
        // objectCleaner(1) empties the pool about 1 s in, after the restart has begun but before
        // FallingObjects' first drop 2 s after it.
        cameraFadeInstance.enabled = true;
        
        endGame = true;
        
        thisAudioSource.audio.Stop();
        
        sosumiFg.animation.Stop();
        
        StartCoroutine(objectCleaner(1));
        
        CameraFade.FadeOutMain(0.5f);
        yield return new WaitForSeconds(0.5f);
        
        CameraFade.FadeInMain(0.5f);
        
        StartCoroutine(levelStartInit(1));
    }
    
    //-------END INITIALIZERS---------
    //-------Object Cleaner------------------
    IEnumerator objectCleaner(float wait) {
        // Waits the given seconds, then deactivates every active pooled object.
        yield return new WaitForSeconds(wait);
        
        recycleBin.removeAllObjects();
    }
    
    //-------END Object cleaner----------
    IEnumerator playAnimHighScore() {
        // In-run alert: jingle, move the alert to (0.25, 13, -1), play the clip while sliding down
        // 3.5 units over its length, then park it at (20, 20, 20), the same off-screen spot
        // levelStartInit uses.
        playMenuSound(audClip_alertSound, 1, false, 1);
        inGameAlerts.transform.position = new Vector3(0.25f, 13f, -1f);
        inGameAlerts.animation.Play("HighScore");
        iTween.MoveTo(inGameAlerts, iTween.Hash("y", inGameAlerts.transform.position.y - 3.5f, "time", inGameAlerts.animation["HighScore"].length, "easetype", iTween.EaseType.linear));
        
        
        
        yield return new WaitForSeconds(inGameAlerts.animation["HighScore"].length);
        inGameAlerts.transform.position = new Vector3(20, 20, 20);
        yield return null;
    }
    
    
    /// <summary>
    /// Same alert sequence as playAnimHighScore with the LevelUnlocked clip.
    /// </summary>
    IEnumerator playAnimLevelUnlock() {
        playMenuSound(audClip_alertSound, 1, false, 1);
        inGameAlerts.transform.position = new Vector3(0.25f, 13f, -1f);
        inGameAlerts.animation.Play("LevelUnlocked");
        iTween.MoveTo(inGameAlerts, iTween.Hash("y", inGameAlerts.transform.position.y - 3.5f, "time", inGameAlerts.animation["LevelUnlocked"].length, "easetype", iTween.EaseType.linear));
        
        yield return new WaitForSeconds(inGameAlerts.animation["LevelUnlocked"].length);
        inGameAlerts.transform.position = new Vector3(20, 20, 20);
    }
    
    //MENU ANIMATIONS-----------
    //-----RESULTS PAGE ANIM IN-----------------
    IEnumerator resultsPageAnimIn(int type) {
        // Type 0 runs at the end of a run with the full results animation; type 1 only saves the
        // best score and rating before leaving or for the high-next screen.
        allowTouch = false;
        
        int starRating;
        int bestScoreCache;
        
        // Keys use the level number, whatLevel - 2; a stored best of 0 or one below height is
        // replaced by this run's height, and bestScoreCache keeps the value to display.
        if(whatLevel  == 3) {
            starRating = PlayerPrefs.GetInt("Level1 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 1");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 1", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 4) {
            starRating = PlayerPrefs.GetInt("Level2 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 2");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 2", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 5) {
            starRating = PlayerPrefs.GetInt("Level3 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 3");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 3", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 6) {
            starRating = PlayerPrefs.GetInt("Level4 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 4");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 4", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 7) {
            starRating = PlayerPrefs.GetInt("Level5 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 5");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 5", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 8) {
            starRating = PlayerPrefs.GetInt("Level6 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 6");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 6", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 9) {
            starRating = PlayerPrefs.GetInt("Level7 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 7");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 7", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else if(whatLevel == 10) {
            starRating = PlayerPrefs.GetInt("Level8 Rating");
            
            bestScoreCache = PlayerPrefs.GetInt("Best Score 8");
            if(bestScoreCache == 0 || height > bestScoreCache) {
                PlayerPrefs.SetInt("Best Score 8", (int)height);
                bestScoreCache = (int)height;
            }
        }
        else {
            bestScoreCache = 0;
            starRating = 1;
        }
        
        // All five stars start grey; the band height falls in then fills them from the left.
        star1.texture = starGrey;
        star2.texture = starGrey;
        star3.texture = starGrey;
        star4.texture = starGrey;
        star5.texture = starGrey;
        
        //Star rating setup
        if(height < scoreLevels[0]) {
            // Bands give 1 to 5 stars, one more per threshold passed. starRating starts as the
            // stored rating and is only raised, so it ends as the larger of stored and this run.
            // For example whatLevel 3 at height 3000 falls in 2500..4250: three stars filled, and
            // a stored 4 stays 4.
            if(starRating <= 1) {
                starRating = 1;
            }
            star1.texture = starFill;
        }
        else if(height >= scoreLevels[0] && height < scoreLevels[1]) {
            if(starRating <= 2) {
                starRating = 2;
            }
            star1.texture = starFill;
            star2.texture = starFill;
        }
        else if(height >= scoreLevels[1] && height < scoreLevels[2]) {
            if(starRating <= 3) {
                starRating = 3;
            }
            star1.texture = starFill;
            star2.texture = starFill;
            star3.texture = starFill;
        }
        else if(height >= scoreLevels[2] && height < scoreLevels[3]) {
            if(starRating <= 4) {
                starRating = 4;
            }
            star1.texture = starFill;
            star2.texture = starFill;
            star3.texture = starFill;
            star4.texture = starFill;
        }
        else if(height >= scoreLevels[3]) {
            starRating = 5;
            star1.texture = starFill;
            star2.texture = starFill;
            star3.texture = starFill;
            star4.texture = starFill;
            star5.texture = starFill;
        }
        
        // The stored rating only goes up. Levels 1 to 3 (whatLevel 3 to 5) also write the next
        // level's unlock at 3 stars or more; since starRating already includes the stored best, a
        // weak run on a level once rated 3 still writes it.
        if(whatLevel == 3) {
            if(starRating > PlayerPrefs.GetInt("Level1 Rating")) {
                PlayerPrefs.SetInt("Level1 Rating", starRating);
            }
            
            if(starRating >= 3) {
                PlayerPrefs.SetInt("Unlock Level2", 1);
            }
        }
        else if(whatLevel == 4) {
            if(starRating > PlayerPrefs.GetInt("Level2 Rating")) {
                PlayerPrefs.SetInt("Level2 Rating", starRating);
            }
            if(starRating >= 3) {
                PlayerPrefs.SetInt("Unlock Level3", 1);
            }
        }
        else if(whatLevel == 5) {
            if(starRating > PlayerPrefs.GetInt("Level3 Rating")) {
                PlayerPrefs.SetInt("Level3 Rating", starRating);
            }
            if(starRating >= 3) {
                PlayerPrefs.SetInt("Unlock Level4", 1);
            }
        }
        else if(whatLevel == 6) {
            if(starRating > PlayerPrefs.GetInt("Level4 Rating")) {
                PlayerPrefs.SetInt("Level4 Rating", starRating);
            }
        }
        else if(whatLevel == 7) {
            if(starRating > PlayerPrefs.GetInt("Level5 Rating")) {
                PlayerPrefs.SetInt("Level5 Rating", starRating);
            }
        }
        else if(whatLevel == 8) {
            if(starRating > PlayerPrefs.GetInt("Level6 Rating")) {
                PlayerPrefs.SetInt("Level6 Rating", starRating);
            }
        }
        else if(whatLevel == 9) {
            if(starRating > PlayerPrefs.GetInt("Level7 Rating")) {
                PlayerPrefs.SetInt("Level7 Rating", starRating);
            }
        }
        else if(whatLevel == 10) {
            if(starRating > PlayerPrefs.GetInt("Level8 Rating")) {
                PlayerPrefs.SetInt("Level8 Rating", starRating);
            }
        }
        
        // Type 0: music fades to 0.05 over 2 s, the results page appears, HUD pieces slide away
        // (meter and slots to x -15, chin and score panels left, pause button to viewport x 1.4),
        // the page drops to y 0, and the score label counts from 0 to height over 1 s through
        // heightValueTo.
        if(type == 0) {
            iTween.AudioTo(this.gameObject, iTween.Hash("volume", 0.05f, "time", 2, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(2);
            
            resultsPage.SetActiveRecursively(true);
            
            resultsMenu_bestScore.text = bestScoreCache.ToString();
            
            playSoundOnOther(sosumiParent, loseClip, 0.7f, false, 1);
            iTween.MoveTo(healthMeter, iTween.Hash("x", -15, "y", -12.6f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            
            iTween.MoveTo(itemsInSlot[0].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.MoveTo(itemsInSlot[1].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.MoveTo(itemsInSlot[2].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            iTween.MoveTo(itemsInSlot[3].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            
            iTween.MoveTo(chinMeterPanel, iTween.Hash("x", -100, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            
            iTween.MoveTo(resultsPage, iTween.Hash("y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            
            StartCoroutine(socialButtonsAnim());
            StartCoroutine(resultsMenuButtonsAnim());
            
            iTween.MoveTo(scoreController, iTween.Hash("x", -16, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            
            iTween.MoveTo(pauseButton.gameObject, iTween.Hash("x", 1.4f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
            
            yield return new WaitForSeconds(0.3f);
            
            resultsScoreAnchor.SetActiveRecursively(true);
            TweenColor.Begin(resultsMenu_score.gameObject, 0.1f, new Color32(255,255,255,255));
            TweenColor.Begin(resultsMenu_bestScore.gameObject, 0.1f, new Color32(255,255,255,255));
            
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", height, "time", 1, "onupdate", "heightValueTo", "easetype", iTween.EaseType.linear));
        }
    }
    
    
    //---------Try again results page animation -------------
    IEnumerator tryAgainResultsPageAnimOut() {
        // Try Again: results buttons and labels hide, the page lifts to y 1, slots are refilled
        // through ConsumableDragInGame.fillSlotsIfPurchase, and the consumable panel slides in
        // over a half-dark screen; its buttons are handled in Update.
        fb_Button.SetActiveRecursively(false);
        tw_Button.SetActiveRecursively(false);
        mm_Button.SetActiveRecursively(false);
        ty_Button.SetActiveRecursively(false);
        nl_Button.SetActiveRecursively(false);
        resultsScoreAnchor.SetActiveRecursively(false);
        
        iTween.MoveTo(resultsPage, iTween.Hash("y", 1, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
        
        yield return new WaitForSeconds(0.3f);
        
        ConsumableDragInGame.fillSlotsIfPurchase(itemsInSlot);
        
        iTween.MoveTo(dragConsPanel, iTween.Hash("x", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        
        resultsPage.SetActiveRecursively(false);
        
        darkScreenPanel.SetActiveRecursively(true);
        TweenColor.Begin(darkScreenPanel, 0.1f, new Color(1,1,1,0.5f));
    }
    
    /// <summary>
    /// Reverse of tryAgainResultsPageAnimOut: the panel slides back out to x 800 and the results
    /// page, buttons and labels return.
    /// </summary>
    IEnumerator tryAgainResultsPageAnimBack() {
        resultsPage.SetActiveRecursively(true);
        
        TweenColor.Begin(darkScreenPanel, 0, new Color(1,1,1,0));
        darkScreenPanel.SetActiveRecursively(false);
        iTween.MoveTo(dragConsPanel, iTween.Hash("x", 800, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        
        yield return new WaitForSeconds(0.3f);
        
        iTween.MoveTo(resultsPage, iTween.Hash("y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        
        StartCoroutine(socialButtonsAnim());
        StartCoroutine(resultsMenuButtonsAnim());
        
        yield return new WaitForSeconds(0.3f);
        
        resultsScoreAnchor.SetActiveRecursively(true);
        TweenColor.Begin(resultsMenu_score.gameObject, 0.1f, new Color32(255,255,255,255));
        TweenColor.Begin(resultsMenu_bestScore.gameObject, 0.1f, new Color32(255,255,255,255));
    }
    
    //--Social buttons------------------
    IEnumerator socialButtonsAnim() {
        
        // Real-time wait, so the buttons appear even while play is frozen.
        yield return StartCoroutine(realTimeWaiter(0.25f));
        
        fb_Button.SetActiveRecursively(true);
        tw_Button.SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Main Menu and Try Again appear after 0.25 s of real time; Next Level only when the next
    /// level is open and this is not the last level.
    /// </summary>
    IEnumerator resultsMenuButtonsAnim() {
        yield return StartCoroutine(realTimeWaiter(0.25f));
        mm_Button.SetActiveRecursively(true);
        ty_Button.SetActiveRecursively(true);
        
        if(nextLevelUnlock && whatLevel != 10) {
            nl_Button.SetActiveRecursively(true);
        }
    }
    
    /// <summary>
    /// Hides the social buttons after one frame.
    /// </summary>
    IEnumerator socialButtonsAnimOut() {
        yield return null;
        fb_Button.SetActiveRecursively(false);
        tw_Button.SetActiveRecursively(false);
    }
    
    //---------END Results page animation -----------
    //-------Ready and go animation ---------------
    IEnumerator readyGoAnim(int type) {
        
        // Ready and Go each show for 1.5 s of real time with tweens that ignore the time scale, so
        // the sequence runs while Time.timeScale is still at the frozen value. Sources muted by
        // the pause code are unmuted first.
        float timerDelta = 0;
        
        sfxPlayer.mute = false;
        
        sosumiParent.SendMessage("unMuteAudioSources");
        
        iTween.ScaleTo(readyButton.gameObject, iTween.Hash("x", 0.3f, "y", 0.2f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
        
        playSoundOnOther(sosumiParent, audClip_ready, 0.6f, false, 0.6f);
        
        pausedPage.SetActiveRecursively(false);
        
        timerDelta = Time.realtimeSinceStartup + 1.5f;
        
        while(Time.realtimeSinceStartup < timerDelta) {
            yield return null;
        }
        
        readyButton.gameObject.transform.localScale = Vector3.zero;
        
        iTween.ScaleTo(goButton.gameObject, iTween.Hash("x", 0.3f, "y", 0.2f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
        
        playMenuSound(audClip_go, 1, false, 1);
        
        timerDelta = Time.realtimeSinceStartup + 1.5f;
        
        while(Time.realtimeSinceStartup < timerDelta) {
            yield return null;
        }
        
        goButton.gameObject.transform.localScale = Vector3.zero;
        
        // Resume only: the saved character state, music volume and position come back and time
        // runs again. At level start (type 0) time is already running.
        if(type == 1) {
            character.sosumiStates = character.savedSosumiStates;
            thisAudioSource.volume = volume;
            thisAudioSource.time = pausedClipPoint;
            thisAudioSource.Play();
            
            Time.timeScale = 1;
        }
        
        allowTouch = true;
    }
    //---------END GO/READY ANIMATION--------------
    
    
    //-------BeginPauseMenuUtilities ------
    
    void resumeFromPaused() {
        // Clearing backgroundPaused first means a later pause or focus message will not start a
        // second resume.
        backgroundPaused = false;
        TweenColor.Begin(darkScreenPanel.gameObject, 0.3f, new Color(1, 1, 1, 0));
        StartCoroutine(readyGoAnim(1));
        
    }
    
    //--NEXT LEVEL AND RESTART LEVEL LOADER------
    IEnumerator loadNextLevel() {
        // Time scale goes back to 1 before the fade, so the 1 s scaled wait is not stretched by a
        // freeze; preferences are saved and scene 1 loads.
        cameraFadeInstance.enabled = true;
        Time.timeScale = 1;
        CameraFade.FadeOutMain();
        yield return new WaitForSeconds(1);
        
        PlayerPrefs.Save();
        
        Application.LoadLevel(1);
    }
    
    /// <summary>
    /// Bought consumables still in slots are given back to the store counts, and
    /// resultsPageAnimIn(1) saves the best score and rating before scene 1 loads.
    /// </summary>
    IEnumerator loadMainMenu() {
        cameraFadeInstance.enabled = true;
        Time.timeScale = 1;
        CameraFade.FadeOutMain();
        
        recyclePurchasedConsumables();
        
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(resultsPageAnimIn(1));
        
        PlayerPrefs.Save();
        
        Application.LoadLevel(1);
        
    }
    
    /// <summary>
    /// Each slot holding a bought item adds one to its store count: type 1 hatStoreCount, 2
    /// balloonStoreCount, 3 foodStoreCount; two bought balloons add 2.
    /// </summary>
    void recyclePurchasedConsumables() {
        for(int i = 0; i < 4; i++) {
            if(itemsInSlot[i].isPurchase) {
                switch(itemsInSlot[i].type) {
                case 1:
                    PlayerPrefs.SetInt("hatStoreCount", PlayerPrefs.GetInt("hatStoreCount") + 1);
                    break;
                case 2:
                    PlayerPrefs.SetInt("balloonStoreCount", PlayerPrefs.GetInt("balloonStoreCount") + 1);
                    break;
                case 3:
                    PlayerPrefs.SetInt("foodStoreCount", PlayerPrefs.GetInt("foodStoreCount") + 1);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Single-slot form of recyclePurchasedConsumables; it does not check isPurchase itself.
    /// </summary>
    void recyclePurchasedConsumable(slotItem item) {
        switch(item.type) {
        case 1:
            PlayerPrefs.SetInt("hatStoreCount", PlayerPrefs.GetInt("hatStoreCount") + 1);
            break;
        case 2:
            PlayerPrefs.SetInt("balloonStoreCount", PlayerPrefs.GetInt("balloonStoreCount") + 1);
            break;
        case 3:
            PlayerPrefs.SetInt("foodStoreCount", PlayerPrefs.GetInt("foodStoreCount") + 1);
            break;
        }
    }
    
    /// <summary>
    /// Tween callback: the results score label shows the tweened value truncated to a whole number.
    /// </summary>
    void heightValueTo(float newValue) {
        newValue = (int)newValue;
        resultsMenu_score.text = newValue.ToString();
    }
    
    /// <summary>
    /// Freezes play. With no clip (pause button) the pause page and an 80 % dark screen appear;
    /// with a clip, only the clip plays, and 0.05 s later height is set to scoreLevels[3]. Either
    /// way the current state is saved for readyGoAnim(1), the state becomes Menu so Update's menu
    /// ray cast takes over, and the music position is stored.
    /// </summary>
    IEnumerator pausedMenuActivate(AudioClip clip) {
        
        if(clip!=null){
           playMenuSound(clip, 1, false, 1); 
        }
        
        
        ropeAudio.mute = true;
        sfxPlayer.mute = true;
        
        sosumiParent.SendMessage("muteAudioSources");
        
        character.savedSosumiStates = character.sosumiStates;
        
        if(clip==null){
            pausedPage.SetActiveRecursively(true);
        }
        
        if(clip==null){
            TweenColor.Begin(darkScreenPanel.gameObject, 0.3f, new Color(1, 1, 1, 0.8f));
        }
        
        character.sosumiStates = character.characterStates.Menu;
        
        pausedClipPoint = thisAudioSource.time;
        
        thisAudioSource.Stop();
        
        yield return new WaitForSeconds(0.05f);
        if(clip!=null){
           height = scoreLevels[3];
        }
        // A tiny nonzero timeScale stalls physics and scaled waits; the menu coroutines use
        // real-time waits and tweens that ignore the time scale, which is why they still run.
        Time.timeScale = 0.000001f;
    }
    
    /// <summary>
    /// Saves results (type 1), waits 1.5 s of real time, slides the HUD away, and shows the dark
    /// screen and high-next panel. On the last level the next-level controls are hidden and the
    /// main menu button moves to x 10.
    /// </summary>
    IEnumerator highNextActivate() {
        StartCoroutine(resultsPageAnimIn(1));
        
        yield return StartCoroutine(realTimeWaiter(1.5f));
        
        iTween.MoveTo(pauseButton.gameObject, iTween.Hash("x", 1.4f, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(healthMeter, iTween.Hash("x", -15, "y", -12.6f, "time", 0.5f, "ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        
        iTween.MoveTo(itemsInSlot[0].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(itemsInSlot[1].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(itemsInSlot[2].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(itemsInSlot[3].backGround.gameObject, iTween.Hash("x", -15, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeInExpo));
        
        iTween.MoveTo(chinMeterPanel, iTween.Hash("x", -100, "time", 0.5f,"ignoretimescale",true, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        // PANELS NEEDED
        darkScreenPanel.SetActiveRecursively(true);
        highNextPanel.SetActiveRecursively(true);
        
        if(whatLevel == 10) {
            highNext_nextLevelButton.SetActiveRecursively(false);
            highNext_nextLevel.SetActiveRecursively(false);
            highNext_mainMenuButton.transform.localPosition = new Vector3(10, -200.8f, 0);
        }
        
        TweenColor.Begin(darkScreenPanel, 1f, new Color(1, 1, 1,0.8f));
        
        StartCoroutine(socialButtonsAnim());
        yield return StartCoroutine(realTimeWaiter(0.8f));
    }
    
    /// <summary>
    /// Reverse of highNextActivate: panel up, dark screen cleared, HUD slid back to its home
    /// positions (slots to resetPos), then play resumes through resumeFromPaused.
    /// </summary>
    IEnumerator highNextDeactivate() {
        StartCoroutine(socialButtonsAnimOut());
        
        yield return StartCoroutine(realTimeWaiter(0.25f));
        
        iTween.MoveTo(highNextPanel, iTween.Hash("y", 800, "time", 0.4f,"ignoretimescale",true, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        
        TweenColor.Begin(darkScreenPanel, 1f, new Color(1, 1, 1, 0f));
        
        yield return StartCoroutine(realTimeWaiter(0.4f));
        
        iTween.MoveTo(pauseButton.gameObject, iTween.Hash("x", 0.93f, "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(healthMeter, iTween.Hash("position", Camera.main.ViewportToWorldPoint(new Vector3(0.125f, 0.078f, 1)), "time", 0.5f, "ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        
        
        
        iTween.MoveTo(itemsInSlot[0].backGround.gameObject, iTween.Hash("position", itemsInSlot[0].resetPos(), "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(itemsInSlot[1].backGround.gameObject, iTween.Hash("position", itemsInSlot[1].resetPos(), "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(itemsInSlot[2].backGround.gameObject, iTween.Hash("position", itemsInSlot[2].resetPos(), "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(itemsInSlot[3].backGround.gameObject, iTween.Hash("position", itemsInSlot[3].resetPos(), "time", 0.5f,"ignoretimescale",true, "easetype", iTween.EaseType.easeOutExpo));
        
        iTween.MoveTo(chinMeterPanel, iTween.Hash("x", -220, "time", 0.5f,"ignoretimescale",true, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        
        yield return StartCoroutine(realTimeWaiter(0.6f));
        
        darkScreenPanel.SetActiveRecursively(false);
        highNextPanel.SetActiveRecursively(false);
        resumeFromPaused();
    }
    
    
    
    
    
    /// <summary>
    /// Waits on Time.realtimeSinceStartup, which keeps counting while timeScale is near zero.
    /// </summary>
    IEnumerator realTimeWaiter(float amount) {
        float timerDelta = Time.realtimeSinceStartup + amount;
        
        while(Time.realtimeSinceStartup < timerDelta) {
            yield return null;
        }
        
    }
    
    /// <summary>
    /// Background pause: the same freeze as the pause menu without showing UI or switching to Menu,
    /// so the lifecycle handlers can later resume through resumeFromPaused.
    /// </summary>
    IEnumerator pausedActivate() {
        ropeAudio.mute = true;
        
        character.savedSosumiStates = character.sosumiStates;
        
        pausedClipPoint = thisAudioSource.time;
        thisAudioSource.Stop();
        
        yield return new WaitForSeconds(0.05f);
        
        Time.timeScale = 0.000001f;
    }
    //-------END PauseMenuUtilities------
    
    //-------BeginDamageAnimation------
    IEnumerator healthMeterSplatAnim() {
        // Plays the meter's Warning clip every frame for as long as the state stays Dizzy.
        while(character.sosumiStates == character.characterStates.Dizzy) { 
            healthMeter.animation.Play("Warning");
            yield return null;
        }
        
    }
    
    //-------END DamageAnimation-------
    //-------BeginMiscUtilities--------------
    void resetLayerIgnore(bool isCollide) {
        // true makes physics ignore collisions between layers 14 and 12 and between 8 and 12;
        // false lets them collide again.
        Physics.IgnoreLayerCollision(14, 12, isCollide);
        Physics.IgnoreLayerCollision(8, 12, isCollide);
    }
    
    /// <summary>
    /// Plays the clip once on the rope source without disturbing its muted loop setting.
    /// </summary>
    public void playRope(AudioClip aClip) {
        ropeAudio.audio.clip = aClip;
        ropeAudio.PlayOneShot(aClip);
        
    }
    
    
    /// <summary>
    /// Waits one frame, then calls IABAndroid.purchaseProduct; the Slot3 caller has already set
    /// character.stationary, so menu clicks are ignored meanwhile.
    /// </summary>
    IEnumerator sendPurchaseWithVerify(string item, int count) {
        
        yield return null;
        IABAndroid.purchaseProduct(item);
    }
    
    /// <summary>
    /// Level 1 only: after the given delay, one pooled balloon (layer 18, tag Balloon) is dropped
    /// from (0, 35).
    /// </summary>
    IEnumerator fuckingFreeBalloon(float wait) {
        yield return new WaitForSeconds(wait);
        GameObject go = recycleBin.getBalloon();
        go.transform.position = new Vector3(0, 35, 0);
    }
    /// <summary>
    /// Per-run counters, reset in levelStartInit.
    /// </summary>
    public static int ach_bLeeCount = 0;
    public static int ach_birdCount = 0;
    public static int ach_balloonCount = 0;
    
    /// <summary>
    /// Adds to the run counters and sets at most one achievement flag per call, leaving flags
    /// already set alone: Bruce Lee on the 3rd, balloon on the 5th, bird on the 20th. With ach_bLee
    /// already 1, a call that brings the balloon count to 5 sets ach_balloon.
    /// </summary>
    public static void achievementTracker(int bLee, int balloon, int bird) {
        ach_bLeeCount 		+= bLee;
        ach_balloonCount 	+= balloon;
        ach_birdCount 		+= bird;
        
        if(ach_bLeeCount > 2 && PlayerPrefs.GetInt("ach_bLee") == 0) {
            PlayerPrefs.SetInt("ach_bLee", 1);
        }
        else if(ach_balloonCount > 4 && PlayerPrefs.GetInt("ach_balloon") == 0) {
            PlayerPrefs.SetInt("ach_balloon", 1);
        }
        else if(ach_birdCount > 19 && PlayerPrefs.GetInt("ach_bird") == 0) {
            PlayerPrefs.SetInt("ach_bird", 1);
        }
    }
    
    /// <summary>
    /// Shared by the two lifecycle handlers below; cleared by resumeFromPaused.
    /// </summary>
    bool backgroundPaused = false;
    
    /// <summary>
    /// Backgrounding during play pauses the game, and returning resumes it once with the ready/go
    /// sequence, on whichever of the pause and focus messages comes first. This is skipped in the
    /// macOS editor and while a menu is open.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if(Application.platform != RuntimePlatform.OSXEditor) {
            // Backgrounding while a menu is open leaves the menu's own freeze in place; only live
            // play goes through pausedActivate.
            if(isPause && character.sosumiStates != character.characterStates.Menu) {
                backgroundPaused = true;
                allowTouch = false;
                StartCoroutine(pausedActivate());
                Debug.Log("Application is Background");
            }
            else if(!isPause && backgroundPaused && !endGame && character.sosumiStates != character.characterStates.Menu) {
                resumeFromPaused();
                Debug.Log("Application is Focus from Pause");
            }
        }
    }
    
    /// <summary>
    /// Regaining focus resumes only when a background pause is pending, the run is live and no menu
    /// is open; losing focus only logs.
    /// </summary>
    void OnApplicationFocus(bool isFocus) {
        if(Application.platform != RuntimePlatform.OSXEditor) {
            if(isFocus && backgroundPaused && !endGame && character.sosumiStates != character.characterStates.Menu) {
                resumeFromPaused();
                Debug.Log("Application is Focus from Background");
            }
            else if(!isFocus) {
                Debug.Log("Application is not Focus");
            }
        }
    }
    
    /// <summary>
    /// Posts the current height as a share message when a Facebook session exists; otherwise starts
    /// a login and posts nothing in that call.
    /// </summary>
    void reportFb() {
        Debug.Log("reportFB");
        if(FacebookAndroid.isSessionValid()) {
            FacebookAndroid.showPostMessageDialogWithOptions("http://www.gamesite.example", "Chin Up Game", string.Empty, "Just scored " + height.ToString() + " points in Chin Up! You think you can beat that?" );
        }
        else {
            FacebookAndroid.login();
        }
    }
    
    /// <summary>
    /// Posts the current height as a status when logged in to Twitter; otherwise opens the login
    /// dialog and posts nothing in that call.
    /// </summary>
    void reportTw() {
        Debug.Log("reportTW");
        if(TwitterAndroid.isLoggedIn()) {
            TwitterAndroid.postUpdate("Just scored " + height.ToString() + " points in Chin Up! You think you can beat that? http://www.gamesite.example");
        }
        else {
            TwitterAndroid.showLoginDialog();
        }
    }
        
    //OBJECT POOLING RECYCLER --------------------
    public class objectRecycler {
		
		/// <summary>
		/// Pool shared by every spawner: each entry pairs a scene instance with its type number and
		/// stage. An object counts as free while inactive; handing one out activates it, and it
		/// comes back through freeObjectInRecycler or removeAllObjects.
		/// </summary>
		List<GameObject> objectList;
		GameObject objectToRecycle;
		GameObject freeObject;
		int objectToRecycleIndex;
		
		/// <summary>
		/// Every pooled entry; each lookup runs a fresh LINQ query over it.
		/// </summary>
		List<itemProgression> objList;
		
		/// <summary>
		/// Pool entry: obj, the number it is requested under (itemType), and stage, the lowest
		/// currentStage at which it can be handed out.
		/// </summary>
		public class itemProgression {
			public GameObject obj;
			public int itemType;
			public int stage;
			public int qty;
			
			/// <summary>
			/// Deactivates the object it is given.
			/// </summary>
			public itemProgression(GameObject o, int type, int s){
				obj = o;
				obj.active = false;
				itemType = type;
				stage = s;
			}
		}
		
		/// <summary>
		/// Adds every entry of the stage, power-up, food and zodiac lists qty times, and every bird
		/// and firework entry once. Each entry's obj is replaced by an inactive Instantiate copy,
		/// so the pool holds scene instances rather than loaded prefabs.
		/// </summary>
		public objectRecycler(
			itemProgression[] stage1, itemProgression[] stage2, itemProgression[] stage3, itemProgression[] stage4, 
			itemProgression[] pwrUp, itemProgression[] food, itemProgression[] zodiac, itemProgression[] birdObjs, itemProgression[] birdsBG, itemProgression[] firework, itemProgression[] fireworkBG, int qty) 
		{
			objList = new List<itemProgression>();
			for(int i = 0; i < stage1.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(stage1[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(stage1[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < stage2.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(stage2[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(stage2[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < stage3.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(stage3[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(stage3[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < stage4.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(stage4[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(stage4[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < pwrUp.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(pwrUp[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(pwrUp[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < food.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(food[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(food[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < zodiac.Length; i++) {
				for(int j = 0; j < qty; j++) {
					objList.Add(zodiac[i]);
					int index = objList.Count - 1;
					objList[index].obj = Instantiate(zodiac[i].obj) as GameObject;
					objList[index].obj.SetActiveRecursively(false);
				}
			}
			
			for(int i = 0; i < birdObjs.Length; i++) {
				objList.Add(birdObjs[i]);
				int index = objList.Count - 1;
				objList[index].obj = Instantiate(birdObjs[i].obj) as GameObject;
				objList[index].obj.SetActiveRecursively(false);
			}
			
			for(int i = 0; i < birdsBG.Length; i++) {
				objList.Add(birdsBG[i]);
				int index = objList.Count - 1;
				objList[index].obj = Instantiate(birdsBG[i].obj) as GameObject;
				objList[index].obj.SetActiveRecursively(false);
			}
			
			for(int i = 0; i < firework.Length; i++) {
				objList.Add(firework[i]);
				int index = objList.Count - 1;
				objList[index].obj = Instantiate(firework[i].obj) as GameObject;
				objList[index].obj.SetActiveRecursively(false);
			}
			for(int i = 0; i < fireworkBG.Length; i++) {
				objList.Add(fireworkBG[i]);
				int index = objList.Count - 1;
				objList[index].obj = Instantiate(fireworkBG[i].obj) as GameObject;
				objList[index].obj.SetActiveRecursively(false);
			}
		}
		
		/// <summary>
		/// Returns the object of a random one of the first three inactive entries, of any layer,
		/// without activating it.
		/// </summary>
		public GameObject getPowerUp() {
			var queryHack = from i in objList
				where i.obj.active == false
				select i;
			freeObject = null;
			freeObject = queryHack.ElementAtOrDefault(new System.Random().Next(3)).obj;
			
			return freeObject;
		}
		
		/// <summary>
		/// Random inactive layer 18 entry tagged Balloon, activated with physics on, drag 2, no
		/// spin, and its Idle clip playing.
		/// </summary>
		public GameObject getBalloon() {
			var queryHack = from i in objList where i.obj.active == false && i.obj.layer == 18 && i.obj.tag == "Balloon" select i;
			
			freeObject = queryHack.ElementAtOrDefault(new System.Random().Next() % queryHack.Count()).obj;
			freeObject.SetActiveRecursively(true);
			freeObject.rigidbody.isKinematic = false;
			freeObject.rigidbody.drag = 2f;
			freeObject.rigidbody.angularVelocity = Vector3.zero;
			
			if(freeObject.animation != null && freeObject.layer != 26 && freeObject.layer != 29 && freeObject.layer != 30 && freeObject.layer != 31) {
				freeObject.animation.Play("Idle");
			}
			
			return freeObject;
		}
		
		/// <summary>
		/// Candidates are inactive entries whose object's layer equals type and whose stage is
		/// unlocked; one is chosen by System.Random().Next() modulo the candidate count.
		/// </summary>
		public GameObject getNextFreeObject(int type) {
			var queryHack = from i in objList
				where (i.obj.active == false && i.obj.layer == type && i.stage <= currentStage)
					select i;
			
			freeObject = null;
			
			if(queryHack.Count() != 0) {
				freeObject = queryHack.ElementAtOrDefault(new System.Random().Next() % queryHack.Count()).obj;
			}
			
			// When nothing matches, a random entry of the same layer and unlocked stage is cloned and
			// added to the pool, so the pool grows instead of returning null.
			if(queryHack.Count() == 0) {
				var sameType = (from i in objList where i.obj.layer == type && i.stage <= currentStage select i).ToList();
				int randomObject = UnityEngine.Random.Range(0, sameType.Count());
				
				freeObject = Instantiate(sameType[randomObject].obj) as GameObject;
				
				
				itemProgression newItemProgression = new itemProgression(freeObject, sameType[randomObject].itemType, sameType[randomObject].stage);
				objList.Add(newItemProgression);
			}
			
			// Set-up on activation by layer: 11 (stage objects) gets drag 1 and a constant
			// downward force of 20; 18, 23 and 24 go non-kinematic with drag 2 and no spin. Layers
			// 26, 29, 30 and 31 skip the Idle clip, and Firecracker-tagged objects are turned to x
			// 270.
			freeObject.SetActiveRecursively(true);
			
			if(freeObject.layer == 11) {
				freeObject.rigidbody.drag = 1f;
				freeObject.constantForce.force = new Vector3(0, -20, 0);
			}
			else if(freeObject.layer == 18 || freeObject.layer == 23 || freeObject.layer == 24) {
				freeObject.rigidbody.isKinematic = false;
				freeObject.rigidbody.drag = 2f;
				freeObject.rigidbody.angularVelocity = Vector3.zero;
			}
			
			if(freeObject.animation != null && freeObject.layer != 26 && freeObject.layer != 29 && freeObject.layer != 30 && freeObject.layer != 31) {
				freeObject.animation.Play("Idle");
			}
			
			if(freeObject.tag == "Firecracker") {
				freeObject.transform.eulerAngles = new Vector3(270, 0, 0);
			}
			
			return freeObject;
		}
		
		/// <summary>
		/// Each pass deactivates and unparents one random active entry; there are as many passes as
		/// entries, so every active one is reached.
		/// </summary>
		public void removeAllObjects() {
			for(int i = 0; i < objList.Count; i++) {
				var queryHack = from j in objList where j.obj.active == true select j;
				freeObject = null;
				
				if(queryHack.Count() != 0) {
					freeObject = queryHack.ElementAtOrDefault(new System.Random().Next() % queryHack.Count()).obj;
				}
				
				if(freeObject != null) {
					freeObject.SetActiveRecursively(false);
					freeObject.transform.parent = null;
				}
			}
		}
		
		/// <summary>
		/// Returns an object by layer: ordinary items are deactivated and their body reset
		/// (non-kinematic, still, unrotated, drag 0.5); layers 30 and 31 only have the root
		/// deactivated and are parked at (20, 20, 20); 26 and 29 are just deactivated. Every object
		/// is detached from its parent, for example a slot background.
		/// </summary>
		public void freeObjectInRecycler(GameObject objectToFree) {
			if(objectToFree.layer != 26 && objectToFree.layer != 29 && objectToFree.layer != 30 && objectToFree.layer != 31) {
				objectToFree.SetActiveRecursively(false);
				
				if(objectToFree.rigidbody != null) {
					objectToFree.rigidbody.isKinematic = false;
					objectToFree.rigidbody.velocity = Vector3.zero;
					objectToFree.rigidbody.rotation = Quaternion.identity;
					objectToFree.rigidbody.drag = 0.5f;
				}
			}
			else if(objectToFree.layer == 30 || objectToFree.layer == 31) {
				objectToFree.active = false;
				objectToFree.transform.position = new Vector3(20, 20, 20);
			}
			else {
				objectToFree.SetActiveRecursively(false);
			}
			objectToFree.transform.parent = null;
		}
	}
    
    //ITEM SLOT --------------------
    public class slotItem {
        /// <summary>
        /// One HUD item slot: the background object, the held item and its type (0 none, 1 hat, 2
        /// balloon, 3 food), whether the item was bought, whether the slot is empty (available) and
        /// locked, and its home position x, y.
        /// </summary>
        public GameObject item;
        public GameObject backGround;
        public bool isPurchase;
        public bool available;
        public int type;
        public float x;
        public float y;
        public bool isLocked = true;
        
        /// <summary>
        /// lockCode 1 means unlocked. Every new slot starts empty and anchors at viewport x 0.125,
        /// y 0.759.
        /// </summary>
        public slotItem(GameObject bag, int lockCode, Texture2D lockedTexture) {
            backGround = bag;
            if(lockCode == 1) {
                isLocked = false;
            }
            else {
                isLocked = true;
                backGround.renderer.material.mainTexture = lockedTexture;
            }
            type = 0;
            available = true;
            x = Camera.main.ViewportToWorldPoint(new Vector3(0.125f, 0, 0)).x;
            y = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.759f, 0)).y;
        }
        
        /// <summary>
        /// Moves the anchor down 3 units per index and places the background there at z -8, so slot
        /// 2 sits 6 units below slot 0. It changes y itself, so a second call for the same slot
        /// adds the offset again; resetPos only reads the stored home.
        /// </summary>
        public void updatePos(int pos) {
            if(pos != 0) {
                y += pos * -3;
            }
            backGround.transform.position = new Vector3(x, y, -8);
            backGround.transform.eulerAngles = new Vector3(backGround.transform.eulerAngles.x, backGround.transform.eulerAngles.y, 0);
        }
        
        /// <summary>
        /// Home position of the slot background, used on restart and by highNextDeactivate's return
        /// tweens.
        /// </summary>
        public Vector3 resetPos() {
            Vector3 pos = new Vector3(x, y, -8);
            return pos;
        }
        
        /// <summary>
        /// Sets all four fields; levelStartInit calls it with a new empty GameObject and type 0 to
        /// mark a slot empty and not bought.
        /// </summary>
        public void replaceGameObject(GameObject obj, int iType, bool avail, bool bought) {
            item = obj;
            available = avail;
            type = iType;
            isPurchase = bought;
        }
        
        /// <summary>
        /// Like replaceGameObject but leaves isPurchase unchanged; the slot helpers set it right
        /// after.
        /// </summary>
        public void addGameObject(GameObject obj, int iType, bool avail) {
            item = obj;
            available = avail;
            type = iType;
        }
    }
	
    //STAR IMAGES---------
    public Texture2D starGrey;
    
    /// <summary>
    /// Star textures: resultsPageAnimIn first sets all five star images to starGrey, then applies
    /// starFill by height band.
    /// </summary>
    public Texture2D starFill;
    
    /// <summary>
    /// Results-page star images found by path in Start.
    /// </summary>
    GUITexture star1;
    GUITexture star2;
    GUITexture star3;
    GUITexture star4;
    GUITexture star5;
    
    /// <summary>
    /// Set in Start from a component on the main camera.
    /// </summary>
    public static appleLoader appleLoaderInstance;
    
    /// <summary>
    /// Scene index set in Start; levels are scenes 3 to 10, and most save keys use whatLevel - 2 as
    /// the level number.
    /// </summary>
    public static int whatLevel;
    
    /// <summary>
    /// Drop-count divisors read by FallingObjects; Start sets 20, 15 and 10, and increaseDropRate
    /// doubles them at the 0.23 floor.
    /// </summary>
    public int modPowerUps;
    
    /// <summary>
    /// heightCalc sets it on every tick, to 5 when health is at or below 0.25 and to 15 otherwise.
    /// </summary>
    public static int modFood;
    
    public int modZodiac;
    
    //leve completed unlock next level
    bool nextLevelUnlock = false;
    
    //newHighScore for in game level
    private bool newHighScore = false;
    
    /// <summary>
    /// Best score loaded at run start; the first tick above it plays the high-score alert.
    /// </summary>
    float thisLevelHighScore = 0;
    
    /// <summary>
    /// Prefabs instantiated four times each in Start to show items in the slots.
    /// </summary>
    public GameObject slotFood;
    public GameObject slotHat;
    public GameObject slotBalloon;
    
    /// <summary>
    /// Per-level music volume, used by playSound and on resume.
    /// </summary>
    float volume = 0f;
    
    /// <summary>
    /// Full-screen UI panel faded in behind the pause, try-again and high-next screens.
    /// </summary>
    GameObject darkScreenPanel;
    
    GameObject highNextPanel;
    
    GameObject fb_Button;
    GameObject tw_Button;
    GameObject mm_Button;
    GameObject ty_Button;
    GameObject nl_Button;
    
    /// <summary>
    /// While true, LateUpdate stops mirroring the model.
    /// </summary>
    public bool easyFollow = false;
    
    GameObject chinMeterPanel;
    
    GameObject highNext_nextLevel;
    GameObject highNext_nextLevelButton;
    GameObject highNext_mainMenuButton;
    
    GameObject resultsScoreAnchor;
    UILabel resultsMenu_score;
    UILabel resultsMenu_bestScore;
    
    /// <summary>
    /// Platform x at the previous drag frame and the change since; OnCollisionStay consumes the
    /// change and zeroes it.
    /// </summary>
    float platformPosX, platformDeltaX;
    
    /// <summary>
    /// Sound preference read once in Start; every play helper needs it to equal 1.
    /// </summary>
    static float soundCache;
    
    /// <summary>
    /// Input gate: false during power moves, balloon lifts and background pauses; levelStartInit,
    /// readyGoAnim and the power coroutines turn it back on.
    /// </summary>
    bool allowTouch = false;
    
    /// <summary>
    /// Found by name in Start; birdFlock makes each new bird ignore the wall on its entry side.
    /// </summary>
    GameObject leftWall;
    GameObject rightWall;
    
    /// <summary>
    /// Consumable drag panel, kept off-screen at x 800 except while the try-again flow slides it
    /// in.
    /// </summary>
    GameObject dragConsPanel;
}
