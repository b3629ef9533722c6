/*
 * Runs one level of the game as a frame-driven state machine over GameState. It covers the
 * countdown before a wave, play, the slow-motion win or loss, the animated results screen and
 * pause. Update runs an Enter method on the first frame a state differs from _PreviousState, then
 * the matching Update method on each later frame, and every transition goes through GoToNextState,
 * which picks the successor from the current state, the timer, the wave manager's end flag and the
 * chosen next action. The results screen is paced by _GUIState, which public button and tween
 * callbacks flip, and by _Continue, which records a tap. Progress, stars and unlocks go to
 * DataManager when a wave is won, and restarts or the next wave reload the scene with the wave
 * number carried in DataManager._StartingWave.
 */
using System;
using UnityEngine;

/// <summary>
/// END has no case in Update, so once a reload for the next wave is requested the manager does
/// nothing further in this scene.
/// </summary>
public enum GameState { WAVE_START, MOVE_PADDLE, IN_WAVE, WAVE_END, SHOW_RESULTS, GAME_OVER, GAME_OVER_RESULTS, PAUSE, END }

public enum GUIState { SHOW, WAIT, TRANSITION }

public enum NextActionType { NEXT_WAVE, RESTART, MENU }

public class GameManager : MonoBehaviour {

    //This is the actual reference of the manager
    //---------------------------
    public static GameManager _Reference;
    //---------------------------
    
    //This is the limits of where the paddle can be going
    //---------------------------
    public const float _MaxX = 4.3f;
    public const float _MinX = -4.3f;
    public const float _MaxY = 6f;
    public const float _MinY = -6f;
    //---------------------------

    //This is the seconds that one action last
    //---------------------------
    public const float _LastSeconds = 4.0f;
    //---------------------------

    //This are the paddles operating
    //---------------------------
    public PaddleMovement[] _Paddles;
    //---------------------------

    //To control the spawn of a new wave
    //---------------------------
    public float _WaveStartTime = 3.0f;
    /// <summary>
    /// Counts down from _WaveStartTime in WAVE_START; once it is below zero a tap may start the
    /// wave, and its last half second drives the ball's grow-in scale.
    /// </summary>
    private float _WaveStartCounter;
    //---------------------------

    //To control the end of a new wave
    //---------------------------
    public float _WaveEndTime = 0.2f;
    /// <summary>
    /// Counted with scaled delta time, so under the 0.3 slow motion set on a win or loss the
    /// default 0.2 lasts about 0.67 real seconds.
    /// </summary>
    private float _WaveEndCounter;
    //---------------------------

    //To control the pause
    //---------------------------
    public UIPlayTween _PauseButton;
    public UIPlayTween _PauseExitButton;
    //---------------------------

    //To control GUI of a end wave
    //---------------------------
    public UIPanel _EndWavePanel;
    public UIPanel _GameOverPanel;
    public GameObject _RetryButton;
    public GameObject _MenuButton;
    public GameObject _WatchAdButton;

    public TweenAlpha _TimeToScoreLabel;
    public UISlider _ScoreFillSlider;
    public TweenPosition _ScoreLabel;
    public TweenPosition _CongratulateLabel;
    public TweenPosition _StarsSprites;
    public TweenAlpha _WaveBeatenLabel;
    public GameObject _TransitionPanel;

    public UIPanel _UnlockableDisplay;
    public UILabel _UnlockableNameDisplay;
    public UILabel _UnlockableDescriptionDisplay;
    public UILabel _UnlockableTitle;
    public UI2DSprite _UnlockableSpriteDisplay;

    public float _FillScoreMeterTime = 2.0f;
    /// <summary>
    /// Marks the progress of the results screen: above zero the star meter is filling, below zero
    /// the fill is done and the time label is due, and zero means both steps are over.
    /// </summary>
    private float _FillScoreMeterCounter;

    public float _WaveScoreCounter;
    /// <summary>
    /// Remaining seconds carried into the results and drained into bonus score; reaching exactly
    /// zero is what triggers saving the result.
    /// </summary>
    public float _TotalSecondsLeft;
    /// <summary>
    /// Length of the current timer: _WaveStartTime during the countdown, then the wave's configured
    /// time once play starts.
    /// </summary>
    public float _WaveTimeTotal;
    /// <summary>
    /// Seconds left on the clock; it climbs during the countdown, falls during play, and a negative
    /// value means the wave was lost.
    /// </summary>
    public float _WaveTimeCurrent;

    public float _BonusTimeAd= 1.3f;
    /// <summary>
    /// Set by the results buttons when the player taps outside a transition; each results step
    /// reads it to skip its animation or move on, and clears it afterwards.
    /// </summary>
    private bool _Continue;
    

    /// <summary>
    /// SHOW lets UpdateShowResults run its next step, WAIT holds until the player taps, and
    /// TRANSITION blocks both until FinishDisplaying or TransitionEnd set SHOW again.
    /// </summary>
    private GUIState _GUIState;
    /// <summary>
    /// Defaults to RESTART, so leaving the results without a button choice reloads the same wave.
    /// </summary>
    private NextActionType _NextAction = NextActionType.RESTART;

    /// <summary>
    /// Static, so it survives a scene reload; Start resets it to a value other than WAVE_START so
    /// the first frame runs EnterWaveStart.
    /// </summary>
    private static GameState _PreviousState;
    public static GameState _GameState { get; private set; }
    //---------------------------

    //To set the values of the wave
    //---------------------------
    public bool _Timed = true;
    /// <summary>
    /// Each load copies it from DataManager._StartingWave, and it only advances just before a
    /// reload, which then hands the new value back through DataManager.
    /// </summary>
    public static int _CurrentWave { get; private set; }

    //---------------------------

    //To control the destroy effects
    //---------------------------
    public GameObject _BallDestroyEffect;
    public GameObject _PaddleDestroyEffect;

    //---------------------------
    public static string[] _CongratulateMessages = {"BALLCEPTABLE", "BALLMIDABLE!", "BALLSOME!", "BALLTASTIC!"};

