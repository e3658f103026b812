// The start: plays an Android build on a 640 x 960 screen from scene 0 and turns typed commands into frames,
// pointer input and engine-reported contacts (README lists the commands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Reads commands from the file named by the first argument, or from standard input when there
	/// is none. Scenes are registered before Boot loads scene 0, and each loaded scene is printed
	/// as scene followed by its number. Blank lines and lines starting with # are skipped, and
	/// PlayerPrefs are saved once input ends.
	/// </summary>
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Scenes.Register();
		Engine.levelLoaded = level => Console.WriteLine("scene " + level);
		Engine.Boot(0);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string said = Run(Split(line));
			if (said != null) Console.WriteLine(said);
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Splits on spaces, and double quotes keep spaces inside one word; a quote left open takes the
	/// rest of the line. drag "Next Level" bag gives drag, Next Level and bag, and runs of spaces
	/// give no empty words.
	/// </summary>
	public static List<string> Split(string line)
	{
		var words = new List<string>();
		int i = 0;
		while (i < line.Length)
		{
			if (line[i] == ' ') { i++; continue; }
			int end;
			if (line[i] == '"')
			{
				end = line.IndexOf('"', i + 1);
				if (end < 0) end = line.Length;
				words.Add(line.Substring(i + 1, end - i - 1));
				i = end + 1;
				continue;
			}
			end = line.IndexOf(' ', i);
			if (end < 0) end = line.Length;
			words.Add(line.Substring(i, end - i));
			i = end;
		}
		return words;
	}

	/// <summary>Runs one command; returns what it prints (nothing for most).</summary>
	public static string Run(List<string> w)
	{
		// The first word picks the command; each case reads its further words by position.
		switch (w[0])
		{
		case "wait":
			Engine.Run(float.Parse(w[1]));
			return null;
		case "until":
			// Steps one frame at a time, checking before each step, until the active object
			// appears or the limit in seconds is reached (120 by default). A find on the first
			// check reports 0.0 s.
			float most = w.Count > 2 ? float.Parse(w[2]) : 120;
			for (int frame = 0; frame * Engine.frameTime < most; frame++)
			{
				if (GameObject.Find(w[1]) != null) return "found " + w[1] + " after " + (frame * Engine.frameTime).ToString("0.0") + " s";
				Engine.Step();
			}
			return "no " + w[1] + " after " + most + " s";
		case "click":
			return Press(w[1], w[1], 0);
		case "drag":
			return Press(w[1], w[2], 6);
		case "swipe":
			// Integer halves of the screen. A swipe presses at the centre, moves by the given
			// pixel offset in ten equal steps and releases at the end: twelve frames in all.
			Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Vector3 by = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
			Engine.SetPointer(centre, true);
			Engine.Step();
			for (int i = 1; i <= 10; i++)
			{
				Engine.SetPointer(centre + by * (i / 10f), true);
				Engine.Step();
			}
			Engine.SetPointer(centre + by, false);
			Engine.Step();
			return null;
		case "hit":
		case "enter":
			// Both objects must be active. hit passes the fourth word as a float to
			// ReportCollision, and enter reports a trigger contact with no value.
			GameObject a = GameObject.Find(w[1]), b = GameObject.Find(w[2]);
			if (a == null) return "no active object " + w[1];
			if (b == null) return "no active object " + w[2];
			if (w[0] == "hit") Engine.ReportCollision(a, b, float.Parse(w[3]));
			else Engine.ReportTrigger(a, b);
			return null;
		case "show":
			return Show(w[1]);
		case "pref":
			return w[1] + " = " + PlayerPrefs.GetInt(w[1]);
		case "pause":
			// pause sends OnApplicationPause with true; resume sends it with false and then sends
			// focus.
			Engine.Broadcast("OnApplicationPause", true);
			return null;
		case "resume":
			Engine.Broadcast("OnApplicationPause", false);
			Engine.Broadcast("OnApplicationFocus", true);
			return null;
		}
		return "unknown command " + w[0];
	}

	/// <summary>Where a person would touch the object: a GUITexture's rectangle, or its point through the camera above it.</summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		// A GUITexture is pressed at the centre of its screen rectangle. Other objects use the
		// nearest camera on their own parent chain, so NGUI objects use their root's camera and
		// world objects fall back to Camera.main.
		GUITexture t = go.guiTexture;
		if (t != null)
		{
			Rect r = t.GetScreenRect();
			return new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
		}
		Camera camera = Camera.main;
		for (Transform p = go.transform; p != null; p = p.parent)
			if (p.GetComponent<Camera>() != null) { camera = p.GetComponent<Camera>(); break; }
		Vector3 s = camera.WorldToScreenPoint(go.transform.position);
		return new Vector3(s.x, s.y, 0);
	}

	static string Press(string name, string targetName, int moveFrames)
	{
		// Presses on the first object, moves toward the second over moveFrames frames and releases
		// on it. click has no moves, two frames in all; drag has six moves, eight frames.
		GameObject from = GameObject.Find(name), to = GameObject.Find(targetName);
		if (from == null) return "no active object " + name;
		if (to == null) return "no active object " + targetName;
		Vector3 start = ScreenPoint(from), end = ScreenPoint(to);
		Engine.SetPointer(start, true);
		Engine.Step();
		for (int i = 1; i <= moveFrames; i++)
		{
			Engine.SetPointer(start + (end - start) * (i / (float)moveFrames), true);
			Engine.Step();
		}
		Engine.SetPointer(end, false);
		Engine.Step();
		return null;
	}

	/// <summary>Finds an object by name or by a path from any object, active or not (an active one first).</summary>
	public static GameObject FindAny(string name)
	{
		// Active objects come first, through GameObject.Find. After that, the first scene object
		// whose name matches, or whose name begins a path such as Chin Meter/Camera/Chin Meter
		// Anchor, with the rest found under it.
		GameObject active = GameObject.Find(name);
		if (active != null) return active;
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (go.name == name) return go;
			if (!name.StartsWith(go.name + "/")) continue;
			Transform t = go.transform.Find(name.Substring(go.name.Length + 1));
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static string Show(string name)
	{
		GameObject go = FindAny(name);
		if (go == null) return "no object " + name;
		// Missing parts print as -, and newlines in a label's text print as \n, so the answer
		// stays on one line.
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		GUITexture texture = go.guiTexture;
		Animation animation = go.animation;
		return name + ": active=" + go.active
			+ " text=" + (label != null && label.text != null ? label.text.Replace("\n", "\\n") : "-")
			+ " sprite=" + (sprite != null && sprite.spriteName != null ? sprite.spriteName : "-")
			+ " texture=" + (texture != null && texture.texture != null ? texture.texture.name : "-")
			+ " anim=" + (animation != null && animation.playing != null ? animation.playing : "-")
			+ " pos=" + go.transform.localPosition + " rot=" + go.transform.localEulerAngles + " scale=" + go.transform.localScale;
	}
}
