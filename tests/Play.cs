// Test helper: starts the game as a fresh app through the player's own scenes and commands, and keeps the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static readonly List<string> log = new List<string>();
	static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

	static Play()
	{
		Scenes.Register();
		Engine.log = line => log.Add(line);
		foreach (Type t in typeof(controller).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
	}

	static object Copy(object value)
	{
		Array a = value as Array;
		return a != null ? a.Clone() : value;
	}

	/// <summary>A fresh app (its statics as at launch) with these saved prefs, started at the scene.</summary>
	public static void Boot(int scene, params (string key, int value)[] prefs) { Boot(scene, RuntimePlatform.Android, 640, 960, prefs); }

	public static void Boot(int scene, RuntimePlatform platform, int width, int height, params (string key, int value)[] prefs)
	{
		Engine.SetPlatform(platform);
		Engine.SetScreen(width, height);
		foreach (var s in statics) s.Key.SetValue(null, Copy(s.Value));
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		File.WriteAllLines(file, prefs.Select(p => p.key + "\t" + p.value));
		Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", file);
		log.Clear();
		Engine.Boot(scene);
	}

	/// <summary>Runs player commands, one a line; returns what they printed.</summary>
	public static List<string> Run(string commands)
	{
		var printed = new List<string>();
		foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
		{
			string said = Program.Run(Program.Split(line));
			if (said != null) printed.Add(said);
		}
		return printed;
	}

	public static GameObject Find(string name) { return Program.FindAny(name); }

	public static T Get<T>(string name) where T : class { return Find(name).GetComponent<T>(); }

	public static string Text(string name) { return Get<UILabel>(name).text; }

	public static string Texture(string name) { return Find(name).guiTexture.texture.name; }

	/// <summary>No exception was logged since the boot.</summary>
	public static void Clean() { Assert.Null(log.FirstOrDefault(l => l.Contains("Exception"))); }
}

public static class Levels
{
	/// <summary>Boots a level scene directly and plays past ready and go.</summary>
	public static controller Start(int scene, params (string key, int value)[] prefs)
	{
		Play.Boot(scene, prefs);
		Play.Run("wait 4");
		return Play.Get<controller>("Platform");
	}

	/// <summary>From the menu: level one with the bag as the drags leave it, past ready and go.</summary>
	public static controller FromMenu(string drags, params (string key, int value)[] prefs)
	{
		Play.Boot(1, prefs);
		Play.Run("wait 0.5\nclick level-one\nclick playButton\nwait 1\n" + drags + "\nwait 1\nclick consPlayButton\nwait 2.2\nwait 4");
		return Play.Get<controller>("Platform");
	}

	public static int Score() { return int.Parse(Play.Text("Chin Meter/Camera/Score Anchor/Panel/score")); }

	public static void Fall() { Play.Run("enter \"Sosumi Parent\" FallTriggerZone\nwait 4"); }
}
