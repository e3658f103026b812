/*
 * Recycles any colliding object on layer 18 and logs the name of every colliding object.
 */
using UnityEngine;

public class headCollider : MonoBehaviour {

	private void OnCollisionEnter(Collision other){
		if(other.gameObject.layer == 18){ //If fireworks..
			controller.recycleBin.freeObjectInRecycler(other.gameObject);
		}
		print (other.gameObject.name);
	}
}
