using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// FindChild looks only at direct children here, so a name deeper in the tree gives null and
	/// the .gameObject access throws.
	/// </summary>
	static GameObject Child(Component c, string name) => c.transform.FindChild(name).gameObject;

	// What the program prints (the phone's browser, the services) while the action runs.
	static string Printed(Action action)
	{
		// The old writer is put back in finally, so an action that throws does not leave later
		// output captured.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	[Fact]
	public void PackSelectShowsStarsLocksMascotsPuzzleProgressAndCowOnlyOnceUnlocked()
	{
		// The three-star and two-star levels of world 0 add up to the 5 stars the first pack
		// button is expected to show.
		Relaunch((0, 0, levelState.ThreeStars), (0, 1, levelState.TwoStars), (0, 2, levelState.Unblocked));
		Run("send PlayButton OnClick", "wait 1");
		List<WorldButton> buttons = All<WorldButton>().OrderBy(b => b._World).ToList();
		Assert.Equal(5, buttons.Count);
		Assert.Equal("5 / 24", buttons[0]._StarsArchieved.text);
		Assert.True(buttons[0]._MyButton.isEnabled);
		Assert.False(buttons[0]._Lock.gameObject.activeSelf);
		Assert.True(Child(buttons[0], "1").activeSelf);
		Assert.False(buttons[1]._MyButton.isEnabled);
		Assert.True(buttons[1]._Lock.gameObject.activeSelf);
		Assert.False(Child(buttons[1], "2").activeSelf);
		Assert.False(buttons[1]._StarsArchieved.gameObject.activeSelf);
		Assert.True(buttons[4]._FillStar.gameObject.activeSelf);
		Assert.Equal(5f / 60, buttons[4]._FillStar.fillAmount, 4);
		Assert.False(Child(buttons[4], "puzzle").activeSelf);

		// This is a second launch over the same save with the cow world unblocked, which adds a
		// sixth pack button.
		Relaunch((LevelReader._CowWorldIndex, 0, levelState.Unblocked));
		Run("send PlayButton OnClick", "wait 1");
		// The list is not sorted this time, so the cow button is picked out by its world index.
		buttons = All<WorldButton>();
		Assert.Equal(6, buttons.Count);
		WorldButton cow = buttons.Single(b => b._World == LevelReader._CowWorldIndex);
		Assert.True(cow._MyButton.isEnabled);
		Assert.True(Child(cow, "cow").activeSelf);
	}

	[Fact]
	public void LevelSelectListsLevelsWithStarsAndLocksAndStartsAnOpenLevel()
	{
		Relaunch((0, 1, levelState.TwoStars), (0, 2, levelState.Unblocked));
		Run("send PlayButton OnClick", "wait 1", "send WorldButton(Clone)#0 OnClick", "wait 1");
		LevelPanel panel = All<LevelPanel>().Single(p => p.gameObject.activeInHierarchy);
		Assert.Equal(0, panel.world);
		Assert.Equal("WORLD 1", panel.label.text);
		LevelButton[] levels = panel.GetComponentsInChildren<LevelButton>();
		Assert.Equal(LevelReader._Reference._Worlds[0].waves.Count, levels.Length);
		Assert.Equal("2", levels[1]._MyNumlabel.text);
		Assert.Equal(new[] { Color.yellow, Color.yellow }, levels[1]._Stars.Take(2).Select(s => s.color));
		Assert.NotEqual(Color.yellow, levels[1]._Stars[2].color);
		Assert.True(levels[3]._Lock.gameObject.activeSelf);
		Assert.False(levels[3]._MyButton.isEnabled);

		// Level 4 is locked, so after 1.5 s the game is still on the menu scene.
		Run("send LevelButton(Clone)#3 OnClick", "wait 1.5");
		Assert.Equal("main_menu", Application.loadedLevelName);
		// An open level first shows the transition panel for a while, and the game scene is loaded
		// only within the next second.
		Run("send LevelButton(Clone)#2 OnClick", "wait 0.6");
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.True(Find("TransitionPanel").activeSelf);
		Run("wait 1");
		Assert.Equal("test", Application.loadedLevelName);
		Assert.Equal(0, DataManager._StartingWorld);
		Assert.Equal(2, GameManager._CurrentWave);
	}

	[Fact]
	public void AchievementsCountAreSavedReportedWhileSignedInAndNotifiedOnce()
	{
		// For this 99-count achievement, a value of 33 is reported as 33 / 99 × 100 = 33.33
		// percent.
		DataManager.NotifyAchievement(achievementType.Destroy99Enemies, 33);
		Assert.Equal(33, DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue);
		Assert.False(DataManager.achievements[(int)achievementType.Destroy99Enemies].unlocked);
		Assert.Contains("progress ACHIEVEMENT_ID_13 33.33", PlayGamesPlatform.Records);
		DataManager.NotifyAchievement(achievementType.BeatFirstWave, 1);
		Assert.Contains("progress ACHIEVEMENT_ID_01 100", PlayGamesPlatform.Records);

		// The new launch reads the save, so the unlocked achievement and the count of 33 must both
		// have been written to disk.
		Launch();
		Assert.True(DataManager.achievements[(int)achievementType.BeatFirstWave].unlocked);
		Assert.Equal(33, DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue);
		OpenLevel(0, 0);
		// The first fill lists the achievement that was unlocked but not yet notified, and the
		// second fill leaves it out, so each unlock is notified only once.
		DataManager.FillUnnotifiedAchievements();
		Assert.Contains(achievementType.BeatFirstWave, DataManager.UnnotifiedAchivements);
		DataManager.FillUnnotifiedAchievements();
		Assert.DoesNotContain(achievementType.BeatFirstWave, DataManager.UnnotifiedAchivements);

		// Signed out: progress is kept but not reported; the screens sign in first.
		Launch();
		Run("send SettingsButton OnClick", "wait 0.5", "send LogOutButton OnClick");
		// Records is cleared here so that the sequence checks below see only the calls made while
		// the user is signed out.
		PlayGamesPlatform.Records.Clear();
		// Nothing about the achievement may be printed while signed out, yet the count still goes
		// from 33 to 34.
		Assert.DoesNotContain("ACHIEVEMENT_ID_13", Printed(() => DataManager.NotifyAchievement(achievementType.Destroy99Enemies, 1)));
		Assert.Equal(34, DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue);
		Run("send AchievementsButton OnClick");
		Assert.Equal(new[] { "sign in", "show achievements" }, PlayGamesPlatform.Records);
		Run("send SettingsButton OnClick", "wait 0.5", "send LogOutButton OnClick", "send LeaderboardButton OnClick");
		// Skip(2) passes over the sign-in and show-achievements records from the step before.
		Assert.Equal(new[] { "sign out", "sign in", "show leaderboard" }, PlayGamesPlatform.Records.Skip(2));

		// Progress made in a game and not saved yet is still there back on the menu
		Play(0, 0);
		DataManager.NotifyAchievement(achievementType.Destroy99Enemies, 1);
		float progress = DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue;
		GameManager._Reference._WaveTimeCurrent = 0.01f;
		Run("wait 1.5", "send MenuButton OnClick", "wait 1.5");
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal(progress, DataManager.achievements[(int)achievementType.Destroy99Enemies].currentValue);
	}

	[Fact]
	public void SettingsAreAppliedSavedAndShownAndSignInSwaps()
	{
		// The sensitivity is set to 0.5 and three toggles are flipped, and turning the
		// accelerometer on also turns the touch toggle off.
		Run("send SettingsButton OnClick", "wait 0.5", "send MusicToggle OnClick", "send SfxToggle OnClick",
			"send AccelerometerToggle OnClick", "send SensitivitySlider Set 0.5");
		Assert.False(Find("TouchToggle").GetComponent<UIToggle>().value);
		Assert.Equal(0f, SoundManager._Reference._Music[(int)Music.MenuMusic].volume);
		// After a relaunch, each flipped setting must come back from the save, and with sfx off a
		// played sound never starts.
		Launch();
		Assert.False(Data.music);
		Assert.False(Data.sfx);
		Assert.False(Data.controlModeTouch);
		Assert.Equal(0.5f, Data.sensitivity);
		Assert.False(SoundManager._Reference._Music[(int)Music.MenuMusic].isPlaying);
		SoundManager._Reference.Play(Sound.Toc);
		Assert.False(SoundManager._Reference.IsPlaying(Sound.Toc));

		Run("send SettingsButton OnClick", "wait 0.5");
		SettingsManager settings = Live<SettingsManager>();
		Assert.False(settings.musicButton.value);
		Assert.False(settings.sfxButton.value);
		Assert.False(settings.touchControlsButton.value);
		Assert.True(settings.accelerometerControlButton.value);
		Assert.Equal(0.5f, settings.sensitivitySlider.value);

		// The player starts signed in, so at first only the logout button is visible.
		Assert.True(settings._LogOutButton.activeSelf);
		Assert.False(settings._LogInButton.activeSelf);
		Run("send LogOutButton OnClick");
		Assert.False(Social.localUser.authenticated);
		Assert.True(settings._LogInButton.activeSelf);
		Assert.False(settings._LogOutButton.activeSelf);
		Run("send LogInButton OnClick");
		Assert.True(Social.localUser.authenticated);
		Assert.True(settings._LogOutButton.activeSelf);
		Assert.False(settings._LogInButton.activeSelf);
	}

	[Fact]
	public void LinksOpenAndAreRememberedRemoveAdsStaysUnpaidAndBannerFollowsItsHolder()
	{
		Assert.False(AdManager._Reference._Banner.IsShown);
		// Clicking the Facebook and Twitter buttons prints their OpenURL lines. Remove ads leaves
		// a single billing record, which is a refusal.
		string printed = Printed(() => Run("send FacebookButton OnClick", "send TwitterButton OnClick", "send RemoveAdsButton OnClick"));
		Assert.Contains("OpenURL https://www.facebook.com/\n", printed);
		Assert.Contains("OpenURL https://twitter.com/\n", printed);
		Assert.EndsWith(" refused: not paid", Assert.Single(Prime31.GoogleIAB.Records));

		// After relaunch the two links are remembered as followed, nothing counts as bought, and
		// the remove-ads button stays visible.
		Launch();
		Assert.True(Data.fb_liked);
		Assert.True(Data.tw_follow);
		Assert.False(Data.noAdsBought);
		Assert.True(Find("RemoveAdsButton").activeSelf);
		Assert.True(AdManager._Reference._Banner.IsShown);
		// The banner's IsShown follows whether its holder object is active.
		Find("BannerHolder").SetActive(false);
		Assert.False(AdManager._Reference._Banner.IsShown);
	}

	[Fact]
	public void ReturningFromTheGameOpensLevelOrPackSelect()
	{
		Relaunch((1, 0, levelState.Unblocked), (1, 2, levelState.Unblocked), (1, 3, levelState.Unblocked));
		Play(1, 0);
		GameManager._Reference._WaveTimeCurrent = 0.01f;
		Run("wait 1.5", "send MenuButton OnClick", "wait 1.5");
		AssertLevelSelect(1);

		Run("send LevelButton(Clone)#2 OnClick", "wait 1.5");
		LaunchBall();
		ClearWave();
		Run("wait 1.5");
		Assert.Equal(GameState.SHOW_RESULTS, GameManager._GameState);
		// Escape is pressed at most 20 times, 0.5 s apart, until the game scene is left, so a
		// stuck results screen fails the assertion instead of hanging the test.
		for (int i = 0; i < 20 && Application.loadedLevelName == "test"; i++) Run("key Escape", "wait 0.5");
		AssertLevelSelect(1);

		Run("send LevelButton(Clone)#3 OnClick", "wait 1.5");
		LaunchBall();
		ClearWave();
		// The same bounded loop is used here with the next button, and it must end on pack select
		// instead of level select.
		for (int i = 0; i < 20 && Application.loadedLevelName == "test"; i++) Run("send NextButton OnClick", "wait 0.5");
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal(nextScreen.PackSelect, Data._NextScreen);
		Assert.True(Find("PanelContainer").activeSelf);
		Assert.True(Find("WorldPanel").activeSelf);
		Assert.DoesNotContain(All<LevelPanel>(), p => p.gameObject.activeSelf);
	}

	/// <summary>
	/// Exactly one level panel may be active, and it must belong to the given world.
	/// </summary>
	void AssertLevelSelect(int world)
	{
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal(nextScreen.LevelSelect, Data._NextScreen);
		Assert.Equal(new[] { world }, All<LevelPanel>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.world));
	}

	[Fact]
	public void BackKeyPressesTheOpenPanelsExitButtonOrQuits()
	{
		// Escape on a level panel goes back to the pack panel.
		Run("send PlayButton OnClick", "wait 1", "send WorldButton(Clone)#0 OnClick", "wait 1", "key Escape", "wait 1");
		Assert.DoesNotContain(All<LevelPanel>(), p => p.gameObject.activeSelf);
		Assert.True(Find("WorldPanel").activeInHierarchy);
		// A second Escape closes the panel container without asking to quit.
		Run("key Escape", "wait 1");
		Assert.False(Find("PanelContainer").activeSelf);
		Assert.False(Engine.QuitRequested);
		Run("send SettingsButton OnClick", "wait 0.5", "key Escape", "wait 1");
		Assert.False(Find("SettingsPanel").activeSelf);
		Assert.False(Engine.QuitRequested);
		// With no panel open, Escape asks the engine to quit.
		Run("key Escape");
		Assert.True(Engine.QuitRequested);
	}
}
