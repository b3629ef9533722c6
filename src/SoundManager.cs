/*
 * Plays music and sound effects from AudioSource arrays indexed by the Sound and Music enum
 * values, so each array's order must match its enum. The first instance persists across scenes. On
 * each scene load music stops, and in scene 0 the menu track starts. Playback respects the stored
 * music and sfx flags.
 */
using UnityEngine;

public enum Sound { ObstacleDamaged, ObstacleDeath, Cow, GameOver, Toc, AchievementShow, BallPowerLoss, UnbreakableObjectHit,
	PowerUp, Explosion, BuzzSaw, Zap, Load_Trap, Launch }

public enum Music { MenuMusic, GameMusic, GameMusicAlt }

public class SoundManager : MonoBehaviour 
{
	public static SoundManager _Reference;
	public static bool _AlternativeMusic;
	
	public AudioSource[] _Audios;
	public AudioSource[] _Music;
	
	// Use this for initialization
	void Start () 
	{
		if(_Reference == null)
		{
			_Reference = this;
			// Later copies destroy their whole object so only the first survives scene changes.
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
		
		OnLevelWasLoaded(Application.loadedLevel);
	}
	
	void OnLevelWasLoaded (int level)
	{
		StopMusic();
		if(level == 0)
			StartMusic();
	}
	
	public void StopMusic ()
	{
		for(int i = 0; i < 3; i++)
		{
			_Music[i].Stop();
		}
	}
		
	public void StartMusic ()
	{
		if(DataManager._Reference.music)
		{
			int musicSource = (int)GetMusicForLevel();
			if(musicSource < _Music.Length && _Music[musicSource] != null && !_Music[musicSource].isPlaying)
				_Music[musicSource].Play();
		}
	}
	
	public void SetMusic (bool on)
	{
		// Changes volume rather than stopping, so the track keeps its playback position.
		_Music[(int)GetMusicForLevel()].volume = on ? 0.9f : 0f;
	}
	
	public void SetSFXOff ()
	{
		for(int i = 0; i < 18; i++)
		{
			_Audios[i].Stop();
		}
	}
	
	public void Play (Sound sound)
	{
		if(DataManager._Reference.sfx)
		{
			int soundAudioSource = (int)sound;
			// Indexes beyond the array and empty slots are skipped without playing.
			if(soundAudioSource < _Audios.Length && _Audios[soundAudioSource] != null)
			{
				_Audios[soundAudioSource].pitch = GetPitchLevel(sound);
				_Audios[soundAudioSource].Play();
			}
		}
	}
	
	public void Stop (Sound sound)
	{
		if(DataManager._Reference.sfx)
		{
			int soundAudioSource = (int)sound;
			if(soundAudioSource < _Audios.Length && _Audios[soundAudioSource] != null)
			{
				_Audios[soundAudioSource].Stop();
			}
		}
	}
	
	public bool IsPlaying (Sound sound)
	{
		return _Audios[(int)sound].isPlaying;
	}
	
	float GetPitchLevel (Sound sound)
	{
		switch (sound)
		{
		case Sound.ObstacleDamaged:
			if(ScoreManager._Reference != null)
				return 1f + 0.2f * ScoreManager._Reference._NoPaddleMultiplierQuantity;
			break;
		case Sound.ObstacleDeath:
			if(ScoreManager._Reference != null)
				return 1f + 0.2f * ScoreManager._Reference._NoPaddleMultiplierQuantity;
			break;
		}
		
		return 1;
	}
	
	Music GetMusicForLevel ()
	{
		// Scene 0 gets menu music; other scenes pick the game track or its alternate.
		if(Application.loadedLevel == 0) return Music.MenuMusic;
		if(_AlternativeMusic) return Music.GameMusicAlt;
		return Music.GameMusic;
	}
}
