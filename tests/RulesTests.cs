using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// Level packs, then the rules the game rests on: stars, unlocks, ball power, score streaks, level shapes,
// obstacle behaviours, a damaged save, a refused sign-in and a missing sound source.
public class RulesTests : GameTest
{
	static LevelReader Reader => LevelReader._Reference;
	static BallMovement Ball => BallMovement.mainBall;

	// The main ball put at (x, y) moving with (vx, vy), then the game runs for a moment.
	static void Throw(float x, float y, float vx, float vy, float seconds = 0.25f)
	{
		Ball.transform.position = new Vector3(x, y, 0);
		Ball.rigidbody2D.velocity = new Vector2(vx, vy);
		Engine.Run(seconds);
	}

	static GameObject Spawn(int type, float x, float y)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Reader._ObstaclePrefabs[type], new Vector3(x, y, 0), Quaternion.identity);
	}

	[Fact]
	public void EveryPackIsReadWithObstaclesClustersLinesAndCirclesPlaced()
	{
		Assert.Equal(new[] { "WORLD 1", "WORLD 2", "WORLD 3", "WORLD 4", "PUZZLE LEVEL PACK", "SECRET COW LEVEL" }, Reader._Worlds.Select(w => w.name));
		Assert.Equal(new[] { 8, 4, 4, 4, 2, 2 }, Reader._Worlds.Select(w => w.waves.Count));
		Assert.Equal(4, LevelReader._PuzzleWorldIndex);
		Assert.Equal(5, LevelReader._CowWorldIndex);
		Assert.Equal(3, Reader._EndlessWaves.Count);
		Wave first = Reader._Worlds[0].waves[0];
		Assert.Equal(30, first.time);
		Assert.Equal(new[] { new Vector2(-1, 1), new Vector2(1, 1) }, first.obstacles.Select(o => o.position));
		Assert.All(first.obstacles, o => { Assert.Same(Reader._ObstaclePrefabs[0], o.obstacle); Assert.Equal(1, o.hitPoints); });
		// Wave 3: a line of three and one obstacle; wave 4: a 3 x 2 cluster; wave 8: a half circle of four
		Assert.Equal(new[] { 4, 6, 4 }, new[] { 2, 3, 7 }.Select(w => Reader._Worlds[0].waves[w].obstacles.Count));
		Assert.Equal(new[] { -1.95f, 0.05f, 2.05f }, Reader._Worlds[0].waves[2].obstacles.Take(3).Select(o => (float)Math.Round(o.position.x, 3)));

		// On a device whose language writes a decimal comma the level files read the same
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.Equal(new Vector2(1.5f, -0.25f), ReadWaves("<obstacle type=\"0\"><pos>1.5,-0.25</pos></obstacle>")[0][0].position);
	}

	[Fact]
	public void StarTiersKeepTheLowerResultOnAThresholdAndBestResultsNeverGoDown()
	{
		Play(0, 0, launch: false);
		GameObject manager = Find("GameManager");
		ScoreManager._Reference._BasicWaveScore = 100;
		float one = (1 + ScoreManager._Tier1) * 100, two = (1 + ScoreManager._Tier2) * 100, three = (1 + ScoreManager._Tier3) * 100;
		var steps = new (float score, levelState state)[] { (one, levelState.Unblocked), (one + 1, levelState.OneStar), (two, levelState.OneStar),
			(two + 1, levelState.TwoStars), (three, levelState.TwoStars), (three + 1, levelState.ThreeStars), (10, levelState.ThreeStars) };
		foreach (var step in steps)
		{
			GameManager._Reference._WaveScoreCounter = step.score;
			manager.SendMessage("SaveWaveResult");
			Assert.Equal(step.state, Data.levelsInfo[0][0].state);
		}
		Assert.Equal(three + 1, Data.levelsInfo[0][0].score);
	}

	[Fact]
	public void AWonWaveUnlocksTheNextLevelOrWorldAndThePuzzleAndCowWorldsOnlyByTheirOwnRules()
	{
		Action<int> save = world => { DataManager._StartingWorld = world; Find("GameManager").SendMessage("SaveWaveResult"); };
		// _CurrentWave 3, the last of worlds 1 to 3: the puzzle world after world 3 is not opened that way, world 2 after world 1 is
		Relaunch((3, 3, levelState.Unblocked));
		Play(3, 3, launch: false);
		save(3);
		Assert.Equal(levelState.Locked, Data.levelsInfo[4][0].state);
		save(1);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[2][0].state);

		// _CurrentWave 1, the last puzzle level: the cow world after it is not opened that way; in world 0 level 2 opens
		Relaunch((4, 1, levelState.Unblocked));
		Play(4, 1, launch: false);
		save(4);
		Assert.Equal(levelState.Locked, Data.levelsInfo[5][0].state);
		save(0);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[0][2].state);
		Assert.Equal(levelState.Locked, Data.levelsInfo[0][3].state);

		// 59 stars in worlds 0 to 3: the puzzle stays locked, and so does the cow world behind it; 60 open both
		for (int w = 0; w < 4; w++)
			for (int l = 0; l < Data.levelsInfo[w].Count; l++) Data.levelsInfo[w][l] = new LevelInfo { state = levelState.ThreeStars };
		Data.levelsInfo[0][1] = new LevelInfo { state = levelState.TwoStars };
		save(0);
		Assert.Equal(levelState.Locked, Data.levelsInfo[4][0].state);
		Assert.Equal(levelState.Locked, Data.levelsInfo[5][0].state);
		Data.levelsInfo[0][1] = new LevelInfo { state = levelState.ThreeStars };
		save(0);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[4][0].state);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[5][0].state);
	}

	[Fact]
	public void BallLosesPowerOnWallsAndDamagingObstaclesAndRegainsItOnPaddlesOrAfterTenBounces()
	{
		Play(0, 0);
		Assert.Equal(GameState.IN_WAVE, GameManager._GameState);
		Assert.True(BallMovement._Powered);
		Throw(5f, -3, 5, 0);
		Assert.False(BallMovement._Powered);
		Throw(0, -5.5f, 0, -2);
		Assert.True(BallMovement._Powered);
		Spawn(11, 3, -3);
		Spawn(12, -3, -3);
		Throw(-4.9f, -2, 0, 5, 0.5f); // out of the way while the damaging and unbreakable obstacles appear
		Throw(3, -4, 0, 5);
		Assert.False(BallMovement._Powered);
		// The damaging hit counted as one bounce: nine more off the unbreakable make ten, the next one restores power
		for (int i = 0; i < 9; i++) Throw(-3, -4, 0, 5);
		Assert.False(BallMovement._Powered);
		Throw(-3, -4, 0, 5);
		Assert.True(BallMovement._Powered);
	}

	[Fact]
	public void ScoreGrowsWithThePaddleAndWallStreaksUpToTheirLimits()
	{
		Play(0, 0, launch: false);
		ScoreManager score = ScoreManager._Reference;
		List<double> gains = new List<double>();
		Action<int> hits = n =>
		{
			for (int i = 0; i < n; i++)
			{
				float before = score._CurrentWaveScore;
				score.AddScore(10, Vector2.zero, Vector3.one, Color.white, null);
				gains.Add(Math.Round(score._CurrentWaveScore - before, 2));
			}
		};
		hits(10);
		score.WallTouch();
		hits(4);
		score.PaddleTouch();
		hits(1);
		Assert.Equal(new[] { 11, 13.2, 15.4, 17.6, 19.8, 22, 22, 22, 22, 22, 10, 12.6, 15.4, 17.6, 11 }, gains);
		Assert.Equal(150, score._BasicWaveScore);
		Assert.True(DataManager.achievements[(int)achievementType.Hit10EnemiesInARow].unlocked);
		Assert.False(DataManager.achievements[(int)achievementType.Hit20EnemiesInARow].unlocked);
	}

	// Each wave element of the snippet read as a level file holds it.
	static List<List<Obstacle>> ReadWaves(params string[] waves)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<pack>" + string.Concat(waves.Select(w => "<wave time=\"10\">" + w + "</wave>")) + "</pack>");
		List<Wave> read = new List<Wave>();
		typeof(LevelReader).GetMethod("FillWorld", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Reader, new object[] { read, doc.GetElementsByTagName("wave") });
		return read.Select(w => w.obstacles).ToList();
	}

	static string Places(List<Obstacle> obstacles) => string.Join(" ", obstacles.Select(o => o.position.x.ToString("0.##") + "," + o.position.y.ToString("0.##")));

	[Fact]
	public void ClustersLinesAndCirclesAreSpreadAsTheLevelFilesMeanThem()
	{
		List<List<Obstacle>> w = ReadWaves(
			"<cluster type=\"2\"><begin>0,0</begin><end>2.5,1</end><layout>square</layout><spacing>1</spacing><hp>3</hp></cluster>",
			"<cluster type=\"0\"><begin>0,0</begin><end>6,2</end><layout>hexagonal</layout><spacing>2</spacing></cluster>",
			"<line type=\"0\"><begin>0,0</begin><end>3,-4</end><spacing>2</spacing><rotation>10</rotation></line>",
			"<circle type=\"0\"><center>1,0</center><radius>2</radius><degrees_covered>100</degrees_covered><spacing>30</spacing><chain_starter>14</chain_starter></circle>",
			"<cluster type=\"0\"><begin>0,0</begin><end>2,2</end><spacing>0</spacing></cluster><line type=\"0\"><begin>0,0</begin><end>2,0</end><spacing>0</spacing></line>"
			+ "<cluster type=\"0\"><begin>2,2</begin><end>0,0</end><spacing>1</spacing></cluster><circle type=\"0\"><radius>1</radius><degrees_covered>20</degrees_covered><spacing>30</spacing></circle>");
		Assert.Equal("0.25,0 1.25,0 2.25,0 0.25,1 1.25,1 2.25,1", Places(w[0]));
		Assert.All(w[0], o => { Assert.Same(Reader._ObstaclePrefabs[2], o.obstacle); Assert.Equal(3, o.hitPoints); Assert.Same(w[0][0].moveInfo, o.moveInfo); });
		Assert.Equal("2,0 5.46,0 0.27,1 3.73,1 2,2 5.46,2", Places(w[1]));
		Assert.Equal("0.3,-0.4 1.5,-2 2.7,-3.6", Places(w[2]));
		Assert.All(w[2], o => Assert.Equal(10 - 53.13, o.rotation, 2));
		Assert.Equal("3,0 2.67,1.1 1.79,1.84", Places(w[3]));
		Assert.Equal(new[] { 0, 14, 0 }, w[3].Select(o => Array.IndexOf(Reader._ObstaclePrefabs, o.obstacle)));
		Assert.All(w[3], o => Assert.True(o.chainDestroy));
		Assert.Equal(new[] { 90, 123.33, 156.67 }, w[3].Select(o => Math.Round(o.rotation, 2)));
		Assert.Empty(w[4]);
	}

	[Fact]
	public void ObstaclesBehaveWhenTheyTakeDamageAndDie()
	{
		Play(0, 0);
		Throw(-4.9f, -2, 0, 5, 0); // up the left side, out of the way while the obstacles appear
		GameObject coward = Spawn(2, -3.5f, 3.5f), neighbour = Spawn(2, -2.3f, 3.5f), guarded = Spawn(3, 0, -3), passable = Spawn(4, -3, -3),
			trapper = Spawn(5, 3, -1), rotating = Spawn(8, 3, 3.5f), mother = Spawn(1, 0, 3.5f), sideways = Spawn(4, 0, -1);
		sideways.transform.Rotate(0, 0, 90);
		rotating.GetComponent<ObstacleBehaviour>()._HitPoints = 5;
		Engine.Run(0.5f);

		// A dying coward makes its neighbour cower: hits do nothing to it for a while
		coward.SendMessage("ReceiveDamage", 1f);
		Engine.Step();
		Assert.True(coward == null);
		Assert.False(neighbour.GetComponent<ObstacleBehaviour>().enabled);
		neighbour.SendMessage("ReceiveDamage", 1f);
		Engine.Step();
		Assert.False(neighbour == null);

		// The core takes no damage until both guards are gone; then the whole obstacle goes with it
		ObstacleBehaviour core = guarded.GetComponent<ProtectedObstacle>()._Core;
		core.SendMessage("ReceiveDamage", 1000f);
		Engine.Step();
		Assert.False(core == null);
		foreach (string guard in new[] { "Guard0", "Guard1" }) guarded.transform.Find(guard).SendMessage("ReceiveDamage", 1000f);
		Engine.Run(0.05f);
		core.SendMessage("ReceiveDamage", 1000f);
		Engine.Run(0.05f);
		Assert.True(guarded == null);

		// A passable obstacle lets a ball through along its orientation and blocks it against
		Throw(-3, -4.5f, 0, 5, 0.4f);
		Assert.True(Ball.transform.position.y > -3 && Ball.rigidbody2D.velocity.y > 0);
		Assert.False(passable == null);
		Throw(-3, -1.5f, 0, -5, 0.3f);
		Assert.True(Ball.rigidbody2D.velocity.y > 0);
		Assert.True(passable == null);
		// Turned to face left, it blocks a ball going right
		Throw(-1.5f, -1, 5, 0, 0.3f);
		Assert.True(Ball.rigidbody2D.velocity.x < 0);

		// A trapper catches a powered ball, holds it, then fires it along its down axis
		Throw(3, -2.5f, 0, 5);
		Assert.Same(trapper.transform, Ball.transform.parent);
		Engine.Run(0.6f);
		Assert.Null(Ball.transform.parent);
		Assert.True(Ball.rigidbody2D.velocity.y < 0);

		// A powered hit turns a rotating obstacle half a turn
		Throw(3, 2, 0, 5, 0.5f);
		Assert.InRange(rotating.transform.Find("Sprite").eulerAngles.z, 150, 210);

		// A dying mother gives birth once, even when a second ball hits her in the same frame, and the wave counts her children
		int before = WaveManager._Reference._CurrentObstacles.Count;
		float killed = DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue;
		mother.SendMessage("ReceiveDamage", 1f);
		mother.SendMessage("ReceiveDamage", 1f);
		Assert.Equal(killed + 1, DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue);
		List<GameObject> children = WaveManager._Reference._CurrentObstacles.Skip(before).ToList();
		Assert.Equal(2, children.Count);
		Assert.All(children, c => Assert.Equal("ObstacleChild(Clone)", c.name));
	}

	[Fact]
	public void TheDeathOfOneMemberOfAChainedCircleTakesTheRestOfTheChain()
	{
		Relaunch((2, 3, levelState.Unblocked));
		Play(2, 3, launch: false); // a ring of six chained obstacles, the chain starter among them
		List<GameObject> chain = WaveManager._Reference._CurrentObstacles.ToList();
		Assert.Equal(6, chain.Count);
		Assert.Contains(chain, o => o.name == "ChainStarter(Clone)");

		chain[0].SendMessage("ReceiveDamage", 1f);
		Engine.Run(0.05f);
		Assert.All(chain, o => Assert.True(o == null));
		Assert.Empty(WaveManager._Reference._CurrentObstacles);
	}

	[Fact]
	public void ASaveMissingALevelReadsItAsLockedAndLoadsEverythingElse()
	{
		Data.levelsInfo[0][1] = new LevelInfo { state = levelState.TwoStars, score = 500 };
		Data.levelsInfo[0][2] = new LevelInfo { state = levelState.OneStar, score = 300 };
		Data.SaveData();
		string path = Path.Combine(SaveDir, "data.xml");
		XmlDocument file = new XmlDocument();
		file.Load(path);
		XmlDocument plain = new XmlDocument();
		plain.LoadXml(DataManager.Decrypt(file.DocumentElement.InnerText));
		XmlNode level = plain.SelectSingleNode("//level[@world='0' and @number='1']");
		level.ParentNode.RemoveChild(level);
		file.DocumentElement.InnerText = DataManager.Encrypt(plain.OuterXml);
		file.Save(path);

		Launch();
		Assert.Equal(new LevelInfo { state = levelState.Locked }, Data.levelsInfo[0][1]);
		Assert.Equal(new LevelInfo { state = levelState.OneStar, score = 300 }, Data.levelsInfo[0][2]);
		Assert.Equal(new[] { 8, 4, 4, 4, 2, 2 }, Data.levelsInfo.Select(w => w.Count));
	}

	[Fact]
	public void ARefusedSignInShowsItsMessageAndNothingIsReported()
	{
		Run("send SettingsButton OnClick", "wait 0.5", "send LogOutButton OnClick");
		PlayGamesPlatform.SignInAllowed = false;
		Run("send LogInButton OnClick");
		Assert.True(Find("CantLogMessage").activeSelf);
		Assert.False(Find("LogOutButton").activeSelf);
		Assert.False(Social.localUser.authenticated);
		Assert.Equal(new[] { "sign in", "sign out", "sign in refused" }, PlayGamesPlatform.Records);
	}

	[Fact]
	public void AMissingSoundSourceIsSkippedQuietly()
	{
		SoundManager sound = SoundManager._Reference;
		sound._Audios[(int)Sound.Toc] = null;
		sound.Play(Sound.Toc);
		sound._Audios = sound._Audios.Take(3).ToArray();
		sound.Play(Sound.Launch);
		sound.Play(Sound.Cow);
		Assert.True(sound._Audios[(int)Sound.Cow].isPlaying);
	}
}
