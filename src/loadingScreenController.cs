/*
 * Shows a random tip on the loading screen, then loads the scene in StoreSaveManager.levelToLoad
 * one frame later.
 */
using UnityEngine;
using System.Collections;

public class loadingScreenController : MonoBehaviour {
	
	public UILabel loading;
	public UILabel tips;
    /// <summary>
    /// The size must match the entries filled in Start; the \n sequences inside the tips break the
    /// label's lines.
    /// </summary>
    private string[] tipsArray = new string[17];

	// Use this for initialization
	void Start () {

        tipsArray[0] = "TIP : Don't move the \n platform too fast \n or Chin will fall off!!!";
        tipsArray[1] = "TIP : Buy slots in \n the store to survive \n longer";
        tipsArray[2] = "TIP : Keep your finger on \n the screen for \noptimal control";
        tipsArray[3] = "TIP : Red Power ups add a \nbonus to your score!!!";
        tipsArray[4] = "Like the game?\nPlease rate it!";
        tipsArray[5] = "TIP : Get at least three\nstars to\nunlock the next level!!!";
        tipsArray[6] = "TIP : Watch out for\nfirecrackers! They'll push\nyou off!!";
        tipsArray[7] = "TIP : Balloons = 1 up!!! \n Store as many as possible!";
        tipsArray[8] = "See if you can reach\nouter space!!!";
        tipsArray[9] = "TIP : Beware of angry birds\nmythical creatures,\n and demons!";
        tipsArray[10] = "The higher you go\nthe stranger it gets!";
        tipsArray[11] = "Make your day easier,\nunlock slots!";
        tipsArray[12] = "Having trouble? Visit the \n store for Balloons, Potions,\nand Hats!";
        tipsArray[13] = "Your HP is displayed\nin a bottle on the the\nbottom left corner.";
        tipsArray[14] = "TIP : Remember... you control\nthe platform, not\nMr. Chin!";
        tipsArray[15] = "Can you collect all the\nsigns of the zodiac?";
        tipsArray[16] = "Protect yourself with hats!";
		
		
		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to 16 and
		// every tip can appear.
		tips.text = tipsArray[Random.Range(0,tipsArray.Length)];

        StartCoroutine(bufferLoading());
	}

    IEnumerator bufferLoading()
    {
        // Waiting one frame lets the loading screen and its tip draw before the level load starts.
        yield return null;
        Application.LoadLevel(StoreSaveManager.levelToLoad);
    }
	}