    /// <summary>
    /// Runs on each scene load and brings back the transition overlay.
    /// </summary>
    public void OnLevelWasLoaded(int level) {
        _TransitionPanel.SetActive(true);
    }
	// Use this for initialization
	void Start () {
        //So when the game is restarted we have again the Paddles, so we search for them
        //---------------------------
        if (_Paddles.Length < 1) {
            // Only used when no paddles were assigned; every object tagged Paddle must carry a
            // PaddleMovement, since the array is filled straight from GetComponent.
            GameObject[] _PaddlesObject = GameObject.FindGameObjectsWithTag("Paddle");
            _Paddles = new PaddleMovement[_PaddlesObject.Length];
            for (int i = 0; i < _PaddlesObject.Length; ++i) {
                _Paddles[i] = _PaddlesObject[i].GetComponent<PaddleMovement>();
            }
        }
        //---------------------------

        //The singleton pattern
        //---------------------------
        if (_Reference == null) {
            _Reference = this;
        }
        else {
            Destroy(this);
        }
        //---------------------------

        _GameState = GameState.WAVE_START;
        // Any value other than WAVE_START works here; it makes the first Update see a change and
        // run EnterWaveStart.
        _PreviousState = GameState.IN_WAVE;

        _CurrentWave = DataManager._StartingWave;

        // Pausing stays off until EnterInWave enables it, so the countdown cannot be paused.
        _PauseButton.enabled = false;
    }
	// Update is called once per frame
	void Update () {
        // Exactly one handler runs per frame. On the frame a state is entered only its Enter
        // method runs, so an input that caused the change is not seen again by the new state's
        // Update that frame.
        if (_GameState != _PreviousState) {
            switch (_GameState) {
                case GameState.WAVE_START:
                    EnterWaveStart();
                    break;
                case GameState.IN_WAVE:
                    EnterInWave();
                    break;
                case GameState.WAVE_END:
                    EnterWaveEnd();
                    break;
                case GameState.SHOW_RESULTS:
                    EnterShowResults();
                    break;
                case GameState.GAME_OVER:
                    EnterGameOver();
                    break;
                case GameState.GAME_OVER_RESULTS:
                    EnterGameOverResults();
                    break;
                case GameState.PAUSE:
                    EnterPause();
                    break;
                case GameState.MOVE_PADDLE:
                    EnterMovePaddle();
                    break;
            }
            // Enter methods must not change _GameState themselves: the new value would be copied
            // here and its own Enter method skipped.
            _PreviousState = _GameState;
        }
        else {
            switch (_GameState) {
                case GameState.WAVE_START:
                    UpdateWaveStart();
                    break;
                case GameState.IN_WAVE:
                    UpdateInWave();
                    break;
                case GameState.WAVE_END:
                    UpdateWaveEnd();
                    break;
                case GameState.SHOW_RESULTS:
                    UpdateShowResults();
                    break;
                case GameState.GAME_OVER:
                    UpdateGameOver();
                    break;
                case GameState.GAME_OVER_RESULTS:
                    UpdateGameOverResults();
                    break;
                case GameState.PAUSE:
                    UpdatePause();
                    break;
                case GameState.MOVE_PADDLE:
                    UpdateMovePaddle();
                    break;
            
            }
        }
	}

    /// <summary>
    /// Sets up a fresh wave: the old stage is removed before the new wave is spawned, the countdown
    /// is armed, and the ball and paddles are put back in their starting places.
    /// </summary>
    void EnterWaveStart() {

        //The stage is cleared so the ball doesnt bounce somewhere else when the stage is being spawned
        //---------------------------
        ClearStage();
        //---------------------------

        //The leading wave is launched
        //---------------------------
        WaveManager._Reference.LaunchWave();
        //---------------------------

        //Restart of the time counter
        //---------------------------
        _WaveStartCounter = _WaveStartTime;
        // During the countdown the total is the start time, so UpdateWaveStart fills the clock
        // toward 3 seconds by default, or 3.9 with the 1.3 ad bonus, before EnterInWave sets the
        // real time.
        _WaveTimeTotal = _WaveStartTime;
        //---------------------------

        //Reset the score, the ball and the paddles
        //---------------------------
        ScoreManager._Reference.WaveChange();
        // Disabled so the ball stays parked on its paddle until EnterInWave launches it.
        BallMovement.mainBall.enabled = false;
        RespawnBall();
        RespawnPaddles();
        //---------------------------

        //Logging analytic data
        //---------------------------
        if (GoogleAnalyticsV3.getInstance() != null) {
            GoogleAnalyticsV3.getInstance().LogScreen(GetLevelName());
        }
        //---------------------------
    }

    void EnterMovePaddle() {

    }

