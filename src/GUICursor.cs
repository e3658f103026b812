/*
 * Holds a public reference to a UI sprite used as a cursor.
 */
using UnityEngine;

public class GUICursor : MonoBehaviour {

	public UISprite sprite_cursor;
}
