// The host program: does the Unity player's part for the game. It loads the boot scene (the prefab asset
// Resources/GameManager.json stands for scene 0), runs frames at a fixed step and feeds typed commands as input.
// It holds no game logic.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	const float Step = 1f / 30f;

	static int Main(string[] args)
	{
		GameObject boot = Resources.Load<GameObject>("GameManager");
		if (boot == null)
		{
			Console.Error.WriteLine("Resources/GameManager.json not found");
			return 1;
		}
		GameObject scene = UnityEngine.Object.Instantiate(boot);
		scene.name = boot.name;
		EngineLoop.Frame(Step);
		Console.WriteLine("> ready: keys (left right up down escape space g p ...), tap <object>, frames <n>, quit");
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string command = words[0].ToLowerInvariant();
			string argument = words.Length > 1 ? words[1].Trim() : "";
			if (command == "quit" || command == "exit")
				break;
			if (command == "frames")
			{
				int n;
				if (!int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
					n = 1;
				RunFrames(n);
			}
			else if (command == "tap" || command == "click")
			{
				if (!EngineLoop.Click(argument))
					Console.WriteLine("> nothing to tap named '" + argument + "'");
				RunFrames(1);
			}
			else
			{
				KeyCode key;
				if (!TryKey(command, out key))
				{
					Console.WriteLine("> unknown command '" + line.Trim() + "'");
					continue;
				}
				EngineLoop.PressKey(key);
				RunFrames(2);
			}
		}
		EngineLoop.Quit();
		return 0;
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n && !EngineLoop.QuitRequested; i++)
			EngineLoop.Frame(Step);
	}

	static bool TryKey(string name, out KeyCode key)
	{
		switch (name)
		{
			case "left": key = KeyCode.LeftArrow; return true;
			case "right": key = KeyCode.RightArrow; return true;
			case "up": key = KeyCode.UpArrow; return true;
			case "down": key = KeyCode.DownArrow; return true;
			case "back": key = KeyCode.Escape; return true;
		}
		return Enum.TryParse(name, true, out key) && !int.TryParse(name, out _);
	}
}
