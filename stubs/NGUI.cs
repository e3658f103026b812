// Stand-in for the NGUI plug-in (see README), written from the game's calls: widgets keep their sprite, atlas, text
// and colour, and TweenColor.Begin tweens a widget's colour. Nothing is drawn.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text;
}

public class TweenColor : MonoBehaviour
{
	public Color from, to;
	public float duration, elapsed;

	/// <summary>Tweens the colour of the widget on go to color over duration seconds.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color : color;
		tween.to = color;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		if (duration <= 0) tween.Update();
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, t);
		if (t >= 1) enabled = false;
	}
}
