/*
 * Moves a background bird right at 2.5 units per second each frame. The first collision recycles
 * it and stops the loop.
 */
using UnityEngine;
using System.Collections;

public class birdBGScript : MonoBehaviour {

	
	public bool flying;
	
	
	void OnEnable(){
		flying = true;
		StartCoroutine(moveBird());
	}
	
	void OnCollisionEnter(Collision other){
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
		flying = false;
	}
	
	 IEnumerator moveBird(){
		while(gameObject.active && flying){ //Until this script is disabled.
			gameObject.transform.position += new Vector3(2.5f * Time.deltaTime,0,0);
			yield return null;
		} //eof while.
	}
} //eof script
