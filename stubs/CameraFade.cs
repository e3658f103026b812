// Stand-in for the CameraFade plug-in script (see README), written from the game's calls: a component on the main
// camera whose alpha the static calls fade up (out) or down (in) over time. Nothing is drawn.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public float alpha, target, speed;

	static CameraFade mainFade
	{
		get { return Camera.main.GetComponent<CameraFade>() ?? Camera.main.gameObject.AddComponent<CameraFade>(); }
	}

	public static void FadeOutMain() { FadeOutMain(1f); }
	public static void FadeOutMain(float time) { mainFade.FadeTo(1, time); }
	public static void FadeInMain() { FadeInMain(1f); }
	public static void FadeInMain(float time) { mainFade.FadeTo(0, time); }

	void FadeTo(float value, float time)
	{
		target = value;
		speed = time > 0 ? 1 / time : float.MaxValue;
	}

	void Update()
	{
		float step = speed * Time.deltaTime;
		alpha = alpha < target ? Mathf.Clamp(alpha + step, alpha, target) : Mathf.Clamp(alpha - step, target, alpha);
	}
}
