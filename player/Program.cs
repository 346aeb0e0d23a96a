// The host program: does the Unity player's part for the game. It loads the boot scene (the prefab asset
// Resources/GameManager.json stands for scene 0), runs frames at a fixed step and feeds typed commands as input.
// It holds no game logic.
using System;
using System.Collections.Generic;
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
		Console.WriteLine("> ready: keys (left right up down escape space g p ..., ctrl+m), tap [<object> [n]], swipe <left|right|up|down> [<object>], frames <n>, screen, quit");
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
			else if ((command == "tap" || command == "click") && argument.Length == 0)
			{
				// A tap on the screen itself (its middle, over no UI object): the mouse goes down, then up.
				EngineLoop.MousePosition(ScreenMiddle());
				EngineLoop.MouseDown(0);
				RunFrames(1);
				EngineLoop.MouseUp(0);
				RunFrames(1);
			}
			else if (command == "tap" || command == "click")
			{
				// "tap <object> <n>": the n-th active object of that name, as `screen` numbers them; else a GUI button's label.
				string typed = argument;
				string[] parts = argument.Split(' ');
				int number;
				if (parts.Length < 2 || !int.TryParse(parts[parts.Length - 1], NumberStyles.None, CultureInfo.InvariantCulture, out number))
					number = 1;
				else
					argument = argument.Substring(0, argument.LastIndexOf(' ')).TrimEnd();
				if (!EngineLoop.Click(argument, number) && !EngineLoop.ClickGUI(typed))
					Console.WriteLine("> nothing to tap named '" + typed + "'");
				RunFrames(1);
			}
			else if (command == "swipe")
			{
				string[] parts = argument.Split(new[] { ' ' }, 2);
				Vector3 direction;
				if (!TryDirection(parts[0].ToLowerInvariant(), out direction))
				{
					Console.WriteLine("> swipe left, right, up or down");
					continue;
				}
				Swipe(direction, parts.Length > 1 ? parts[1].Trim() : null);
			}
			else
			{
				// Keys joined by '+' (ctrl+m) are down together during one frame: modifiers are held for the key.
				string[] names = command.Split('+');
				KeyCode[] keys = new KeyCode[names.Length];
				bool known = true;
				for (int i = 0; i < names.Length; i++)
					known &= TryKey(names[i], out keys[i]);
				if (!known)
				{
					Console.WriteLine("> unknown command '" + line.Trim() + "'");
					continue;
				}
				foreach (KeyCode key in keys)
					EngineLoop.PressKey(key);
				RunFrames(2);
			}
		}
		EngineLoop.Quit();
		if (server != null)
			server.Dispose();
		return 0;
	}

	static Vector3 ScreenMiddle()
	{
		return new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	/// <summary>
	/// A swipe of a quarter of the screen's width from its middle, one frame down, one frame moving, one frame up.
	/// With an object named, the pointer is over it, so the drag also goes to that UI object.
	/// </summary>
	static void Swipe(Vector3 direction, string over)
	{
		GameObject target = null;
		if (over != null && (target = GameObject.Find(over)) == null)
		{
			Console.WriteLine("> nothing to drag named '" + over + "'");
			return;
		}
		EngineLoop.MousePosition(ScreenMiddle());
		EngineLoop.MouseDown(target);
		RunFrames(1);
		EngineLoop.MousePosition(ScreenMiddle() + direction * (Screen.width / 4));
		RunFrames(1);
		EngineLoop.MouseUp(0);
		RunFrames(1);
	}

	static bool TryDirection(string name, out Vector3 direction)
	{
		switch (name)
		{
			case "left": direction = Vector3.left; return true;
			case "right": direction = Vector3.right; return true;
			case "up": direction = Vector3.up; return true;
			case "down": direction = Vector3.down; return true;
		}
		direction = Vector3.zero;
		return false;
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n && !EngineLoop.QuitRequested; i++)
			EngineLoop.Frame(Step);
	}

	/// <summary>
	/// What a player would see: the canvases on screen, their texts and the objects that take a tap (numbered
	/// for `tap <object> <n>` when several active objects share the name).
	/// </summary>
	static void PrintScreen()
	{
		Dictionary<string, int> named = new Dictionary<string, int>();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in EngineLoop.SceneObjects)
			if (go.activeInHierarchy)
				named[go.name] = named.TryGetValue(go.name, out int count) ? count + 1 : 1;
		foreach (GameObject go in EngineLoop.SceneObjects)
		{
			if (!go.activeInHierarchy)
				continue;
			seen[go.name] = seen.TryGetValue(go.name, out int number) ? number + 1 : 1;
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
				Console.WriteLine(">   tap " + go.name + (named[go.name] > 1 ? " " + seen[go.name] : "") + Looks(go));
			else if (!string.IsNullOrEmpty(shown))
				Console.WriteLine(">   \"" + shown.Replace("\n", " ") + "\"");
		}
		foreach (string label in EngineLoop.GUIButtons)
			Console.WriteLine("> GUI button: tap " + label);
	}

	/// <summary>The images shown inside a tappable object (a target's look tells good from bad), as " (Ring, Good)".</summary>
	static string Looks(GameObject tappable)
	{
		List<string> images = new List<string>();
		foreach (Graphic graphic in tappable.GetComponentsInChildren<Graphic>())
			if (graphic.gameObject != tappable && !(graphic is TMP_Text) && !(graphic is Text))
				images.Add(graphic.name);
		return images.Count > 0 ? " (" + string.Join(", ", images) + ")" : "";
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
			case "ctrl": key = KeyCode.LeftControl; return true;
			case "alt": key = KeyCode.LeftAlt; return true;
		}
		return Enum.TryParse(name, true, out key) && !int.TryParse(name, out _);
	}
}
