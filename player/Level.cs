using UnityEngine;

public static partial class Scenes
{
	static void RegisterLevelPrefabs() { }
	static void Level(int scene) { MainCamera(0, 2, -10, 16); }
}
