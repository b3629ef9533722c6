// The start: loads the menu and plays the engine's part, driven by commands read one a line.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	const string Usage = "commands: send OBJECT METHOD [ARG] | tap X Y | press X Y | release | key NAME | tilt X | wait SECONDS | show";

	public static void Main()
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Execute(line);
		}
	}

	// A launch: the engine reset, the menu loaded.
	public static void Start()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.Register();
		Application.LoadLevel("main_menu");
		for (int i = 0; i < 3; i++) Engine.Step();
	}

	public static void Execute(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w.Length > 0 ? w[0] : "")
			{
				case "send" when w.Length >= 3:
					Send(w[1], w[2], w.Length > 3 ? ParseArg(string.Join(" ", w, 3, w.Length - 3)) : null);
					return;
				case "tap" when w.Length == 3:
					MoveMouse(w[1], w[2]);
					Input.SetMouseButton(0, true);
					Engine.Step();
					Input.SetMouseButton(0, false);
					Engine.Step();
					return;
				case "press" when w.Length == 3:
					MoveMouse(w[1], w[2]);
					Input.SetMouseButton(0, true);
					Engine.Step();
					return;
				case "release" when w.Length == 1:
					Input.SetMouseButton(0, false);
					Engine.Step();
					return;
				case "key" when w.Length == 2:
					Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
					Engine.Step();
					return;
				case "tilt" when w.Length == 2:
					Input.acceleration = new Vector3(Number(w[1]), 0, 0);
					Engine.Step();
					return;
				case "wait" when w.Length == 2:
					Engine.Run(Number(w[1]));
					return;
				case "show" when w.Length == 1:
					Console.Write(Show());
					return;
			}
		}
		catch (FormatException) { }
		catch (ArgumentException) { }
		Console.WriteLine(Usage);
	}

	static float Number(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

	static object ParseArg(string s)
	{
		bool b;
		float f;
		if (bool.TryParse(s, out b)) return b;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	static void MoveMouse(string x, string y)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(x), Number(y), 0));
	}

	// NAME or NAME#k: the k-th active live object of that name, in creation order.
	static GameObject FindActive(string name)
	{
		int k = 0, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
		else k = 0;
		foreach (GameObject go in Engine.LiveObjects)
		{
			if (go.activeInHierarchy && go.name == name && k-- == 0) return go;
		}
		return null;
	}

	// A button or inspector event. A click, as NGUI's UICamera delivers it, needs an enabled button.
	static void Send(string objectName, string method, object arg)
	{
		GameObject go = FindActive(objectName);
		if (go == null)
		{
			Console.WriteLine("no active object " + objectName);
			return;
		}
		if (method == "OnClick")
		{
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && !button.isEnabled)
			{
				Console.WriteLine("click ignored");
				return;
			}
		}
		if (arg == null) go.SendMessage(method);
		else go.SendMessage(method, arg);
		Engine.Step();
	}

	// The screen in words: the scene, the game's state when a game scene is loaded, every active label.
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName);
		if (GameManager._Reference != null && WaveManager._Reference != null && ScoreManager._Reference != null)
		{
			s.AppendLine(string.Format(CultureInfo.InvariantCulture, "state: {0}  wave: {1}/{2}  time: {3:0.0}  score: {4:0.##}  obstacles: {5}",
				GameManager._GameState, DataManager._StartingWorld, GameManager._CurrentWave, GameManager._Reference._WaveTimeCurrent,
				ScoreManager._Reference._CurrentWaveScore, WaveManager._Reference._CurrentObstacles.Count));
		}
		foreach (GameObject go in Engine.LiveObjects)
		{
			if (!go.activeInHierarchy) continue;
			foreach (UILabel label in go.GetComponents<UILabel>())
			{
				s.AppendLine(go.name + ": " + label.text.Replace("\n", " "));
			}
		}
		return s.ToString();
	}
}
