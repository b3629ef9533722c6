// The main_menu scene: data, sound and services kept across scenes, the menu screens, buttons and the menu ball.
using System;
using System.Text.RegularExpressions;
using AnimationOrTween;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each world button gets a clone of these four colours. Color is a struct, so changing a
	/// button's array leaves this one untouched.
	/// </summary>
	static readonly Color[] WorldColors = { new Color(0.2f, 0.6f, 1f), new Color(1f, 0.5f, 0.2f), new Color(0.4f, 0.9f, 0.3f), new Color(0.9f, 0.3f, 0.7f) };

	/// <summary>
	/// Builds the main menu. DataManager, SoundManager, GPGames and AdManager are made here and
	/// nowhere in BuildGame. The settings panel is built whole and then switched off. The play and
	/// settings buttons open their panels through forward tweens, and each panel's exit button
	/// closes it with a reverse tween.
	/// </summary>
	static void BuildMenu()
	{
		Camera main = MainCamera();
		GameObject uiCamera = Obj("UICamera");
		// The UI camera is orthographic, and its UIViewport is given the main camera as source.
		uiCamera.AddComponent<Camera>().orthographic = true;
		uiCamera.AddComponent<UIViewport>().sourceCamera = main;

		// Kept across scenes (DontDestroyOnLoad in their scripts)
		GameObject data = Obj("DataManager");
		// LevelReader gets the array from ObstaclePrefabs, whose order is the index the level
		// files' type values use.
		data.AddComponent<LevelReader>()._ObstaclePrefabs = ObstaclePrefabs();
		data.AddComponent<DataManager>().nonStaticAchievements = Achievements();
		SoundManagerObject();
		Obj("GPGames").AddComponent<GPGames>();
		Obj("AdManager").AddComponent<AdManager>();

		// The loader is kept for the Endless button, which names its GoToEndless.
		SceneLoader loader = SceneLoaderAndPanels();
		MenuManager menu = Obj("MenuManager").AddComponent<MenuManager>();

		// Pack select (world buttons) and the level panels it makes, under the panel container
		GameObject container = Obj("PanelContainer");
		container.AddComponent<UIPanel>();
		// The container fades from 0 to 1 over 0.3 s. The play button opens it, and the world
		// panel's exit closes it.
		Alpha(container, 0, 1, 0.3f);
		GameObject worldPanelObject = Obj("WorldPanel", container);
		worldPanelObject.AddComponent<UIPanel>();
		// The world panel's tween runs from x 0 to -1500 over 0.4 s, while a level panel's runs
		// from 1500 to 0 over the same time.
		Position(worldPanelObject, Vector3.zero, new Vector3(-1500, 0, 0), 0.4f);
		WorldPanel worldPanel = worldPanelObject.AddComponent<WorldPanel>();
		worldPanel.scrollView = Obj("ScrollView", worldPanelObject).transform;
		worldPanel.wolrdButtonPrefab = WorldButtonPrefab();
		worldPanel.levelPanelPrefab = LevelPanelPrefab();
		worldPanel.distanceBetweenButtons = new Vector2(300, 260);
		worldPanel.offsetPosition = new Vector2(0.5f, 0);
		// This exit names no target or method. It only plays the container's fade in reverse and
		// disables the container when that ends.
		GameObject packExit = Button("ExitButton", worldPanelObject, null, null, -400, 800).gameObject;
		PlayTween(packExit, container, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Label("PackTitle", worldPanelObject, "SELECT A WORLD", 0, 700);
		menu._PanelContainer = container;
		menu._WorldPanel = worldPanel;

		// Settings
		GameObject settingsPanel = Obj("SettingsPanel");
		settingsPanel.AddComponent<UIPanel>();
		Alpha(settingsPanel, 0, 1, 0.3f);
		SettingsManager settings = settingsPanel.AddComponent<SettingsManager>();
		UIToggle music = settings.musicButton = Obj("MusicToggle", settingsPanel, 0, 300).AddComponent<UIToggle>();
		// Each lambda reads the toggle's value when the change fires, not when the toggle is
		// built.
		music.onChange.Add(new EventDelegate(() => settings.ToggleMusic(music.value)));
		UIToggle sfx = settings.sfxButton = Obj("SfxToggle", settingsPanel, 0, 200).AddComponent<UIToggle>();
		sfx.onChange.Add(new EventDelegate(() => settings.ToggleSfx(sfx.value)));
		UIToggle touch = settings.touchControlsButton = Obj("TouchToggle", settingsPanel, -150, 100).AddComponent<UIToggle>();
		touch.onChange.Add(new EventDelegate(() => settings.ToggleControls(touch.value)));
		UIToggle tilt = settings.accelerometerControlButton = Obj("AccelerometerToggle", settingsPanel, 150, 100).AddComponent<UIToggle>();
		// Touch and tilt both call ToggleControls, the tilt one with its value negated. Turning
		// touch on sends true, and turning tilt on sends false.
		tilt.onChange.Add(new EventDelegate(() => settings.ToggleControls(!tilt.value)));
		// Sharing group 1 makes the two toggles a radio pair in NGUI, so turning one on turns the
		// other off.
		touch.group = tilt.group = 1;
		UISlider sensitivity = settings.sensitivitySlider = Obj("SensitivitySlider", settingsPanel, 0, 0).AddComponent<UISlider>();
		sensitivity.onChange.Add(new EventDelegate(() => settings.ChangeSensitivity(sensitivity.value)));
		// Log in and log out share the same place at (0, -150).
		settings._LogInButton = Button("LogInButton", settingsPanel, settings, "LogInGooglePlay", 0, -150).gameObject;
		settings._LogOutButton = Button("LogOutButton", settingsPanel, settings, "LogOutGooglePlay", 0, -150).gameObject;
		settings._CantLogMessage = Inactive(Label("CantLogMessage", settingsPanel, "COULD NOT SIGN IN", 0, -250).gameObject);
		GameObject settingsExit = Button("ExitButton", settingsPanel, null, null, -400, 800).gameObject;
		PlayTween(settingsExit, settingsPanel, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		settingsPanel.SetActive(false);

		// Main screen
		GameObject play = Button("PlayButton", null, null, null, 0, 0).gameObject;
		// The play button names no method; here it only opens the pack container.
		PlayTween(play, container, Direction.Forward, EnableCondition.EnableThenPlay);
		Button("EndlessButton", null, loader, "GoToEndless", 0, -200);
		// The settings button both calls settings' OnActivationOfTheSettingsPanel and fades the
		// settings panel in.
		GameObject settingsButton = Button("SettingsButton", null, settings, "OnActivationOfTheSettingsPanel", 300, -600).gameObject;
		PlayTween(settingsButton, settingsPanel, Direction.Forward, EnableCondition.EnableThenPlay);
		Button("AchievementsButton", null, menu, "ShowArchievements", -300, -600);
		Button("LeaderboardButton", null, menu, "ShowLeaderBoard", -100, -600);
		Button("FacebookButton", null, menu, "OpenFacebook", -300, -800);
		Button("TwitterButton", null, menu, "OpenTwitter", -100, -800);
		GameObject removeAds = Button("RemoveAdsButton", null, menu, "RemoveAds", 300, -800).gameObject;
		removeAds.AddComponent<HideIfPurchaseHasBeenMade>();
		menu._RemoveAdsButton = removeAds;
		Obj("BannerHolder", null, 0, -900).AddComponent<DisplayBannerWhileEnabled>();

		GameObject confirm = Obj("ConfirmLevelPanel");
		confirm.AddComponent<UIPanel>();
		// ConfirmLevelPanel keeps its own 0.3 s fade as _MyTween.
		confirm.AddComponent<ConfirmLevelPanel>()._MyTween = Alpha(confirm, 0, 1, 0.3f);

		// The menu ball with its two extra balls, bouncing between the menu walls
		GameObject ball = Scaled(Obj("MenuBall", null, 0, 2), 0.3f);
		ball.AddComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
		ball.AddComponent<CircleCollider2D>().radius = 0.5f;
		ball.AddComponent<SpriteRenderer>().color = Color.red;
		MenuExtraBall extra = Obj("ExtraBalls", ball).AddComponent<MenuExtraBall>();
		extra._NumberOfExtraBalls = 2;
		// The extra-ball prefab is not a child of the ball, so it needs its own 0.3 scale, body,
		// collider and red colour.
		GameObject extraBall = Scaled(Engine.NewPrefab("MenuExtraBallPrefab"), 0.3f);
		extraBall.AddComponent<Rigidbody2D>();
		extraBall.AddComponent<CircleCollider2D>().radius = 0.5f;
		extraBall.AddComponent<SpriteRenderer>().color = Color.red;
		extra._ExtraBall = extraBall;
		// Menu walls pass "Untagged" and 9.5 where the game's walls pass "Wall" and 7.
		Walls("Untagged", 5.5f, 9.5f);
	}

	// One entry per achievementType: its name in words, a goal read from the name.
	static achivementData[] Achievements()
	{
		// Entries follow the enum's declaration order, one per member.
		string[] names = Enum.GetNames(typeof(achievementType));
		achivementData[] list = new achivementData[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// A name that begins with Destroy, Kill or Collect followed by digits sets the goal.
			// For a name such as Kill20Enemies, group 2 is "20", so goalValue is 20. Any other
			// name gets 1.
			Match count = Regex.Match(names[i], @"^(Destroy|Kill|Collect)(\d+)");
			// Spaces go between a lowercase letter and a capital or digit, between a digit and a
			// capital, and before the last capital of a run that starts a word. Kill20Enemies
			// becomes "Kill 20 Enemies", and XPBoost becomes "XP Boost".
			string words = Regex.Replace(names[i], @"(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
			list[i] = new achivementData();
			list[i].name = words;
			list[i].description = words + ".";
			list[i].goalValue = count.Success ? float.Parse(count.Groups[2].Value) : 1;
			// The sprite takes the raw enum name, not the spaced words.
			list[i].sprite = new Sprite(names[i]);
		}
		return list;
	}

	// 18 effect sources (index = Sound) and 3 looping music sources (index = Music).
	static void SoundManagerObject()
	{
		GameObject go = Obj("SoundManager");
		SoundManager sound = go.AddComponent<SoundManager>();
		sound._Audios = new AudioSource[18];
		for (int i = 0; i < 18; i++)
		{
			// All 21 sources are added to the one SoundManager object.
			sound._Audios[i] = go.AddComponent<AudioSource>();
			// The first 14 clips take the names of Sound's members. Indices 14 to 17 get Effect14
			// to Effect17.
			sound._Audios[i].clip = new AudioClip(i < 14 ? ((Sound)i).ToString() : "Effect" + i, 0.3f);
		}
		sound._Music = new AudioSource[3];
		for (int i = 0; i < 3; i++)
		{
			sound._Music[i] = go.AddComponent<AudioSource>();
			// Each music clip is named after its Music member and set to loop.
			sound._Music[i].clip = new AudioClip(((Music)i).ToString(), 60f);
			sound._Music[i].loop = true;
		}
	}

	// A world button: grows in when shown; star, lock, fill star, star count and one mascot per world.
	static GameObject WorldButtonPrefab()
	{
		GameObject p = Engine.NewPrefab("WorldButton");
		p.AddComponent<UISprite>();
		UIButton button = p.AddComponent<UIButton>();
		Scale(p, Vector3.zero, Vector3.one, 0.3f, true);
		WorldButton w = p.AddComponent<WorldButton>();
		w._MyButton = button;
		w._Star = Obj("Star", p, -60, -60).AddComponent<UISprite>();
		w._Lock = Obj("Lock", p).AddComponent<UISprite>();
		// The fill star shares the star's place at (-60, -60), with the count label beside it at x
		// 40.
		w._FillStar = Obj("FillStar", p, -60, -60).AddComponent<UISprite>();
		w._StarsArchieved = Label("StarsAchieved", p, "", 40, -60);
		w._Colors = (Color[])WorldColors.Clone();
		// Six mascot children are made, each through Inactive; none is kept in a WorldButton
		// field.
		foreach (string mascot in new[] { "1", "2", "3", "4", "puzzle", "cow" }) Inactive(Obj(mascot, p)).AddComponent<UISprite>();
		return p;
	}

	// A level panel: title, level buttons made in its Awake, two exit buttons that close it.
	static GameObject LevelPanelPrefab()
	{
		GameObject p = Engine.NewPrefab("LevelPanel");
		p.AddComponent<UIPanel>();
		// The level panel slides from x 1500 to 0 over 0.4 s.
		Position(p, new Vector3(1500, 0, 0), Vector3.zero, 0.4f);
		LevelPanel panel = p.AddComponent<LevelPanel>();
		panel.label = Label("Title", p, "", 0, 700);
		panel.levelButtonPrefab = LevelButtonPrefab();
		panel.distanceBetweenButtons = new Vector2(150, 150);
		panel.offsetPosition = new Vector2(1.5f, 0);
		for (int i = 0; i < 2; i++)
		{
			// Exit 0 sits top left at (-400, 800), like the other exit buttons, and exit 1 sits at
			// (0, -700). Both reverse the panel's own slide and disable it afterwards.
			GameObject exit = Button("ExitButton", p, null, null, i == 0 ? -400 : 0, i == 0 ? 800 : -700).gameObject;
			PlayTween(exit, p, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
			// Written by index, so exitButtons must already hold two slots.
			panel.exitButtons[i] = exit;
		}
		return p;
	}

	static GameObject LevelButtonPrefab()
	{
		GameObject p = Engine.NewPrefab("LevelButton");
		p.AddComponent<UISprite>();
		LevelButton b = p.AddComponent<LevelButton>();
		b._MyButton = p.AddComponent<UIButton>();
		// Three stars sit at x -40, 0 and 40, 50 below centre. Written by index, so _Stars needs
		// three slots. Show counts the active yellow ones.
		for (int i = 0; i < 3; i++) b._Stars[i] = Obj("Star" + i, p, -40 + 40 * i, -50).AddComponent<UISprite>();
		b._Lock = Obj("Lock", p).AddComponent<UISprite>();
		b._MyNumlabel = Label("Number", p, "");
		return p;
	}
}
