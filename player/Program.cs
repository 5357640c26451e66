using System;
using System.IO;
using UnityEngine;

// The engine's player: builds the scene, runs a few frames, then runs commands from stdin until EOF.
// Data folder (save file, PlayerPrefs): --data DIR (kept), else a fresh folder under the system temp folder, printed at
// the start and deleted at the end: each run without --data is a first start of the game.
public static class Program
{
	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--data");
		bool temp = i < 0 || i + 1 >= args.Length;
		string dir = temp ? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N").Substring(0, 8)) : args[i + 1];
		Console.WriteLine("data: " + Path.GetFullPath(dir));
		Engine.Reset(dir);
		Engine.Logged += s => Console.WriteLine("log: " + s);
		Engine.UrlOpened += s => Console.WriteLine("url: " + s);
		Print(Commands.Build());
		Print(Commands.Run("wait 0.1"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
			Print(Commands.Run(line));
		}
		if (temp) Directory.Delete(dir, true);
	}

	static void Print(string s)
	{
		if (!string.IsNullOrEmpty(s)) Console.WriteLine(s);
	}
}
