// Stand-in for the iTween plug-in (see README), written from the game's calls. Each tween is a component on its
// target, advanced every frame (real time with "ignoretimescale"), easing as named; onupdate and oncomplete go by
// SendMessage to their targets. A new tween of the same kind on an object replaces the old one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo, easeOutExpo, easeInBack, easeOutBack, easeOutElastic, easeInOutSine }

	static readonly List<iTween> running = new List<iTween>();

	string kind, tweenName;
	Hashtable args;
	float duration, elapsed, fromValue, toValue;
	Vector3 from, to;
	bool local, realTime;
	EaseType ease;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void Init(GameObject target) { }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in running.ToArray())
			if (t.gameObject == target) t.Finish(false);
	}

	public static void StopByName(string name)
	{
		foreach (iTween t in running.ToArray())
			if (t.tweenName == name) t.Finish(false);
	}

	static float Number(Hashtable args, string key, float otherwise)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		if (kind != "value")
			foreach (iTween t in running.ToArray())
				if (t.gameObject == target && t.kind == kind) t.Finish(false);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.tweenName = args["name"] as string;
		// Keys such as delay, looptype and speed are never read, so a tween starts at once and
		// runs one time over its time.
		tween.duration = Number(args, "time", 1);
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
		tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		// The easetype value must be the enum. iTween also accepts the ease's name as a string,
		// which fails this cast.
		tween.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		Transform tr = target.transform;
		switch (kind)
		{
		case "move":
			tween.from = tween.local ? tr.localPosition : tr.position;
			tween.to = Target(args, "position", tween.from);
			break;
		case "scale":
			tween.from = tr.localScale;
			tween.to = Target(args, "scale", tween.from);
			break;
		case "rotate":
			tween.from = tween.local ? tr.localEulerAngles : tr.eulerAngles;
			tween.to = Target(args, "rotation", tween.from);
			for (int i = 0; i < 3; i++) tween.to = Set(tween.to, i, Get(tween.from, i) + Mathf.Repeat(Get(tween.to, i) - Get(tween.from, i) + 180, 360) - 180);
			break;
		case "shake":
			tween.from = tr.position;
			tween.to = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
			break;
		case "audio":
			tween.fromValue = target.audio.volume;
			tween.toValue = Number(args, "volume", tween.fromValue);
			break;
		case "value":
			tween.fromValue = Number(args, "from", 0);
			tween.toValue = Number(args, "to", 0);
			break;
		}
		running.Add(tween);
	}

	static Vector3 Target(Hashtable args, string whole, Vector3 current)
	{
		if (args.Contains(whole)) return (Vector3)args[whole];
		return new Vector3(Number(args, "x", current.x), Number(args, "y", current.y), Number(args, "z", current.z));
	}

	static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	static Vector3 Set(Vector3 v, int i, float value) { if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value; return v; }

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
		case EaseType.easeInExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
		case EaseType.easeOutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
		case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
		case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
		case EaseType.easeOutElastic:
			if (t == 0 || t == 1) return t;
			return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3)) + 1;
		case EaseType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
		default: return t;
		}
	}

	void Update()
	{
		elapsed += realTime ? Engine.frameTime : Time.deltaTime;
		// Ends with a WaitForSeconds of the same length started on the same frame.
		float t = elapsed >= duration - Engine.timeAllowance ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		Apply(t);
		if (t >= 1) Finish(true);
	}

	void Apply(float t)
	{
		float e = Ease(ease, t);
		Transform tr = transform;
		switch (kind)
		{
		case "move":
			Vector3 p = from + (to - from) * e;
			if (local) tr.localPosition = p; else tr.position = p;
			break;
		case "scale":
			tr.localScale = from + (to - from) * e;
			break;
		case "rotate":
			if (local) tr.localEulerAngles = from + (to - from) * e; else tr.eulerAngles = from + (to - from) * e;
			break;
		case "shake":
			float left = 1 - t;
			tr.position = t >= 1 ? from : from + new Vector3(UnityEngine.Random.Range(-to.x, to.x) * left, UnityEngine.Random.Range(-to.y, to.y) * left, UnityEngine.Random.Range(-to.z, to.z) * left);
			break;
		case "audio":
			audio.volume = fromValue + (toValue - fromValue) * e;
			break;
		}
		string onupdate = args["onupdate"] as string;
		if (onupdate == null) return;
		GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
		if (kind == "value") target.SendMessage(onupdate, fromValue + (toValue - fromValue) * e, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(onupdate, null, SendMessageOptions.DontRequireReceiver);
	}

	void Finish(bool complete)
	{
		running.Remove(this);
		Destroy(this);
		string oncomplete = args["oncomplete"] as string;
		if (!complete || oncomplete == null) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		// Sends null where iTween would pass the oncompleteparams value, and onupdate above
		// likewise ignores onupdateparams.
		target.SendMessage(oncomplete, null, SendMessageOptions.DontRequireReceiver);
	}
}
