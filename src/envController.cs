/*
 * While the game has started and not ended, plays FGScroll at speed 0.7 and lowers the background
 * half a unit per second.
 */
using UnityEngine;
using System.Collections;

public class envController : MonoBehaviour {
	
	public GameObject sosumiBg;
	public GameObject sosumiFg;
		
	
	IEnumerator startBgScroll(){
	
		while(!controller.endGame && controller.startGame){
			sosumiFg.animation["FGScroll"].speed = 0.7f;
			sosumiFg.animation.Play("FGScroll");
			sosumiBg.transform.position += new Vector3(0,-Time.deltaTime/2,0);
			yield return null;
		}
	}//eof
} //eof script
