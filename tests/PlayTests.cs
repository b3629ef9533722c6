/*
 * Drives played levels through scripted input strings passed to Run ("tap", "press", "tilt",
 * "key", "send … OnClick", "wait") and then checks the static state that GameManager, WaveManager,
 * ScoreManager and Data expose. Each test starts a level with Play or OpenLevel and follows one
 * path through the states: WAVE_START, then MOVE_PADDLE, then IN_WAVE, and finally either WAVE_END
 * and SHOW_RESULTS or GAME_OVER and GAME_OVER_RESULTS. Launch starts the game again from the saved
 * data, so the assertions that follow it check what was written to disk.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// These expression-bodied properties re-read the statics on every access, so after a level
	/// reload they return whatever the statics hold then, not an object kept from before.
	/// </summary>
	static GameManager Game => GameManager._Reference;
	static GameState State => GameManager._GameState;
	static BallMovement Ball => BallMovement.mainBall;

	// Clicks a results button (skipping the meter and each notice) until the game leaves the results.
	static void LeaveResults(string button)
	{
		// The loop stops after eight clicks. A results screen that never closes ends the loop, and
		// the state assertions that follow then fail. The 1.5 s wait after the loop gives the next
		// wave or scene time to appear.
		for (int i = 0; i < 8 && State == GameState.SHOW_RESULTS; i++) Run("send " + button + " OnClick", "wait 1");
		Run("wait 1.5");
	}

	static void TimeOut()
	{
		// With 0.01 s left, the countdown runs out inside the 0.1 s wait, so the test does not sit
		// through a full wave.
		Game._WaveTimeCurrent = 0.01f;
		Run("wait 0.1");
	}

	[Fact]
	public void WaveStartsThenTapsMovePaddlesAndLaunchAndTheBallBreaksObstacles()
	{
		// With launch: false the ball stays on Paddle1, so the test can watch its grow-in
		// animation from zero scale.
		Play(0, 0, launch: false);
		Assert.Equal(GameState.WAVE_START, State);
		Assert.Equal(2, WaveManager._Reference._CurrentObstacles.Count);
		Assert.All(WaveManager._Reference._CurrentObstacles, o => Assert.Same(WaveManager._Reference.transform, o.transform.parent));
		Assert.Equal("Paddle1", Ball.transform.parent.name);
		Assert.Equal(0f, Ball.transform.lossyScale.x);
		Run("wait 3.2");
		Assert.Equal(Ball._BaseSize.x, Ball.transform.lossyScale.x, 3);

		// The first tap only leaves WAVE_START. Pressing then launches the ball off the paddle and
		// moves both paddles to the pressed x.
		Run("tap 0 0");
		Assert.Equal(GameState.MOVE_PADDLE, State);
		Run("press -1 0", "wait 0.05");
		Assert.Equal(GameState.IN_WAVE, State);
		Assert.All(Game._Paddles, p => Assert.Equal(-1f, p.transform.position.x, 3));
		Assert.Null(Ball.transform.parent);
		Assert.True(Ball.rigidbody2D.velocity.y < -4f);
		Run("release", "wait 1");
		Assert.Single(WaveManager._Reference._CurrentObstacles);
		Assert.True(ScoreManager._Reference._CurrentWaveScore > 0);

		// A press at x = 9 is past the right limit, so the paddles stop at _MaxX.
		Run("press 9 0");
		Assert.All(Game._Paddles, p => Assert.Equal(GameManager._MaxX, p.transform.position.x, 3));
		Run("release");
		Data.controlModeTouch = false;
		Data.sensitivity = 0.5f;
		// At 60 frames per second this comes to 0.15 × 20 = 3 units/s for 31 frames, which moves
		// the paddles 1.55 units left of _MaxX.
		Run("tilt -0.3", "wait 0.5");
		// 31 frames of -0.3 tilt * 0.5 sensitivity * 20 units/s
		Assert.All(Game._Paddles, p => Assert.Equal(GameManager._MaxX - 0.3f * 0.5f * 20f * 31 / 60f, p.transform.position.x, 2));
		// Full tilt for a whole second is more than enough to push the paddles all the way to the
		// _MinX clamp.
		Run("tilt -1", "wait 1");
		Assert.All(Game._Paddles, p => Assert.Equal(GameManager._MinX, p.transform.position.x, 3));
	}

	[Fact]
	public void ClearedWaveShowsScoresSavesStarsNoticesUnlockAndNextLoads()
	{
		Play(0, 0);
		// A known remaining time fixes the time bonus that the results screen adds.
		Game._WaveTimeCurrent = 2f;
		ClearWave();
		Assert.Equal(GameState.WAVE_END, State);
		// WAVE_END runs at 0.3 time scale. Once the results appear, the time scale is back to 1.
		Assert.Equal(0.3f, Time.timeScale);
		float waveScore = ScoreManager._Reference._CurrentWaveScore, timeLeft = Game._WaveTimeCurrent;
		Run("wait 1.5");
		Assert.Equal(GameState.SHOW_RESULTS, State);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game._ScoreFillSlider.value > 0);
		Run("wait 3");

		// The time bonus is timeLeft × _ScorePerTime × 2.5. For example, 2 s left with
		// _ScorePerTime 10 adds 50 points. The comparison is rounded to whole points.
		float total = waveScore + timeLeft * ScoreManager._ScorePerTime * 2.5f;
		Assert.Equal(total, ScoreManager._Reference._CurrentWaveScore, 0);
		// This score earns exactly one star. The same save also opens level 1 and unlocks the
		// explosion power-up.
		Assert.Equal(levelState.OneStar, Data.levelsInfo[0][0].state);
		Assert.Equal(total, Data.levelsInfo[0][0].score, 0);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[0][1].state);
		Assert.Equal("NEW POWER UP UNLOCK!", Find("UnlockableTitle").GetComponent<UILabel>().text);
		Assert.Equal(DataManager.achievements[(int)achievementType.UnlockedExplosionPowerUp].name, Find("UnlockableName").GetComponent<UILabel>().text);

		LeaveResults("NextButton");
		Assert.Equal(1, GameManager._CurrentWave);
		Assert.Equal(GameState.WAVE_START, State);
		Assert.Equal(3, WaveManager._Reference._CurrentObstacles.Count);

		// After the restart, the star, the score and the unlock must still be there, read back
		// from the save.
		Launch();
		Assert.Equal(levelState.OneStar, Data.levelsInfo[0][0].state);
		Assert.Equal(total, Data.levelsInfo[0][0].score, 0);
		Assert.Equal(levelState.Unblocked, Data.levelsInfo[0][1].state);
	}

	[Fact]
	public void RestartReplaysTheLevelAndTheResultsMenuButtonLeaves()
	{
		// Starting from a seeded best of 1000, the check after the second clear shows that a
		// higher result replaces the stored score.
		Data.levelsInfo[0][0] = new LevelInfo { state = levelState.ThreeStars, score = 1000 };
		Data.SaveData();
		Play(0, 0);
		Game._WaveTimeCurrent = 0.5f;
		ClearWave();
		Run("wait 1.5");
		LeaveResults("RestartButton");
		Assert.Equal(0, GameManager._CurrentWave);
		Assert.Equal(GameState.WAVE_START, State);

		LaunchBall();
		ClearWave();
		Run("wait 1.5");
		LeaveResults("ResultsMenuButton");
		float best = Data.levelsInfo[0][0].score;
		Assert.True(best > 1000);
		// The results menu button goes to main_menu and asks it to open level select.
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal(nextScreen.LevelSelect, Data._NextScreen);
		Launch();
		Assert.Equal(best, Data.levelsInfo[0][0].score, 0);
	}

	[Fact]
	public void TimeOutEndsTheWaveAndAVideoReloadsWithMoreTime()
	{
		Play(0, 0);
		// On a time-out the ball and both paddles are hidden. One destroy effect is left for the
		// ball and one for each paddle.
		TimeOut();
		Assert.Equal(GameState.GAME_OVER, State);
		Assert.Equal(0.3f, Time.timeScale);
		Assert.False(Ball.gameObject.activeSelf);
		Assert.All(Game._Paddles, p => Assert.False(p.gameObject.activeSelf));
		Assert.NotNull(Find("BallDestroyEffect(Clone)"));
		Assert.Equal(2, Engine.LiveObjects.Count(go => go.name == "PaddleDestroyEffect(Clone)"));
		Run("wait 1.5");
		Assert.Equal(GameState.GAME_OVER_RESULTS, State);
		Assert.True(Find("GameOverPanel").activeSelf);
		Assert.True(Find("WatchAdButton").activeSelf);

		// The rewarded video reloads the wave with 1.3 times its time. For the 30 s first wave
		// that is 39 s, less up to 0.5 s used while relaunching.
		Run("send WatchAdButton OnClick", "wait 1.5");
		LaunchBall();
		Assert.Equal(GameState.IN_WAVE, State);
		float waveTime = LevelReader._Reference._Worlds[0].waves[0].time;
		Assert.InRange(Game._WaveTimeCurrent, waveTime * 1.3f - 0.5f, waveTime * 1.3f);

		// With no video ready, the second game over no longer offers the watch button.
		AdNetwork.RewardedVideo.Ready = false;
		TimeOut();
		Run("wait 1.5");
		Assert.Equal(GameState.GAME_OVER_RESULTS, State);
		Assert.False(Find("WatchAdButton").activeSelf);
		// Retry goes back to wave 0 with its two obstacles.
		Run("send RetryButton OnClick", "wait 1.5");
		Assert.Equal(GameState.WAVE_START, State);
		Assert.Equal(0, GameManager._CurrentWave);
		Assert.Equal(2, WaveManager._Reference._CurrentObstacles.Count);
	}

	[Fact]
	public void PauseButtonBackKeyAndLostFocusStopTimeAndContinueResumes()
	{
		Play(0, 0);
		// Pausing sets the time scale to 0, so the wave timer must not move during the one-second
		// wait.
		Run("send PauseButton OnClick", "wait 0.1");
		Assert.Equal(GameState.PAUSE, State);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("PausePanel").activeSelf);
		float left = Game._WaveTimeCurrent;
		Run("wait 1");
		Assert.Equal(left, Game._WaveTimeCurrent);
		Run("send ContinueButton OnClick", "wait 0.5");
		Assert.Equal(GameState.IN_WAVE, State);
		Assert.Equal(1f, Time.timeScale);
		// After Continue, the 0.5 s wait must take more than 0.4 s off the clock.
		Assert.True(Game._WaveTimeCurrent < left - 0.4f);

		// Escape toggles between IN_WAVE and PAUSE.
		Run("key Escape", "wait 0.1");
		Assert.Equal(GameState.PAUSE, State);
		Run("key Escape", "wait 0.1");
		Assert.Equal(GameState.IN_WAVE, State);

		// Regaining focus leaves play alone; losing it pauses
		Run("send GameManager OnApplicationFocus true");
		Assert.Equal(GameState.IN_WAVE, State);
		Run("send GameManager OnApplicationFocus false", "wait 0.1");
		Assert.Equal(GameState.PAUSE, State);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void UnlockedPowerUpSpawnsFreeAndItsPickUpRunsForItsTime()
	{
		// Opening level 1 makes the explosive power-up available. Its pickup appears only once the
		// ball is launched.
		Data.levelsInfo[0][1] = new LevelInfo { state = levelState.Unblocked };
		Data.SaveData();
		Play(0, 0, launch: false);
		Assert.Equal(0, PowerUpManager._Reference.transform.childCount);
		LaunchBall();
		Assert.Equal(1, PowerUpManager._Reference.transform.childCount);
		GameObject pickup = PowerUpManager._Reference.transform.GetChild(0).gameObject;
		Assert.Equal(PowerUpType.EXPLOSIVE, pickup.GetComponent<PowerUpPickup>().type);
		// The radius-0.5 overlap test finds nothing but the pickup itself, so it was placed clear
		// of obstacles.
		Assert.Equal(new[] { pickup }, Physics2D.OverlapCircleAll(pickup.transform.position, 0.5f).Select(c => c.gameObject));

		// Moving the pickup onto the ball collects it. The Assert.False below relies on a
		// destroyed Unity object comparing false.
		pickup.transform.position = Ball.transform.position;
		Run("wait 0.05");
		Assert.False(pickup);
		PowerUp explosive = PowerUpManager._PowerUps[(int)PowerUpType.EXPLOSIVE];
		Assert.True(explosive.active);
		// The effect lasts about five seconds. It is still on at 4.85 s and off by 5.15 s, and the
		// ball's particle emission stops with it.
		Run("wait 4.8");
		Assert.True(explosive.active);
		Run("wait 0.3");
		Assert.False(explosive.active);
		Assert.False(Ball.GetComponent<ExplosiveBallBehaviour>()._MyEffect.enableEmission);
		Assert.Equal(0, PowerUpManager._Reference.transform.childCount);
	}

	[Fact]
	public void EachPowerUpEffectRunsOnPickUpAndIsUndoneWhenItsTimeIsOver()
	{
		Play(0, 0);
		// Every power-up prefab is placed on the ball, so all of them are picked up in the same
		// moment.
		foreach (PowerUp p in PowerUpManager._PowerUps) Object.Instantiate(p.PowerUpPrefab, Ball.transform.position, Quaternion.identity);
		Run("wait 0.05");
		int ball = LayerMask.NameToLayer("Ball"), goThrough = LayerMask.NameToLayer("GoThroughObstacle");
		Assert.True(Ball.GetComponent<ExplosiveBallBehaviour>()._MyEffect.enableEmission);
		Assert.Equal(2, Engine.LiveObjects.Count(go => go.name == "ExtraBall(Clone)"));
		Assert.True(Physics2D.GetIgnoreLayerCollision(goThrough, ball));
		Assert.True(Ball.GetComponent<FingerPowerUp>()._AdditionalEffect.activeSelf);
		Assert.All(Game._Paddles, p => Assert.True(p.transform.localScale.x > 1.01f));
		// No walls exist while the effects are active, and four walls return once they end.
		Assert.DoesNotContain(Engine.LiveObjects, go => go.tag == "Wall");
		Assert.True(Ball.GetComponent<ShootPowerUp>()._ShootParticle.gameObject.activeSelf);
		// After a second the ball is held under a paddle. It is free again once the effects
		// expire.
		Run("wait 1");
		Assert.Equal("Paddle", Ball.transform.parent.tag);

		// That brings the total to about 5.25 s, past every effect's duration.
		Run("wait 4.2");
		Assert.Equal(GameState.IN_WAVE, State);
		Assert.All(PowerUpManager._PowerUps, p => Assert.False(p.active));
		Assert.False(Ball.GetComponent<ExplosiveBallBehaviour>()._MyEffect.enableEmission);
		Assert.DoesNotContain(Engine.LiveObjects, go => go.name == "ExtraBall(Clone)");
		Assert.False(Physics2D.GetIgnoreLayerCollision(goThrough, ball));
		Assert.False(Ball.GetComponent<FingerPowerUp>()._AdditionalEffect.activeSelf);
		Assert.All(Game._Paddles, p => Assert.Equal(1f, p.transform.localScale.x));
		Assert.Null(Ball.transform.parent);
		Assert.Equal(4, Engine.LiveObjects.Count(go => go.tag == "Wall"));
		Assert.False(Ball.GetComponent<ShootPowerUp>()._ShootParticle.gameObject.activeSelf);
	}

	[Fact]
	public void EndlessWavesFollowWithTheirTimeUntilTimeOutSendsTheScore()
	{
		// Setting tutorialShown skips the tutorial, so the Endless scene starts straight into
		// play.
		Data.tutorialShown = true;
		Run("send EndlessButton OnClick", "wait 1.5");
		Assert.Equal("Endless", Application.loadedLevelName);
		LaunchBall();
		float left = Game._WaveTimeCurrent;
		ClearWave();
		Assert.Equal(GameState.IN_WAVE, State);
		Assert.NotEmpty(WaveManager._Reference._CurrentObstacles);
		// Clearing an endless wave adds the next endless wave's time to what was left, less at
		// most 0.2 s of play.
		Assert.InRange(Game._WaveTimeCurrent, left + LevelReader._Reference._EndlessWaves[1].time - 0.2f, left + LevelReader._Reference._EndlessWaves[1].time);

		float score = ScoreManager._Reference._CurrentWaveScore;
		Assert.True(score > 0);
		TimeOut();
		Assert.Equal(GameState.GAME_OVER, State);
		// The time-out reports the wave score, truncated to a long, to the endless leaderboard.
		Assert.Contains("score LEADERBOARD_ID_ENDLESS " + (long)score, GooglePlayGames.PlayGamesPlatform.Records);
		Run("wait 1.5");
		Assert.Equal(GameState.GAME_OVER_RESULTS, State);
		// Endless mode never offers the video continue.
		Assert.False(Find("WatchAdButton").activeSelf);
	}

	[Fact]
	public void TutorialRunsOnFirstPlayStepsByTapsAndIsRemembered()
	{
		// While the tutorial runs, both paddles are parented under the Tutorial object.
		OpenLevel(0, 0);
		GameObject tutorial = Find("Tutorial");
		Assert.All(Game._Paddles, p => Assert.Same(tutorial.transform, p.transform.parent));
		// Each tap advances one tutorial step. After the second step the tutorial is destroyed,
		// the paddles are released and tutorialShown is saved.
		Run("wait 2", "tap 0 0");
		Assert.Equal(GameState.WAVE_START, State);
		Run("wait 2.2", "tap 0 0", "wait 1.2");
		Assert.False(tutorial);
		Assert.All(Game._Paddles, p => Assert.Null(p.transform.parent));
		Assert.True(Data.tutorialShown);
		Run("tap 0 0");
		Assert.Equal(GameState.MOVE_PADDLE, State);

		Launch();
		Assert.True(Data.tutorialShown);
		// On a later launch the flag holds, so the level opens with no tutorial and with the
		// paddles unparented.
		OpenLevel(0, 0);
		Assert.Null(Find("Tutorial"));
		Assert.All(Game._Paddles, p => Assert.Null(p.transform.parent));
	}
}
