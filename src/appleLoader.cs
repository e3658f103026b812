/*
 * Draws a spinning loader square centred on screen with IMGUI. A coroutine adds 30 degrees every
 * 0.2 seconds of real time, and OnGUI rotates the GUI about the square's centre before drawing it.
 */
using UnityEngine;
using System.Collections;

public class appleLoader : MonoBehaviour {


    public GUIStyle loaderStyle;

    float currentAngle, targetAngle;
    Vector2 size;
    Rect buttonRect;
    float screenWidthHalf, screenHeightHalf;

    float timeScale = 0;
    float timerDelta = 0;

    void Start(){

        // Screen sizes are ints, so the division happens before the value becomes a float: width
        // 1025 gives 512, not 512.5.
        screenWidthHalf = Screen.width / 2;
        screenHeightHalf = Screen.height / 2;

        // Both sides come from the width, which keeps the loader square; a width of 1024 gives 85
        // by 85.
        size.x = Screen.width/12;
        size.y = Screen.width/12;

        

        buttonRect = new Rect(screenWidthHalf - size.x /2, screenHeightHalf - size.y /2, size.x, size.y);

        iTween.Init(this.gameObject);
    }

    void OnEnable()
    {
        // Coroutines stop when the object is deactivated, so each enable starts a new spin loop.
        StartCoroutine(changeAngle()); 
    }

	void OnGUI () {
        // The rotation changes GUI.matrix for all later drawing, so the matrix is saved here and
        // restored after the group.
        Matrix4x4 matrix = GUI.matrix;
        currentAngle = targetAngle;
		GUIUtility.RotateAroundPivot(currentAngle, new Vector2(buttonRect.x + buttonRect.width / 2, buttonRect.y + buttonRect.height / 2));
		GUI.BeginGroup(buttonRect, string.Empty, loaderStyle);
        
        
        
		GUI.EndGroup();
        GUI.matrix = matrix;
	}

    IEnumerator changeAngle()
    {

        if (Application.loadedLevel > 1) //if it's in game, wait until the game is over
        {
            while (!controller.endGame)
            {
                // realtimeSinceStartup ignores Time.timeScale, so the spinner keeps turning while
                // the game is paused.
                timerDelta = Time.realtimeSinceStartup + 0.2f;
                targetAngle += 30;

                while(Time.realtimeSinceStartup < timerDelta){
                      yield return null;
                }
            }
        }
        else  //if it isnt in game, loop this thing until the load activated animation is over
        {
            while (gameObject.active)
            {
                timerDelta = Time.realtimeSinceStartup + 0.2f;
                targetAngle += 30;

                while (Time.realtimeSinceStartup < timerDelta)
                {
                    yield return null;
                }
            }
        }



    }


}
