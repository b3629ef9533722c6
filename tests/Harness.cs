using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	// A new launch of the program over the same save.
	protected void Launch()
	{
		UnityEngine.Random.seed = 7;
		Program.Start();
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Execute(command);
	}

	protected static DataManager Data => DataManager._Reference;
	protected static GameObject Find(string name) => Engine.LiveObjects.FirstOrDefault(go => go.name == name);
	protected static T Live<T>() where T : Component => Engine.LiveObjects.Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);

	// Menu -> world -> level, then waits out the transition into the game scene.
	protected static void OpenLevel(int world, int level)
	{
		Run("send PlayButton OnClick", "wait 1", "send WorldButton(Clone)#" + world + " OnClick", "wait 1",
			"send LevelButton(Clone)#" + level + " OnClick", "wait 1.5");
	}

	// From a loaded level with the tutorial done: counts the start down and launches the ball upward.
	protected static void LaunchBall()
	{
		Run("wait 3.2", "tap 0 0", "press 0 0", "wait 0.1", "release");
	}

	public void Dispose()
	{
		Debug.LogHook = null;
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