    /// <summary>
    /// Coming back from PAUSE only restarts the music and re-enables pause; the panel, ball, timer
    /// and launch are set up only when arriving from MOVE_PADDLE.
    /// </summary>
    void EnterInWave() {
        if (_PreviousState != GameState.PAUSE) {
            if (_EndWavePanel != null) {
                _EndWavePanel.gameObject.SetActive(false);
            }

            //The main ball is activated so the ball could move
            //---------------------------
            BallMovement.mainBall.enabled = true;
            //---------------------------

            //The main timer is set
            //---------------------------
            if (_Timed) {
                if (!WaveManager._Reference._Endless) {
                    // Wave time comes from the selected world's entry for _CurrentWave; endless
                    // mode always reads the first endless wave.
                    _WaveTimeTotal = LevelReader._Reference._Worlds[DataManager._StartingWorld].waves[_CurrentWave].time;
                }
                else {
                    _WaveTimeTotal = LevelReader._Reference._EndlessWaves[0].time;
                }
                _WaveTimeCurrent = _WaveTimeTotal;

                //Bonus Time if the ad was watched
                //---------------------------
                if (DataManager._AddedTime) {
                    // Example: a 30 second wave becomes 39 seconds with the 1.3 bonus; clearing
                    // the flag limits the bonus to one play.
                    _WaveTimeCurrent *= _BonusTimeAd;
                    DataManager._AddedTime = false;
                }
                //---------------------------
            }
            //---------------------------

            //The ball is launched
            //---------------------------
            Vector2 direction = Vector2.up;
            if (Input.touchCount > 0) {
                // The world point of the touch or cursor is passed as the launch direction, and
                // with no input held the ball goes straight up; converting to Vector2 drops z.
                direction = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            else if (Input.GetMouseButton(0)) {
                direction = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            LaunchBall(direction);
            //---------------------------
        }

        //Music kicks in
        //---------------------------
        SoundManager._Reference.StartMusic();
        //---------------------------

        //The pause now is Enable
        //---------------------------
        _PauseButton.enabled = true;
        //---------------------------
    }

    /// <summary>
    /// Starts the win sequence: slow motion, the end counter and the logging happen once here, and
    /// UpdateWaveEnd then waits out the counter.
    /// </summary>
    void EnterWaveEnd() {

        //Slow Motion
        //---------------------------
        Time.timeScale = 0.3f;
        // 0.006 is the normal 0.02 physics step times the 0.3 time scale, so physics still steps
        // as often per real second and the slowed motion stays smooth.
        Time.fixedDeltaTime = 0.006f;
        //---------------------------
        //Restart of the end counter
        //---------------------------
        _WaveEndCounter = _WaveEndTime;
        //---------------------------

        //To pause is disable
        //---------------------------
        _PauseButton.enabled = false;
        //---------------------------

        //Music stop
        //---------------------------
        SoundManager._Reference.StopMusic();
        //---------------------------

        try {
            // The logged value is the remaining time truncated, so 12.7 seconds left logs 12; any
            // exception from the analytics call is caught so the state change is not interrupted.
            GoogleAnalyticsV3.getInstance().LogEvent("LevelResult", "Win", GetLevelName(), (long)_WaveTimeCurrent);
        }
        catch {
            print("Error");
        }
    }

    /// <summary>
    /// Resets the playfield behind the results screen and sends the wave's achievements; it runs
    /// once, before UpdateShowResults starts the score animation.
    /// </summary>
    void EnterShowResults() {    
        BallMovement.mainBall.enabled = false;
        RespawnBall();
        ClearStage();
        RespawnPaddles();
        PowerUpManager._Reference.WaveChange();

        //Achievements
        //---------------------------
        if (_CurrentWave == 0 && DataManager._StartingWorld == 0) {
            DataManager.NotifyAchievement(achievementType.BeatFirstWave, 1);
        }

        // Under one second left counts as a close finish. More than half the total left means the
        // wave took less than half its time, for example over 20 seconds left of 40, and that one
        // is sent only outside the first five waves of world 0.
        if (_WaveTimeCurrent < 1) {
            DataManager.NotifyAchievement(achievementType.FinishLessThan1SecondRemaining, 1);
        } else if (_WaveTimeCurrent > _WaveTimeTotal/2) {
            if (DataManager._StartingWorld != 0 || _CurrentWave >= 5) {
                DataManager.NotifyAchievement(achievementType.FinishInLessThanHalfTheTotalTime, 1);
            }
        }

        // True only on the last wave of the world, for example wave index 9 of a 10 wave world.
        if (_CurrentWave + 1 == LevelReader._Reference._Worlds[DataManager._StartingWorld].waves.Count) {          
            if (DataManager._StartingWorld == 0) {
                DataManager.NotifyAchievement(achievementType.CompleteWorld1, 1);
            } else if (DataManager._StartingWorld == 1) {
                DataManager.NotifyAchievement(achievementType.CompleteWorld2, 1);
            } else if (DataManager._StartingWorld == 2) {
                DataManager.NotifyAchievement(achievementType.CompleteWorld3, 1);
            } else if (DataManager._StartingWorld == LevelReader._PuzzleWorldIndex) {
                DataManager.NotifyAchievement(achievementType.CompletePuzzle, 1);
            } else if (DataManager._StartingWorld == 3) {
                DataManager.NotifyAchievement(achievementType.CompleteWorld4, 1);
            }
        }




        //---------------------------
    }

    /// <summary>
    /// Starts the loss sequence with the same slow motion and counter as a win, then replaces the
    /// ball and paddles with particle bursts.
    /// </summary>
    void EnterGameOver() {
        //Slow Motion
        //---------------------------
        Time.timeScale = 0.3f;
        Time.fixedDeltaTime = 0.006f;
        //---------------------------

        //Restart of the end counter
        //---------------------------
        _WaveEndCounter = _WaveEndTime;
        //---------------------------

        if (WaveManager._Reference._Endless) {
            // Endless runs keep no stars, so the wave score is submitted to the leaderboard at the
            // moment of losing.
            DataManager._Reference.LeaderBoardEndlessSend(ScoreManager._Reference._CurrentWaveScore);
        }

        //The visual effects for the destruction
        //---------------------------
        ParticleSystem _Particle = (Instantiate(_BallDestroyEffect, BallMovement.mainBall.transform.position, BallMovement.mainBall.transform.rotation) as GameObject).GetComponent<ParticleSystem>();
        _Particle.startColor = BallMovement.mainBall.GetComponent<SpriteRenderer>().color;
        BallMovement.mainBall.gameObject.SetActive(false);
        foreach (PaddleMovement _Paddle in _Paddles) {
            _Particle = (Instantiate(_PaddleDestroyEffect, _Paddle.transform.position, _Paddle.transform.rotation) as GameObject).GetComponent<ParticleSystem>();
            _Particle.startColor = _Paddle.GetComponentInChildren<SpriteRenderer>().color;
            _Paddle.gameObject.SetActive(false);
        }
        //---------------------------

        //To pause is disable
        //---------------------------
        _PauseButton.enabled = false;
        //---------------------------
        SoundManager._Reference.Play(Sound.GameOver);
        //Music stop
        //---------------------------
        SoundManager._Reference.StopMusic();
        try {
            GoogleAnalyticsV3.getInstance().LogEvent("LevelResult", "Lose", GetLevelName(), (long)_WaveTimeCurrent);
        } catch {
            print("Error");
        }
    }

    /// <summary>
    /// Puts the board back to its starting layout under the game over panel, ready for a retry, and
    /// zeroes the displayed score counter.
    /// </summary>
    void EnterGameOverResults() {
        BallMovement.mainBall.enabled = false;
        // The paddles come back first: the ball's power-up reset reads their sprites.
        RespawnPaddles();
        RespawnBall();
        ClearStage();
        _WaveScoreCounter = 0;
    }

    void EnterPause() {
        // Update keeps being called at a zero time scale, which is why UpdatePause can still react
        // to Escape, while Time.deltaTime is zero so the timers freeze.
        Time.timeScale = 0;
    }



    /// <summary>
    /// The start tap is read before the scale and clock updates, so the frame that starts the wave
    /// skips both.
    /// </summary>
    void UpdateWaveStart() {
        //We wait until user touch or the time reach the end
        //---------------------------
        bool _Started = false;
        if (_WaveStartCounter < 0f) {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0)) {
                // A Tutorial object in the scene blocks the start tap, so the countdown keeps
                // running until it is gone.
                if (FindObjectOfType<Tutorial>() == null)
                {
                    GoToNextState();
                    _Started = true;
                }
            }
        }
        if (!_Started) {
            _WaveStartCounter -= Time.deltaTime;
            // Grows the ball from nothing to full size over the last half second: a counter from 3
            // down to 0.5 gives 0, 0.25 gives 0.5, and 0 or below gives 1.
            float _Impulse = (0.5f - Mathf.Clamp(_WaveStartCounter, 0, 0.5f)) / 0.5f;
            // The ball is a child of a paddle, so dividing by the parent's world scale keeps its
            // size independent of the paddle's scale.
            _Impulse /= BallMovement.mainBall.transform.parent.lossyScale.x;
            BallMovement.mainBall.transform.localScale = BallMovement.mainBall._BaseSize * _Impulse;
        }
        //---------------------------

        //The time of the wave is spawned as well but faster and with bonus if the ad was seen
        //---------------------------
        if (!WaveManager._Reference._Endless) {
            // Non-endless waves fill toward the total times the ad bonus and at a rate raised by
            // the same factor, so the count-up takes the same time either way; endless ignores the
            // bonus.
            if (_WaveTimeCurrent < _WaveTimeTotal * (DataManager._AddedTime?_BonusTimeAd:1)) {
                _WaveTimeCurrent += Time.deltaTime * (DataManager._AddedTime?_BonusTimeAd:1);
            } else {
                _WaveTimeCurrent = _WaveTimeTotal * (DataManager._AddedTime?_BonusTimeAd:1);
            }
        } else if (_WaveTimeCurrent < _WaveTimeTotal) {
            _WaveTimeCurrent += Time.deltaTime;
        }
        else {
            _WaveTimeCurrent = _WaveTimeTotal;
        }
    }

