/*
 * Plays Shoot on each enable, then returns the object to the recycler four seconds later.
 */
using UnityEngine;
using System.Collections;

public class fireworkBGScript : MonoBehaviour {
	
		public GameObject animationRoot;
	
	void OnEnable(){
		animationRoot.animation.Play ("Shoot");	
		StartCoroutine(selfDestruct(4));
	}
	
	IEnumerator selfDestruct(float wait){
		yield return new WaitForSeconds (wait);
		controller.recycleBin.freeObjectInRecycler(this.gameObject);
	}
} //eof script
