using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: the player's scene in a fresh data folder (optionally from a hand-made save), run to the menu.
public static class World
{
	public static void Start(string saveJson = null, float seconds = 4f)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (saveJson != null) File.WriteAllText(Path.Combine(dir, "save.json"), saveJson);
		Everyplay.Supported = Everyplay.RecordingSupported = true;
		Billing.Store.Reset();
		Load(dir, seconds);
	}

	// The same data folder, a new world: the engine loads the scene again and the game reads its save.
	public static void Restart() => Load(Engine.DataPath, 4f);

	static void Load(string dir, float seconds)
	{
		Engine.Reset(dir);
		Assert.Null(Commands.Build());
		Engine.Run(seconds);
	}

	// One player command; a failing one fails the test.
	public static string Do(string line)
	{
		string answer = Commands.Run(line);
		Assert.False(answer != null && answer.StartsWith("error:"), line + " -> " + answer);
		return answer;
	}

	public static T Get<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();
}
