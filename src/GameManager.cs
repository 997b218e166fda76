/*
 * A scene-persistent singleton that owns the audio mixer and loads saved settings into the shared
 * GameParameters asset. The first instance survives scene loads and copies volumes, scores, flags
 * and achievements in from GameSettings; later copies destroy themselves. Volume properties map to
 * exposed mixer parameters, SuspendGame mutes and freezes time, IsUnderWater switches between two
 * snapshots, and SavePrefs writes everything back.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour {

	public static GameManager Instance;
	public GameParameters gameParams;
	public AchivmentsDatabase achivmentDatabaze;
	public AudioMixer mixer;
	public AudioMixerSnapshot defaultSnepshut;
	public AudioMixerSnapshot underwaterSnepshut;
	AudioMixerSnapshot[] snepshuts;
	float drowningTime;
	float[] weits = new float[2];

	private void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
			SetupInitialParams ();
		} else {
			Destroy (gameObject);
		}
	}


	public void IsUnderWater (bool value)
	{
		// The array is built on first call, and weits is indexed the same way: 0 default, 1
		// underwater.
		if (snepshuts == null) {
			snepshuts = new AudioMixerSnapshot[2];
			snepshuts [0] = defaultSnepshut;
			snepshuts [1] = underwaterSnepshut;
		}
		if (value) {
			weits [0] = 0f;
			weits [1] = 1f;
			// Transition time is 0 in both branches, so the switch is instant.
			drowningTime = 0f;
		} else {
			weits [0] = 1;
			weits [1] = 0;
			drowningTime = 0f;
		}

		mixer.TransitionToSnapshots (snepshuts, weits, drowningTime);
	}

	public void SuspendGame (bool value)
	{
		if (value) {
			// -80 dB is the mixer's floor, so this mutes the systemVolume group; resuming sets
			// timeScale to 1.5, not 1, so play runs faster than real time.
			SystemVolume = -80;
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1.5f;
			SystemVolume = 0;
		}
	}


	private void SetupInitialParams ()
	{
		SFXVolume = GameSettings.SFXVolume;
		MusicVolume = GameSettings.MusicVolume;
		// The game always starts paused on menu 0 with a zero score, whatever was saved.
		gameParams.isPaused = true;
		gameParams.currentMenuIndex = 0;		
		gameParams.currentScore = 0f;
		gameParams.bestScore = GameSettings.bestScore;
		gameParams.numberOfStars = GameSettings.numberOfStars;
		gameParams.noAds = GameSettings.noAds;
		gameParams.allCharacters = GameSettings.allCharacters;
		gameParams.isRated = GameSettings.isRated;
		gameParams.isLiked = GameSettings.isLiked;

		achivmentDatabaze.SyncFromSettings ();
	}

	public void setReviwe (bool value)
	{
		gameParams.reviwe = value;
	}


	public void SavePrefs ()
	{
		// Reads the live mixer values, so volume changes made directly on the mixer are saved as
		// well.
		GameSettings.SFXVolume = SFXVolume;
		GameSettings.MusicVolume = MusicVolume;
		achivmentDatabaze.SyncToSettings ();
		gameParams.Save ();
	}

	public float SFXVolume {
		get {
			// With no mixer assigned the getters return 0 and the setters do nothing.
			float re = 0f;
			if (mixer != null) {
				mixer.GetFloat ("sfxVolume", out re);
			} else {
				re = 0f;
			}
			return re;
		}
		set {
			if (mixer != null) {			
				mixer.SetFloat ("sfxVolume", value);
			}
		}
	}

	public float MusicVolume {
		get {
			float re;
			if (mixer != null) {
				mixer.GetFloat ("musicVolume", out re);
			} else {
				re = 0f;
			}
			return re;
		}
		set {
			if (mixer != null) {
				mixer.SetFloat ("musicVolume", value);
			}
		}
	}

	public float SystemVolume {
		get {
			float re = 0f;
			if (mixer != null) {
				mixer.GetFloat ("systemVolume", out re);
			} else {
				re = 0f;
			}
			return re;
		}
		set {
			if (mixer != null) {		
				mixer.SetFloat ("systemVolume", value);
			}
		}
	}
}