    /// <summary>
    /// The tap that left WAVE_START is only seen on the frame it began, and that frame runs the
    /// empty EnterMovePaddle, so a second tap is needed to launch.
    /// </summary>
    void UpdateMovePaddle() {
        if (_WaveStartCounter < 0f) {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0)) {
                GoToNextState();
            }
        }
    }

    void UpdateInWave() {

        // Triggers the pause button's OnClick handler, as a tap on it would, and skips the rest of
        // the frame.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            _PauseButton.SendMessage("OnClick");
            return;
        }

        //Check if there is no ball left or the time is zero
        //---------------------------
        if (WaveManager._Reference._Ended) {
            // The end flag is read before the timer drops, so a wave finished on the frame the
            // clock would run out counts as cleared.
            GoToNextState();
            return;
        }
        //---------------------------

        //If we are in the timed mode, we update the timer
        //---------------------------
        if (_Timed) {
            _WaveTimeCurrent -= Time.deltaTime;
            if (_WaveTimeCurrent < 0) {
                // GoToNextState sees the negative time and picks GAME_OVER.
                GoToNextState();
            }
        }
        //---------------------------
    }

    /// <summary>
    /// Works in three phases. It counts down the slow-motion delay, then on the first frame below
    /// zero shows the results panel, resets its counters and parks the counter at zero with the GUI
    /// in TRANSITION. Once a callback has left TRANSITION, it restores normal time and moves to
    /// SHOW_RESULTS.
    /// </summary>
    void UpdateWaveEnd() {
        //If the time refered to the end is over, we go to the next state
        //---------------------------
        if (_WaveEndCounter < 0f) {
            ResetWaveEndScreen();
            _EndWavePanel.gameObject.SetActive(true);
            var _TweenAlpha = _EndWavePanel.GetComponent<TweenAlpha>();
            _TweenAlpha.from = 0;
            _TweenAlpha.to = 1;
            _TweenAlpha.PlayForward();
            // Waves are indexed from zero but shown from one, so index 0 reads LEVEL 1 COMPLETED!.
            _WaveBeatenLabel.GetComponent<UILabel>().text = "LEVEL " + (_CurrentWave + 1).ToString() + " COMPLETED!";
            _GUIState = GUIState.TRANSITION;
            _Continue = false;
            _WaveScoreCounter = 0;
            _ScoreFillSlider.value = 0;
            // Arms the meter fill for UpdateShowResults; _TotalSecondsLeft is copied again when
            // the fill finishes.
            _FillScoreMeterCounter = _FillScoreMeterTime;
            _TotalSecondsLeft = _WaveTimeCurrent;
            // Parking the counter at exactly zero sends later frames to the last branch.
            _WaveEndCounter = 0;
        } else if (_WaveEndCounter > 0f) {
            _WaveEndCounter -= Time.deltaTime;
        } else if (_GUIState != GUIState.TRANSITION) {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            GoToNextState();
        }
        //---------------------------
    }

    /// <summary>
    /// Mirrors UpdateWaveEnd for a loss: after the slow-motion delay it shows the game over panel,
    /// then restores normal time and moves to GAME_OVER_RESULTS once the GUI leaves TRANSITION.
    /// </summary>
    void UpdateGameOver() {
        //If the time refered to the end is over, we go to the next state
        //---------------------------
        if (_WaveEndCounter < 0f) {

            //We check if there is an ad to play
            //---------------------------
            if (!WaveManager._Reference._Endless && AdManager._Reference != null && AdManager._Reference.IsVideoReady()) {
                // With the ad button shown, menu and retry move to 135 and -135 on x on either
                // side of it; otherwise they keep their layout.
                _MenuButton.transform.localPosition = new Vector3(135f, _MenuButton.transform.localPosition.y, _MenuButton.transform.localPosition.z);
                _RetryButton.transform.localPosition = new Vector3(-135f, _RetryButton.transform.localPosition.y, _RetryButton.transform.localPosition.z);
                _WatchAdButton.SetActive(true);
            }
            //---------------------------
            
            _GameOverPanel.gameObject.SetActive(true);
            var _TweenAlpha = _GameOverPanel.GetComponent<TweenAlpha>();
            _TweenAlpha.from = 0;
            _TweenAlpha.to = 1;
            _TweenAlpha.PlayForward();
            _GUIState = GUIState.TRANSITION;
            _Continue = false;
            _WaveEndCounter = 0;
        }
        else if (_WaveEndCounter > 0f) {
            _WaveEndCounter -= Time.deltaTime;
        }
        else if (_GUIState != GUIState.TRANSITION) {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            GoToNextState();
        }
        //---------------------------
    }

    /// <summary>
    /// Runs the results as a sequence of steps, one per SHOW period: fill the star meter with the
    /// wave score, show the time label, drain the remaining seconds into bonus score and save, show
    /// each pending unlock, then wait for a tap to act on _NextAction. _FillScoreMeterCounter,
    /// _TotalSecondsLeft and the pending achievement list decide which step runs, and a tap stored
    /// in _Continue skips the current animation to its end.
    /// </summary>
    void UpdateShowResults() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape chooses the menu action; it only advances if the GUI is not in a transition.
            GoToMenuResults();
        }

        if (_GUIState == GUIState.SHOW) {

            //We first show the filling of the stars
            //---------------------------
            if (_FillScoreMeterCounter > 0) {
                if (!_Continue) {
                    // With the default 2 seconds, a counter of 1.5 gives a ratio of 0.25, so a
                    // 4000 point wave shows 1000 on that frame.
                    float _Ratio = (_FillScoreMeterTime - _FillScoreMeterCounter) / _FillScoreMeterTime;
                    // The meter's full mark is the three-star threshold, so the slider reaches 1
                    // at exactly the score needed for three stars.
                    float _Max = (1 + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore;
                    _WaveScoreCounter = ScoreManager._Reference._CurrentWaveScore * _Ratio;
                    _ScoreFillSlider.value = _WaveScoreCounter / _Max;
                    if (!SoundManager._Reference.IsPlaying(Sound.Toc)) {
                        SoundManager._Reference.Play(Sound.Toc);
                    }
                    _FillScoreMeterCounter -= Time.deltaTime;
                }
                else {
                    float _Max = (1 + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore;
                    _WaveScoreCounter = ScoreManager._Reference._CurrentWaveScore;
                    _ScoreFillSlider.value = _WaveScoreCounter / _Max;
                    // -1 sends the next SHOW frame to the time-label step, skipping the rest of
                    // the fill.
                    _FillScoreMeterCounter = -1;
                    _Continue = false;
                }
            }
            else if (_FillScoreMeterCounter < 0) {
                _TimeToScoreLabel.gameObject.SetActive(true);
                _TimeToScoreLabel.PlayForward();
                _TotalSecondsLeft = _WaveTimeCurrent;
                _FillScoreMeterCounter = 0;
                SoundManager._Reference.Stop(Sound.Toc);
                // Blocks the next step until SHOW is set again by a callback.
                _GUIState = GUIState.TRANSITION;
            }
            //---------------------------

            //We second compute the points of for the time left
            //---------------------------
            else if (_TotalSecondsLeft > 0){
                if (!_Continue) {
                    // Drains five seconds of clock per real second without going below zero, so
                    // the equality test further down can succeed; 4 seconds left drains in 0.8
                    // seconds.
                    float _Substracion = Mathf.Clamp(Time.deltaTime * 5, 0, _TotalSecondsLeft);
                    float _Max = (1 + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore;
                    _TotalSecondsLeft -= _Substracion;
                    // Each drained second is worth _ScorePerTime times 2.5, or times 1 in the
                    // puzzle world.
                    _WaveScoreCounter += _Substracion * ScoreManager._ScorePerTime * (DataManager._StartingWorld == LevelReader._PuzzleWorldIndex?1f:2.5f);
                    _ScoreFillSlider.value = _WaveScoreCounter / _Max;
                    if (!SoundManager._Reference.IsPlaying(Sound.Toc)) {
                        SoundManager._Reference.Play(Sound.Toc);
                    }
                }
                else {
                    float _Max = (1 + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore;
                    _WaveScoreCounter += _TotalSecondsLeft * ScoreManager._ScorePerTime * (DataManager._StartingWorld == LevelReader._PuzzleWorldIndex?1f:2.5f);
                    _ScoreFillSlider.value = _WaveScoreCounter / _Max;
                    _TotalSecondsLeft = 0;
                    _Continue = false;
                }
               
               


                if (_TotalSecondsLeft == 0) {
                    // The displayed total, time bonus included, becomes the wave score before it
                    // is saved.
                    ScoreManager._Reference._CurrentWaveScore = _WaveScoreCounter;
                    SoundManager._Reference.Stop(Sound.Toc);
                    SaveWaveResult();

                    //Achievements
                    if (_WaveScoreCounter > 50000) {
                        DataManager.NotifyAchievement(achievementType.ScoreOver50000InAWave, 1);
                    }
                    //---------------------------

                    //Check if there is some unnotified things
                    DataManager.FillUnnotifiedAchievements();
                    if (DataManager.UnnotifiedAchivements.Count > 0) {
                       
                        // With unlocks waiting, the score tweens swap out and the GUI sits in
                        // TRANSITION before the first unlock is shown; with none, the player's tap
                        // is awaited directly.
                        _TimeToScoreLabel.PlayReverse();
                        _WaveBeatenLabel.PlayReverse();
                        _ScoreFillSlider.GetComponent<TweenAlpha>().PlayReverse();
                        _ScoreLabel.PlayForward();
                        _CongratulateLabel.PlayForward();
                        _StarsSprites.PlayForward();
                        _GUIState = GUIState.TRANSITION;
                    }
                    else {
                        _GUIState = GUIState.WAIT;
                    }
                }
            }
            //---------------------------
            else if (DataManager.UnnotifiedAchivements.Count > 0) {
                // The list is read from its end, so unlocks show in reverse order of being added,
                // and the WAIT step removes that same last entry.
                achievementType _LastAchievement = DataManager.UnnotifiedAchivements[DataManager.UnnotifiedAchivements.Count - 1];
                _UnlockableDisplay.gameObject.SetActive(true);
                _UnlockableDisplay.GetComponent<TweenAlpha>().PlayReverse();
                _UnlockableDescriptionDisplay.text = DataManager.achievements[(int)_LastAchievement].description;
                _UnlockableNameDisplay.text = DataManager.achievements[(int)_LastAchievement].name;
                _UnlockableSpriteDisplay.sprite2D = DataManager.achievements[(int)_LastAchievement].sprite;
                // Enum values after ScoreOver50000InAWave are titled as achievements, the rest as
                // power-up unlocks.
                if ((int)_LastAchievement > (int)achievementType.ScoreOver50000InAWave) {
                    _UnlockableTitle.text = "ACHIEVEMENT UNLOCK!";
                }
                else {
                    _UnlockableTitle.text = "NEW POWER UP UNLOCK!";
                }
                if (!SoundManager._Reference._Audios[(int)Sound.AchievementShow].isPlaying) {
                    SoundManager._Reference.Play(Sound.AchievementShow);
                }
                _GUIState = GUIState.WAIT;
                _Continue = false;
            }
            else if (_Continue) {
                _GUIState = GUIState.WAIT;
                _Continue = false;
            }
        }
        else if (_GUIState == GUIState.WAIT) {
            //We check first if there is a unnotified achievement
            //---------------------------
            if (DataManager.UnnotifiedAchivements.Count > 0) {
                // A tap removes the shown unlock and fades its display. The tap is consumed only
                // if more remain, so after the last one the still-set _Continue makes the next
                // WAIT frame advance.
                if (_Continue) {
                    DataManager.UnnotifiedAchivements.RemoveAt(DataManager.UnnotifiedAchivements.Count - 1);
                    _UnlockableDisplay.GetComponent<TweenAlpha>().PlayForward();
                    if (DataManager.UnnotifiedAchivements.Count > 0) {
                        _Continue = false;
                    }
                }
            }
            //---------------------------

            else if (_Continue) {
                GoToNextState();
            }
        }
        
    }

    /// <summary>
    /// Only Escape is handled here, leaving for level select, or for the main screen in endless
    /// mode.
    /// </summary>
    void UpdateGameOverResults() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (!WaveManager._Reference._Endless) {
                DataManager._Reference._NextScreen = nextScreen.LevelSelect;
            }
            else {
                DataManager._Reference._NextScreen = nextScreen.MainScreen;
            }
            SceneLoader._Reference.GoToMenu();
            return;
        }

    }

    void UpdatePause() {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            _PauseExitButton.gameObject.SendMessage("OnClick");
            return;
        }

    }

    /// <summary>
    /// Maps the current state to its successor. From SHOW_RESULTS it acts on _NextAction by
    /// reloading or leaving for a menu instead of picking another state here.
    /// </summary>
    void GoToNextState() {
        switch (_GameState) {
            case GameState.WAVE_START:
                _GameState = GameState.MOVE_PADDLE;
                break;
            case GameState.MOVE_PADDLE:
                _GameState = GameState.IN_WAVE;
                break;
            case GameState.IN_WAVE:
                // Running out of time takes priority over the end flag, and when neither holds the
                // call came from Pause.
                if (_Timed && _WaveTimeCurrent < 0) {
                    _GameState = GameState.GAME_OVER;
                }
                else if (WaveManager._Reference._Ended) {
                    _GameState = GameState.WAVE_END;
                }
                else {
                    _GameState = GameState.PAUSE;
                }
                break;
            case GameState.WAVE_END:
                _GameState = GameState.SHOW_RESULTS;
                break;
            case GameState.SHOW_RESULTS:
                if (_NextAction == NextActionType.NEXT_WAVE) {
                    if (LevelReader._Reference._Worlds[DataManager._StartingWorld].waves.Count > _CurrentWave + 1) {
                        // The loader's flag keeps repeated calls during a reload from advancing
                        // the wave more than once.
                        if (!SceneLoader._Reference._Loading) {
                            _CurrentWave++;
                            print("RELOADING ------------------------------- " + _CurrentWave);
                            Restart();
                            // END stops the results step from running again before the reload
                            // replaces the scene.
                            _GameState = GameState.END;
                        }
                    }
                    else {
                        if (!WaveManager._Reference._Endless) {
                            DataManager._Reference._NextScreen = nextScreen.PackSelect;
                        }
                        else {
                            DataManager._Reference._NextScreen = nextScreen.MainScreen;
                        }
                        // After the last wave of a world, the next-wave choice goes back to pack
                        // selection.
                        SceneLoader._Reference.GoToMenu();
                    }
                }
                else if (_NextAction == NextActionType.RESTART) {
                    // Restart leaves the state at SHOW_RESULTS while the scene reloads.
                    Restart();
                }
                else {
                    if (!WaveManager._Reference._Endless) {
                        DataManager._Reference._NextScreen = nextScreen.LevelSelect;
                    }
                    else {
                        DataManager._Reference._NextScreen = nextScreen.MainScreen;
                    }
                    SceneLoader._Reference.GoToMenu();
                }
                break;
            case GameState.GAME_OVER:
                _GameState = GameState.GAME_OVER_RESULTS;
                break;
            case GameState.PAUSE:
                _GameState = GameState.IN_WAVE;
                Time.timeScale = 1;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Needs at least two entries in _Paddles. The ball is parked on the second paddle at a local
    /// offset of -0.3 on y with no velocity, so it follows that paddle until launched.
    /// </summary>
    void RespawnBall() {
        BallMovement.mainBall.gameObject.SetActive(true);
        BallMovement.mainBall.SendMessage("ResetPowerUp");
        BallMovement.mainBall.transform.parent = _Paddles[1].transform;
        BallMovement.mainBall.transform.localPosition = new Vector2(0, -0.3f);
        BallMovement.mainBall.rigidbody2D.velocity = Vector2.zero;
        


    }

    void LaunchBall(Vector2 direction) {
        // Unparenting first lets the ball move in world space rather than with the paddle.
        BallMovement.mainBall.transform.parent = null;
        BallMovement.mainBall.Launch(direction);
    }

    void RespawnPaddles() {
        foreach (PaddleMovement _Paddle in _Paddles) {
            _Paddle.gameObject.SetActive(true);
            _Paddle.Reposition(0.3f);
        }
    }

    /// <summary>
    /// Destroy only takes effect after the current update loop, so iterating the children while
    /// destroying them works, and they remain present for the rest of this frame.
    /// </summary>
    void ClearStage() {
        if (WaveManager._Reference.transform.childCount > 0) {
            foreach (Transform _Child in WaveManager._Reference.transform) {
                Destroy(_Child.gameObject);
            }
        }
    }

    /// <summary>
    /// Rewinds every results tween to its start, so the panel animates afresh on each win.
    /// </summary>
    void ResetWaveEndScreen() {
        _ScoreLabel.ResetToBeginning();
        _WaveBeatenLabel.ResetToBeginning();
        _WaveBeatenLabel.PlayForward();
        _CongratulateLabel.ResetToBeginning();
        _StarsSprites.ResetToBeginning();
        _ScoreFillSlider.GetComponent<TweenAlpha>().ResetToBeginning();
        _ScoreFillSlider.GetComponent<TweenAlpha>().PlayForward();
        _TimeToScoreLabel.PlayForward();
        _TimeToScoreLabel.ResetToBeginning();
        _TimeToScoreLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the wave score into stars and merges it with the stored record. It then opens the next
    /// level or world, counts stars for the puzzle world, checks whether the cow world opens, and
    /// saves.
    /// </summary>
    void SaveWaveResult() {
        int _World = DataManager._StartingWorld;
        int _Wave = _CurrentWave;
        LevelInfo _WaveInfo = new LevelInfo();
        // Thresholds are one plus a tier, times the basic wave score, and must be exceeded: with a
        // basic score of 1000 and a tier of 0.5, a score of 1500 is not enough and 1501 is.
        if (_WaveScoreCounter > (1 + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore) {
            _WaveInfo.state = levelState.ThreeStars;
        } else if (_WaveScoreCounter > ((1 + ScoreManager._Tier2) * ScoreManager._Reference._BasicWaveScore)) {
            _WaveInfo.state = levelState.TwoStars;
        } else if (_WaveScoreCounter > ((1 + ScoreManager._Tier1) * ScoreManager._Reference._BasicWaveScore)) {
            _WaveInfo.state = levelState.OneStar;
        } else {
            _WaveInfo.state = levelState.Unblocked;
        }
        _WaveInfo.score = _WaveScoreCounter;

        // Best score and best state are kept separately, which relies on levelState values growing
        // with progress.
        if (_WaveInfo.score < DataManager._Reference.levelsInfo[_World][_Wave].score) {
            _WaveInfo.score = DataManager._Reference.levelsInfo[_World][_Wave].score;
        }
        if (_WaveInfo.state < DataManager._Reference.levelsInfo[_World][_Wave].state) {
            _WaveInfo.state = DataManager._Reference.levelsInfo[_World][_Wave].state;
        }
        DataManager._Reference.levelsInfo[_World][_Wave] = _WaveInfo;

        // The next wave in this world opens if locked. After a world's last wave, the first wave
        // of the next world opens instead, but this path never opens the cow or puzzle world.
        if (DataManager._Reference.levelsInfo[_World].Count > _Wave+1) {
            if (DataManager._Reference.levelsInfo[_World][_Wave+1].state == levelState.Locked) {
                _WaveInfo.state = levelState.Unblocked;
                _WaveInfo.score = 0;
                DataManager._Reference.levelsInfo[_World][_Wave + 1] = _WaveInfo;
            }
        }
        else if (DataManager._Reference.levelsInfo.Count > _World + 1) {
            if (DataManager._Reference.levelsInfo[_World + 1][0].state == levelState.Locked && _World + 1 != LevelReader._CowWorldIndex && _World + 1 != LevelReader._PuzzleWorldIndex) {
                _WaveInfo.state = levelState.Unblocked;
                _WaveInfo.score = 0;
                DataManager._Reference.levelsInfo[_World + 1][0] = _WaveInfo;
            }
        }

        //We count the total score
        //---------------------------
        float _TotalAmountOfScore = 0;
        // Stars are counted only in worlds before the puzzle index, one to three per level; locked
        // and unblocked levels add nothing.
        for (int i = 0; i < LevelReader._PuzzleWorldIndex; ++i) {
            for (int j = 0; j < DataManager._Reference.levelsInfo[i].Count; ++j) {
                switch (DataManager._Reference.levelsInfo[i][j].state) {
                    case levelState.OneStar:
                        _TotalAmountOfScore += 1;
                        break;
                    case levelState.TwoStars:
                        _TotalAmountOfScore += 2;
                        break;
                    case levelState.ThreeStars:
                        _TotalAmountOfScore += 3;
                        break;
                }
            }
        }
        //---------------------------

        //We if the puzzle world should be unlocked
        //---------------------------
        if (_TotalAmountOfScore >= DataManager._StarsToUnlockPuzzle) {
            if (DataManager._Reference.levelsInfo[LevelReader._PuzzleWorldIndex][0].state == levelState.Locked) {
                _WaveInfo.state = levelState.Unblocked;
                _WaveInfo.score = 0;
                DataManager._Reference.levelsInfo[LevelReader._PuzzleWorldIndex][0] = _WaveInfo;
            }
        }
        //---------------------------

        //Check for achivements
        //---------------------------
        bool _AllLevelsUnblocked = true;
        // Stops at the first locked level found in any world before the cow world.
        for (int i = 0; i < LevelReader._CowWorldIndex; ++i) {
            for (int j = 0; j < DataManager._Reference.levelsInfo[i].Count; ++j) {
                if (DataManager._Reference.levelsInfo[i][j].state == levelState.Locked) {
                    _AllLevelsUnblocked = false;
                    break;
                }
            }
            if (!_AllLevelsUnblocked) {
                break;
            }
        }

        if (_AllLevelsUnblocked) {
            // The cow world, the last one, opens only when no level of the worlds before it is locked.
            if (DataManager._Reference.levelsInfo[LevelReader._CowWorldIndex][0].state == levelState.Locked) {
                DataManager.NotifyAchievement(achievementType.AllStarsAcquired, 1);
                _WaveInfo.state = levelState.Unblocked;
                _WaveInfo.score = 0;
                DataManager._Reference.levelsInfo[LevelReader._CowWorldIndex][0] = _WaveInfo;
            }
        }
        //---------------------------

        DataManager._Reference.SaveData();
    }

    /// <summary>
    /// Example: world 1, wave 4 gives Level_1_4. The puzzle and cow names win over Endless, which
    /// is used only when the world is neither.
    /// </summary>
    string GetLevelName() {
        string _StringValue = "Level_" + DataManager._StartingWorld + "_" + _CurrentWave;
        if (DataManager._StartingWorld == LevelReader._PuzzleWorldIndex) {
            _StringValue = "Level_puzzle_" + _CurrentWave;
        }else if (DataManager._StartingWorld == LevelReader._CowWorldIndex) {
            _StringValue = "Level_cow_" + _CurrentWave;
        }
        else if (WaveManager._Reference._Endless){
            _StringValue = "Endless";
        }
        return _StringValue;
    }

    #region Functions

    /// <summary>
    /// Acts only while paused, so a stray call in another state cannot trigger a transition.
    /// </summary>
    public void ContinueFromPause() {
        if (_GameState == GameState.PAUSE) {
            GoToNextState();
        }
    }

    public void Pause() {
        if (_GameState == GameState.IN_WAVE) {
            GoToNextState();
        }
    }

    /// <summary>
    /// Advances whatever state is current, without a guard.
    /// </summary>
    public void Continue(){
        GoToNextState();
    }

    public void ContinueResults(){
        // A tap during a transition still records the choice but does not arm _Continue, so it
        // takes effect only on a later tap.
        if (_GUIState != GUIState.TRANSITION) {
            _Continue = true;
        }
        _NextAction = NextActionType.NEXT_WAVE;
    }

    public void GoToMenuResults(){
        if (_GUIState != GUIState.TRANSITION) {
            _Continue = true;
        }
        _NextAction = NextActionType.MENU;
    }

    public void RestartFromResults(){
        if (_GUIState != GUIState.TRANSITION) {
            _Continue = true;
        }
        _NextAction = NextActionType.RESTART;
    }

    /// <summary>
    /// Restores normal time, since slow motion or pause may be active, and stores the wave so the
    /// reloaded scene's Start resumes it.
    /// </summary>
    public void Restart(){
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        DataManager._StartingWave = _CurrentWave;
        SceneLoader._Reference.Reload();
    }

    public void GoToMenu() {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        DataManager._StartingWave = _CurrentWave;
        if (!WaveManager._Reference._Endless) {
            DataManager._Reference._NextScreen = nextScreen.LevelSelect;
        }
        else {
            DataManager._Reference._NextScreen = nextScreen.MainScreen;
        }
        SceneLoader._Reference.GoToMenu();
    }

    public void ShowVideoAd() {
        if (AdManager._Reference != null && AdManager._Reference.IsVideoReady()) {
            AdManager._Reference.PlayVideoAd();
        }
    }

    /// <summary>
    /// The flag survives the reload and is consumed in EnterInWave, giving the retried wave 1.3
    /// times its time by default.
    /// </summary>
    public void ContinueFromAds() {
        DataManager._AddedTime = true;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        SceneLoader._Reference.Reload();
        if (GoogleAnalyticsV3.getInstance() != null) {
            GoogleAnalyticsV3.getInstance().LogEvent("Ads", GetLevelName(), GetLevelName(), (long)_WaveTimeCurrent);
        }
    }

    /// <summary>
    /// Both callbacks end a TRANSITION or WAIT and let UpdateShowResults, UpdateWaveEnd or
    /// UpdateGameOver move on.
    /// </summary>
    public void FinishDisplaying(){
        _GUIState = GUIState.SHOW;
    }

    public void TransitionEnd(){
        _GUIState = GUIState.SHOW;
    }

    #endregion

    #region Native
    //This function is to update when the user press the maincontrol button
    //This also pause the game
    void OnApplicationFocus(bool hasFocus) {
        // Losing focus during play pauses through the pause button; in any other state nothing
        // happens.
        if (!hasFocus && _GameState == GameState.IN_WAVE) {
            _PauseButton.SendMessage("OnClick");
 
        }
    }
    #endregion

}
