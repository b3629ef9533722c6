// The game scenes, test (one level) and Endless: managers, paddles, walls, the ball and its power-ups, the panels.
using AnimationOrTween;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds a game scene. The endless flag is used once, as WaveManager._Endless, so inside this
	/// builder the one-level and Endless scenes differ only in that value. Managers, paddles, walls
	/// and the ball are made before the GameManager so its fields can be filled with references to
	/// them. Each panel is built whole, with its tweens and buttons, before it is switched off.
	/// </summary>
	static void BuildGame(bool endless)
	{
		MainCamera().gameObject.AddComponent<CameraShake>();
		GameObject grey = Obj("GreyscaleCamera");
		// The GreyscaleCamera component is handed its own Camera and GrayscaleEffect, both added
		// to the same object.
		GreyscaleCamera greyscale = grey.AddComponent<GreyscaleCamera>();
		greyscale._MyCamera = grey.AddComponent<Camera>();
		greyscale._MyCamera.orthographic = true;
		greyscale._GrayscaleEffect = grey.AddComponent<GrayscaleEffect>();

		ColorStandards colors = Obj("ColorStandards").AddComponent<ColorStandards>();
		colors._Colors = new Color[] { Color.white, new Color(0.3f, 0.7f, 1f), new Color(0.4f, 0.9f, 0.3f), new Color(1f, 0.9f, 0.2f),
			new Color(1f, 0.6f, 0.2f), new Color(0.9f, 0.3f, 0.7f), new Color(0.6f, 0.4f, 1f), new Color(0.5f, 1f, 0.9f), new Color(1f, 0.25f, 0.25f) };
		// BuildMenu calls the same helper, so menu and game scenes both start with a loader and
		// its panels.
		SceneLoaderAndPanels();
		Obj("WaveManager").AddComponent<WaveManager>()._Endless = endless;
		ScoreManagerObject();
		PowerUpManagerObject();

		// Index 0 is the bottom paddle at y -6 and index 1 the top one at y 6. The array is handed
		// to gm._Paddles once the GameManager exists.
		PaddleMovement[] paddles = { Paddle("Paddle0", -6), Paddle("Paddle1", 6) };
		Walls("Wall", 5.5f, 7f);
		Ball();

		GameObject tutorial = Obj("Tutorial");
		tutorial.AddComponent<Tutorial>()._WaitTime = 0.5f;
		// Three one-second clips are added. The entry clip plays once and the other two loop. Show
		// prints whichever of them is enabled as a tutorial line.
		Animation animation = tutorial.AddComponent<Animation>();
		animation.AddClip("TutorialEnter", 1f);
		animation.AddClip("TutorialLoop", 1f, WrapMode.Loop);
		animation.AddClip("TutorialShowBallDirection", 1f, WrapMode.Loop);

		GameManager gm = Obj("GameManager").AddComponent<GameManager>();
		gm._Paddles = paddles;
		gm._BallDestroyEffect = EffectPrefab("BallDestroyEffect");
		gm._PaddleDestroyEffect = EffectPrefab("PaddleDestroyEffect");

		GameObject pausePanel = Obj("PausePanel");
		pausePanel.AddComponent<UIPanel>();
		// The pause panel fades from alpha 0 to 1 over 0.3 s. The pause button is created with no
		// parent, so it stays on screen while the panel is off.
		Alpha(pausePanel, 0, 1, 0.3f);
		Label("PauseLabel", pausePanel, "PAUSE", 0, 300);
		GameObject pause = Button("PauseButton", null, gm, "Pause", 450, 850).gameObject;
		// Playing forward with EnableThenPlay switches the panel on before fading it in.
		// GameManager keeps whatever PlayTween returns for the pause button.
		gm._PauseButton = PlayTween(pause, pausePanel, Direction.Forward, EnableCondition.EnableThenPlay);
		GameObject cont = Button("ContinueButton", pausePanel, gm, "ContinueFromPause").gameObject;
		// Continue plays the same fade in reverse and switches the panel off once the reverse
		// ends. It also names gm's ContinueFromPause.
		gm._PauseExitButton = PlayTween(cont, pausePanel, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		// Starting inactive leaves only the pause button visible until it is pressed.
		pausePanel.SetActive(false);

		// Results of a won wave
		GameObject end = Obj("EndWavePanel");
		gm._EndWavePanel = end.AddComponent<UIPanel>();
		// The game-over panel's fade is given the same gm and TransitionEnd pair, so both
		// end-of-wave panels share one handler.
		Alpha(end, 0, 1, 0.3f, gm, "TransitionEnd");
		// Next, Restart and Menu sit in one row at y -600, at x 250, 0 and -250.
		Button("NextButton", end, gm, "ContinueResults", 250, -600);
		Button("RestartButton", end, gm, "RestartFromResults", 0, -600);
		Button("ResultsMenuButton", end, gm, "GoToMenuResults", -250, -600);
		UILabel timeToScore = Label("TimeToScoreLabel", end, "TIME BONUS", 0, -300);
		gm._TimeToScoreLabel = Alpha(timeToScore.gameObject, 0, 1, 0.3f, gm, "TransitionEnd");
		GameObject slider = Obj("ScoreFillSlider", end, 0, 0);
		gm._ScoreFillSlider = slider.AddComponent<UISlider>();
		Alpha(slider, 0, 1, 0.3f);
		UISprite[] barStars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// Bar stars sit at x -200, 0 and 200 on the slider. The finished array is handed to
			// CongratulateLabel._StartsInBar.
			GameObject star = Obj("BarStar" + i, slider, -200 + 200 * i, 0);
			barStars[i] = star.AddComponent<UISprite>();
			star.AddComponent<ParticleSystem>();
			star.AddComponent<Renderer>();
		}
		// The score label moves up from y 150 to 350 over 0.3 s, and gm keeps that position tween.
		gm._ScoreLabel = Position(Label("ScoreLabel", end, "SCORE", 0, 150).gameObject, new Vector3(0, 150, 0), new Vector3(0, 350, 0), 0.3f);
		UILabel congratulateLabel = Label("CongratulateLabel", end, "", 0, 400);
		GameObject congratulate = congratulateLabel.gameObject;
		// Two tweens share this label: a scale from 1.5 down to 1 and a move from y 400 to 600. gm
		// keeps only the move.
		Scale(congratulate, Vector3.one * 1.5f, Vector3.one, 0.3f);
		gm._CongratulateLabel = Position(congratulate, new Vector3(0, 400, 0), new Vector3(0, 600, 0), 0.3f);
		CongratulateLabel cl = congratulate.AddComponent<CongratulateLabel>();
		cl._StarColor = Color.yellow;
		cl._StartsInBar = barStars;
		// Stars are placed at x -150, 0 and 150, 120 below the label, and each grows from zero.
		// _Starts is filled by index, so CongratulateLabel must already hold an array with at
		// least three slots. Show counts the active ones on its stars line.
		for (int i = 0; i < 3; i++) cl._Starts[i] = Scale(Obj("Star" + i, congratulate, -150 + 150 * i, -120), Vector3.zero, Vector3.one, 0.3f);
		// The star sprites move from y 250 to 450 in the same 0.3 s as the score label.
		gm._StarsSprites = Position(Obj("StarsSprites", end, 0, 250), new Vector3(0, 250, 0), new Vector3(0, 450, 0), 0.3f);
		gm._WaveBeatenLabel = Alpha(Label("WaveBeatenLabel", end, "", 0, 700).gameObject, 0, 1, 0.3f);
		end.SetActive(false);

		// Time out
		GameObject over = Obj("GameOverPanel");
		gm._GameOverPanel = over.AddComponent<UIPanel>();
		Alpha(over, 0, 1, 0.3f, gm, "TransitionEnd");
		Label("GameOverLabel", over, "TIME OUT", 0, 400);
		gm._RetryButton = Button("RetryButton", over, gm, "Restart", 0, -400).gameObject;
		gm._MenuButton = Button("MenuButton", over, gm, "GoToMenu", 0, -600).gameObject;
		// Only the watch-ad button goes through Inactive before gm stores it; retry and menu are
		// stored as built.
		gm._WatchAdButton = Inactive(Button("WatchAdButton", over, gm, "ShowVideoAd", 0, -200).gameObject);
		over.SetActive(false);

		// Notice of a new power-up or achievement: shown by playing its tween in reverse
		GameObject unlock = Obj("UnlockableDisplay");
		gm._UnlockableDisplay = unlock.AddComponent<UIPanel>();
		// This fade runs from 1 down to 0 and names gm's FinishDisplaying.
		Alpha(unlock, 1, 0, 0.3f, gm, "FinishDisplaying");
		gm._UnlockableTitle = Label("UnlockableTitle", unlock, "", 0, 300);
		gm._UnlockableNameDisplay = Label("UnlockableName", unlock, "", 0, 150);
		gm._UnlockableDescriptionDisplay = Label("UnlockableDescription", unlock, "", 0, 50);
		gm._UnlockableSpriteDisplay = Obj("UnlockableSprite", unlock, 0, -150).AddComponent<UI2DSprite>();
		unlock.SetActive(false);

		// The opening transition, shown by GameManager when the scene has loaded
		GameObject opening = Obj("OpeningPanel");
		// The opening panel scales from 55 times its size down to zero over 0.5 s, carrying the
		// Black sprite child with it.
		Scale(opening, Vector3.one * 55f, Vector3.zero, 0.5f, true);
		Obj("Black", opening).AddComponent<UI2DSprite>();
		gm._TransitionPanel = Inactive(opening);
	}

	/// <summary>
	/// Builds one paddle at x 0 and the given y and returns its PaddleMovement for gm._Paddles.
	/// </summary>
	static PaddleMovement Paddle(string name, float y)
	{
		GameObject go = Obj(name, null, 0, y);
		go.tag = "Paddle";
		PaddleMovement p = go.AddComponent<PaddleMovement>();
		// The body is kinematic, unlike the ball's dynamic body made in BallBase.
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.15f);
		// The sprite child is scaled to the same 2 by 0.15 as the collider.
		SpriteChild(go, "Sprite", Color.white).transform.localScale = new Vector3(2, 0.15f, 1);
		return p;
	}

	static void ScoreManagerObject()
	{
		// One popup prefab serves every score: a sprite, a TextMesh child and DestroyInXSeconds
		// with _Seconds 1. ScoreManager holds it as _ScoreDisplay.
		GameObject popup = Engine.NewPrefab("ScoreDisplay");
		ScoreInGame score = popup.AddComponent<ScoreInGame>();
		score._MySpriteRenderer = SpriteChild(popup, "Sprite", Color.white);
		GameObject text = Obj("Text", popup);
		score._MyTextMesh = text.AddComponent<TextMesh>();
		text.AddComponent<Renderer>();
		popup.AddComponent<DestroyInXSeconds>()._Seconds = 1;
		Obj("ScoreManager").AddComponent<ScoreManager>()._ScoreDisplay = popup;
	}

	// Power-ups by PowerUpType: the wave that unlocks each, 5 s of effect, a pick-up prefab.
	static void PowerUpManagerObject()
	{
		// The array is indexed by PowerUpType. For i = 2, type (PowerUpType)2 unlocks on wave 3,
		// and types 4 and 5 both unlock on wave 5. Its eight entries match the loop count of 8.
		int[] unlockWave = { 1, 2, 3, 4, 5, 5, 6, 7 };
		PowerUpManager manager = Obj("PowerUpManager").AddComponent<PowerUpManager>();
		for (int i = 0; i < 8; i++)
		{
			PowerUpType type = (PowerUpType)i;
			// The prefab and its sprite are both named "PowerUp" followed by the enum member's
			// name.
			GameObject pickup = Engine.NewPrefab("PowerUp" + type);
			CircleCollider2D trigger = pickup.AddComponent<CircleCollider2D>();
			trigger.radius = 0.5f;
			trigger.isTrigger = true;
			pickup.AddComponent<SpriteRenderer>().sprite = new Sprite("PowerUp" + type);
			pickup.AddComponent<PowerUpPickup>().type = type;
			PowerUp p = new PowerUp();
			p.PowerUpPrefab = pickup;
			p.timeEffect = 5;
			p.waveUnblocked = unlockWave[i];
			// Only these four types set cancelDefaultEffect; the other four leave it false.
			p.cancelDefaultEffect = type == PowerUpType.GOTHROUGH || type == PowerUpType.FINGER || type == PowerUpType.SPEED || type == PowerUpType.SHOOT;
			// Entries are written by index, so _NonStaticPowerUps must already have eight slots.
			manager._NonStaticPowerUps[i] = p;
		}
	}

	// A ball as the game spawns it: tag Ball, layer Ball, scale 0.2, BallMovement and a trail of circles.
	static GameObject BallBase(GameObject go, GameObject hitParticles, GameObject trailElement)
	{
		go.tag = "Ball";
		go.layer = 8;
		// No isKinematic is set here, so ball bodies stay dynamic, unlike paddles and obstacles.
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>().radius = 0.5f;
		go.AddComponent<SpriteRenderer>().sprite = new Sprite("Ball");
		BallMovement ball = go.AddComponent<BallMovement>();
		ball._HitParticles = hitParticles;
		CirclesTrail trail = Obj("Trail", go).AddComponent<CirclesTrail>();
		trail._TrailElement = trailElement;
		trail._DistanceBetweenElements = 0.3f;
		trail._LifeTimeOfElements = 0.3f;
		// Returning go lets callers pass the result straight into Scaled.
		return go;
	}

	static void Ball()
	{
		// The hit particles and the trail element are made once and shared by the main ball and
		// the extra-ball prefab.
		GameObject hit = EffectPrefab("HitParticles");
		GameObject trailElement = Scaled(Engine.NewPrefab("TrailElement"), 0.2f);
		trailElement.AddComponent<SpriteRenderer>();
		trailElement.AddComponent<TrailElement>();
		// The ball starts at y 5.7, 0.3 below the top paddle at y 6.
		GameObject go = BallBase(Obj("Ball", null, 0, 5.7f), hit, trailElement);
		BallMovement ball = go.GetComponent<BallMovement>();
		ball._PowerGainEffect = EffectPrefab("PowerGainEffect");
		ball._PowerLossEffect = EffectPrefab("PowerLossEffect");

		ExplosiveBallBehaviour explosive = go.AddComponent<ExplosiveBallBehaviour>();
		explosive._MyEffect = Obj("ExplosiveEffect", go).AddComponent<ParticleSystem>();
		// Emission starts switched off.
		explosive._MyEffect.enableEmission = false;
		explosive._ExplosiveBallEffect = EffectPrefab("ExplosionEffect");
		explosive._Radius = 1.5f;

		ExtraBallPowerUp extra = go.AddComponent<ExtraBallPowerUp>();
		// The extra ball is built through the same BallBase with the shared effects and scaled 0.2
		// like the main ball. _NumberOfExtraBalls is 2.
		extra._ExtraBall = Scaled(BallBase(Engine.NewPrefab("ExtraBall"), hit, trailElement), 0.2f);
		extra._NumberOfExtraBalls = 2;

		GoThroughPowerUp goThrough = go.AddComponent<GoThroughPowerUp>();
		GameObject saw = Obj("GoThroughEffect", go);
		saw.AddComponent<GoThroughCaller>();
		// The go-through trigger has the same 0.5 radius as the ball's own collider.
		CircleCollider2D sawTrigger = saw.AddComponent<CircleCollider2D>();
		sawTrigger.radius = 0.5f;
		sawTrigger.isTrigger = true;
		goThrough._MyEffect = Inactive(saw);

		FingerPowerUp finger = go.AddComponent<FingerPowerUp>();
		finger._MyEffect = Obj("FingerEffect", go).AddComponent<ParticleSystem>();
		GameObject fingerTrail = Obj("FingerTrail", go);
		// FingerFollowTrail and its LineRenderer live on one child, and that child is also
		// finger's _AdditionalEffect.
		fingerTrail.AddComponent<FingerFollowTrail>()._MyTrail = fingerTrail.AddComponent<LineRenderer>();
		finger._AdditionalEffect = fingerTrail;

		// ExpandPowerUp gets a tint, while MagnetPowerUp needs no setup here.
		go.AddComponent<ExpandPowerUp>()._ExplandTint = new Color(0.5f, 1f, 0.5f);
		go.AddComponent<MagnetPowerUp>();

		SpeedPowerUp speed = go.AddComponent<SpeedPowerUp>();
		GameObject lightning = Obj("SpeedEffect", go);
		lightning.AddComponent<LightningEffect>()._MyLineRenderer = lightning.AddComponent<LineRenderer>();
		speed._MyEffect = Inactive(lightning);

		ShootPowerUp shoot = go.AddComponent<ShootPowerUp>();
		GameObject ray = Obj("ShootRay", go);
		shoot._ShootParticle = ray.AddComponent<LineRenderer>();
		GameObject shootHit = EffectPrefab("ShootHitEffect");
		// Only this copy of the hit effect gets its own start colour.
		shootHit.GetComponent<ParticleSystem>().startColor = new Color(0.3f, 0.8f, 1f);
		shoot._ParticleEffect = shootHit;
		// The spark sits 0.6 up the ray child, with _CenterPivot and _LocalRotation both set on
		// its rotator.
		GameObject spark = Obj("ShootParticle", ray, 0, 0.6f);
		ShootPowerUpParticle particle = spark.AddComponent<ShootPowerUpParticle>();
		SimpleRotate spin = spark.AddComponent<SimpleRotate>();
		spin._CenterPivot = true;
		spin._LocalRotation = true;
		particle._MySimpleRotate = spin;
		particle._HitEffect = EffectPrefab("ShootParticleHitEffect");
		// The whole ray, spark included, starts inactive.
		ray.SetActive(false);

		// Scaling comes last, after every child and power-up object has been attached to the ball.
		Scaled(go, 0.2f);
	}
}
