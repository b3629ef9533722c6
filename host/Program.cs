// The start: loads the menu and plays the engine's part, driven by commands read one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed after any line that no case accepts, including wrong argument counts and failed
	/// number or key parses.
	/// </summary>
	const string Usage = "commands: send OBJECT METHOD [ARG] | tap X Y | press X Y | release | key NAME | tilt X | wait SECONDS | show";

	public static void Main()
	{
		Start();
		string line;
		// The loop ends at end of input or once Engine.QuitRequested is set. Blank lines and lines
		// starting with # are skipped without echo.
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
		// With the invariant culture, "0.5" parses as a half and numbers print with a dot whatever
		// the machine's locale. That covers the culture-dependent float.Parse in Achievements as
		// well.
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
		// Null separators split on any whitespace, and empty entries are dropped, so "tap  1   2"
		// gives three words.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// An empty word list maps to "", which matches no case, so the usage is printed.
			switch (w.Length > 0 ? w[0] : "")
			{
				// The when guards send wrong word counts on to the usage. Words after the method
				// are rejoined with single spaces and parsed: "send Ball Foo 0.5" passes 0.5f,
				// "true" passes a bool, and anything else passes the string.
				case "send" when w.Length >= 3:
					Send(w[1], w[2], w.Length > 3 ? ParseArg(string.Join(" ", w, 3, w.Length - 3)) : null);
					return;
				// Down and up fall on two separate steps, so the game sees the press in one frame
				// and the release in the next.
				case "tap" when w.Length == 3:
					MoveMouse(w[1], w[2]);
					Input.SetMouseButton(0, true);
					Engine.Step();
					Input.SetMouseButton(0, false);
					Engine.Step();
					return;
				// The button stays down through later commands until a release.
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
					// Key names are matched case-insensitively. An unknown name throws
					// ArgumentException, which ends in the usage.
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

	/// <summary>
	/// Bool is tried first, so "true" and "False" become bools. NumberStyles.Float accepts
	/// exponents, so "1e3" becomes 1000.
	/// </summary>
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
		// Coordinates are given in world units and turned into a screen point through the main
		// camera.
		Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(x), Number(y), 0));
	}

	// NAME or NAME#k: the k-th active live object of that name, in creation order.
	static GameObject FindActive(string name)
	{
		// "Ball#2" sets k to 2 and the name to "Ball", which returns the third active Ball.
		// Because hash must be above 0, a name starting with # stays whole. A non-number after #
		// keeps the whole name with k 0.
		int k = 0, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
		else k = 0;
		foreach (GameObject go in Engine.LiveObjects)
		{
			// k-- counts down and matches only on reaching zero. Inactive objects are not counted,
			// as in Show's numbering.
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
		// Only OnClick is checked against a disabled UIButton; every other method is sent as it
		// is.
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
		// One engine step follows each message.
		Engine.Step();
	}

	// The screen in words: the scene, the game's state when a game scene is loaded, every active label, then one
	// line for each thing a player acts on or reads: the play field with places, controls (named as send takes
	// them), fills, stars, the tutorial.
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName);
		// The state line appears only when all three managers exist, as in a game scene.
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
				// Newlines become spaces so each label stays on one output line.
				s.AppendLine(go.name + ": " + label.text.Replace("\n", " "));
			}
		}
		// The first active object of a name is shown plain and the second gets #1, the same
		// numbering FindActive reads.
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in Engine.LiveObjects)
		{
			if (!go.activeInHierarchy) continue;
			int k;
			seen.TryGetValue(go.name, out k);
			seen[go.name] = k + 1;
			string name = k > 0 ? go.name + "#" + k : go.name;
			UIButton button = go.GetComponent<UIButton>();
			LevelButton level = go.GetComponent<LevelButton>();
			if (button != null)
				s.AppendLine("button " + name + (button.isEnabled ? "" : " locked") + (level != null && button.isEnabled ? "  stars: " + Array.FindAll(level._Stars, star => star.gameObject.activeSelf && star.color == Color.yellow).Length : ""));
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null) s.AppendLine("toggle " + name + ": " + (toggle.value ? "on" : "off"));
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null) s.AppendLine(string.Format(CultureInfo.InvariantCulture, "slider {0}: {1:0.##}", name, slider.value));
			UISprite sprite = go.GetComponent<UISprite>();
			// A fill line appears only below 1; a full sprite adds nothing.
			if (sprite != null && sprite.fillAmount < 1) s.AppendLine(string.Format(CultureInfo.InvariantCulture, "fill {0}: {1:0.##}", name, sprite.fillAmount));
			CongratulateLabel results = go.GetComponent<CongratulateLabel>();
			if (results != null) s.AppendLine("stars: " + Array.FindAll(results._Starts, star => star.gameObject.activeSelf).Length);
			BallMovement ball = go.GetComponent<BallMovement>();
			// _Powered is static, so every ball reports the same powered state.
			if (ball != null) s.AppendLine("ball " + name + " at " + Place(go.transform.position) + " velocity " + Place(ball.rigidbody2D.velocity) + (BallMovement._Powered ? " powered" : " unpowered"));
			if (go.GetComponent<PaddleMovement>() != null) s.AppendLine("paddle " + name + " at " + Place(go.transform.position));
			PowerUpPickup pickup = go.GetComponent<PowerUpPickup>();
			if (pickup != null) s.AppendLine("pick-up " + pickup.type + " at " + Place(go.transform.position));
			Animation tutorial = go.GetComponent<Tutorial>() != null ? go.GetComponent<Animation>() : null;
			if (tutorial != null)
				foreach (AnimationState clip in tutorial)
					if (clip.enabled) s.AppendLine("tutorial: " + clip.name);
		}
		if (WaveManager._Reference != null)
		{
			foreach (GameObject obstacle in WaveManager._Reference._CurrentObstacles)
			{
				// Null entries in the obstacle list are skipped.
				if (obstacle == null) continue;
				ObstacleBehaviour behaviour = obstacle.GetComponent<ObstacleBehaviour>();
				s.AppendLine("obstacle " + obstacle.name + " at " + Place(obstacle.transform.position) + (behaviour != null ? "  hit points: " + behaviour._CurrentHitPoints : ""));
			}
			for (int i = 0; i < PowerUpManager._PowerUps.Length; i++)
			{
				// Slot i is printed as (PowerUpType)i, and only active entries are listed.
				if (PowerUpManager._PowerUps[i] != null && PowerUpManager._PowerUps[i].active)
					s.AppendLine(string.Format(CultureInfo.InvariantCulture, "power-up {0}: {1:0.0} s left", (PowerUpType)i, PowerUpManager._PowerUps[i].remainingTimeEffect));
			}
		}
		return s.ToString();
	}

	/// <summary>
	/// "0.##" keeps at most two decimals and drops trailing zeros, so 1.50 prints as 1.5 and 2.0 as
	/// 2.
	/// </summary>
	static string Place(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", p.x, p.y); }
}
