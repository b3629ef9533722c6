using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start does, with a save folder of its own and fresh stand-ins.
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	protected readonly List<string> Log = new List<string>();

	protected GameTest()
	{
		Application.persistentDataPath = SaveDir;
		ServiceStandIns.Reset();
		Debug.LogHook = Log.Add;
		Launch();
	}

	// A new launch of the program over the same save, the game's static state as at process start.
	protected void Launch()
	{
		ResetGameStatics();
		UnityEngine.Random.seed = 7;
		Program.Start();
	}

	// Levels set as a saved game holds them, then a new launch reads the save.
	protected void Relaunch(params (int world, int level, levelState state)[] levels)
	{
		foreach (var l in levels) Data.levelsInfo[l.world][l.level] = new LevelInfo { state = l.state };
		Data.SaveData();
		Launch();
	}

	// The game's static fields as a new process has them: captured at the first launch, put back at each.
	static Dictionary<FieldInfo, object> initialStatics;

	static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters || t.Name.StartsWith("<")) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null));
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in initialStatics) field.Key.SetValue(null, Copy(field.Value));
	}

	// Arrays and collections are copied so the game never changes the captured ones.
	static object Copy(object value)
	{
		if (value is Array array) return array.Clone();
		if (value is ICollection && !(value is string)) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Execute(command);
	}

	protected static DataManager Data => DataManager._Reference;
	protected static GameObject Find(string name) => Engine.LiveObjects.FirstOrDefault(go => go.name == name);
	protected static List<T> All<T>() where T : Component => Engine.LiveObjects.Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
	protected static T Live<T>() where T : Component => All<T>().FirstOrDefault();

	// Menu -> world -> level, then waits out the transition into the game scene.
	protected static void OpenLevel(int world, int level)
	{
		Run("send PlayButton OnClick", "wait 1", "send WorldButton(Clone)#" + world + " OnClick", "wait 1",
			"send LevelButton(Clone)#" + level + " OnClick", "wait 1.5");
	}

	// From a loaded level with the tutorial done: counts the start down and launches the ball toward the middle.
	protected static void LaunchBall()
	{
		Run("wait 3.2", "tap 0 0", "press 0 0", "wait 0.1", "release");
	}

	// Every obstacle the wave counts takes a deadly hit through its own damage handler, then the game runs a moment.
	protected static void ClearWave()
	{
		foreach (GameObject o in WaveManager._Reference._CurrentObstacles.ToList()) o.SendMessage("ReceiveDamage", 1000f);
		Run("wait 0.05");
	}

	// A level started from the menu with the tutorial already seen.
	protected static void Play(int world, int level, bool launch = true)
	{
		Data.tutorialShown = true;
		OpenLevel(world, level);
		Assert.Equal((world, level), (DataManager._StartingWorld, GameManager._CurrentWave));
		if (launch) LaunchBall();
	}

	// Removes the save folder, then checks that the game logged no exception during the test.
	public void Dispose()
	{
		Debug.LogHook = null;
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
		Assert.DoesNotContain(Log, l => l.Contains("Exception"));
	}
}
