// The host program: does the Unity player's part for the game. It loads the boot scene (the prefab asset
// Resources/GameManager.json stands for scene 0), runs frames at a fixed step and feeds typed commands as input.
// It holds no game logic.
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	const float Step = 1f / 30f;

	/// <summary>The port of the local servers that the game's settings (AppConfig, WebService, VideoGroupSearch) point at.</summary>
	const int ServerPort = 8080;

	static int Main(string[] args)
	{
		Servers.ContentServer server = null;
		try
		{
			server = new Servers.ContentServer(Path.Combine(AppContext.BaseDirectory, "content"), ServerPort);
		}
		catch (System.Net.HttpListenerException e)
		{
			Console.WriteLine("> the local content server could not start on port " + ServerPort + ": " + e.Message);
		}
		GameObject boot = Resources.Load<GameObject>("GameManager");
		if (boot == null)
		{
			Console.Error.WriteLine("Resources/GameManager.json not found");
			return 1;
		}
		GameObject scene = UnityEngine.Object.Instantiate(boot);
		scene.name = boot.name;
		EngineLoop.Frame(Step);
		Console.WriteLine("> ready: keys (left right up down escape space g p ...), tap <object>, frames <n>, screen, quit");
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
			else if (command == "screen")
			{
				PrintScreen();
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
		if (server != null)
			server.Dispose();
		return 0;
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n && !EngineLoop.QuitRequested; i++)
			EngineLoop.Frame(Step);
	}

	/// <summary>
	/// What a player would see: the canvases on screen, their texts and the objects that take a tap.
	/// </summary>
	static void PrintScreen()
	{
		foreach (GameObject go in EngineLoop.SceneObjects)
		{
			if (!go.activeInHierarchy)
				continue;
			if (go.GetComponent<Canvas>() != null && go.transform.parent != null && go.transform.parent.GetComponent<Canvas>() == null)
				Console.WriteLine("> view " + go.name);
			bool tappable = false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				Selectable selectable = b as Selectable;
				if (b is IPointerClickHandler && b.enabled && (selectable == null || selectable.interactable))
					tappable = true;
			}
			TMP_Text tmp = go.GetComponent<TMP_Text>();
			Text text = go.GetComponent<Text>();
			string shown = tmp != null ? tmp.text : text != null ? text.text : null;
			if (tappable)
				Console.WriteLine(">   tap " + go.name);
			else if (!string.IsNullOrEmpty(shown))
				Console.WriteLine(">   \"" + shown.Replace("\n", " ") + "\"");
		}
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
