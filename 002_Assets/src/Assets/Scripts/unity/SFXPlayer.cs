using UnityEngine;

// The music: one AudioSource, volume from prefs Application.prefs.musicVolume.
// PlayMusic remembers the music it interrupts, PlayLast plays that again (after the pause music; with none
// interrupted it only stops the pause music).
// A scene's SFXPlayer plays the clip of its AudioSource (the scene's music) when the scene starts.
public class SFXPlayer : MonoBehaviour
{
	/// <summary>
	/// The scene's own SFXPlayer wins over the kept one: Awake points _instance at it. When its
	/// scene is unloaded, Unity's == null reports the destroyed object as null, and the getter
	/// falls back to kept.
	/// </summary>
	private static SFXPlayer _instance;
	// the one kept across scenes, playing while no scene has its own
	private static SFXPlayer kept;

	// music played while the game is paused
	public AudioClip onPause;

	private AudioSource source;
	private AudioClip last;

	public static SFXPlayer instance
	{
		get
		{
			// The kept player is created only once, and only when no SFXPlayer exists at all. It
			// is marked DontDestroyOnLoad, so later scenes reuse it.
			if (_instance == null && kept == null)
			{
				GameObject go = new GameObject("SFXPlayer");
				DontDestroyOnLoad(go);
				kept = go.AddComponent(typeof(SFXPlayer)) as SFXPlayer;
			}
			if (_instance == null) _instance = kept;
			return _instance;
		}
	}

	public void Awake()
	{
		_instance = this;
		source = GetComponent(typeof(AudioSource)) as AudioSource;
		if (source == null) source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		// The scene's clip goes through PlayMusic so the clip it interrupts is remembered and the
		// prefs volume applies. playOnAwake is then cleared.
		if (source.playOnAwake && source.clip != null) PlayMusic(source.clip, source.loop);
		source.playOnAwake = false;
		if (onPause == null) onPause = LoadClip("Sounds/Music/Pause");
	}

	// a clip from Resources; missing art is a blank clip named after the path
	public static AudioClip LoadClip(string path)
	{
		AudioClip clip = Resources.Load(path) as AudioClip;
		if (clip == null)
		{
			clip = new AudioClip();
			clip.name = path;
		}
		return clip;
	}

	public static void PlayMusic(AudioClip clip, bool loop)
	{
		AudioSource source = instance.source;
		// Only a clip that is playing and differs from the new one is remembered. Replaying the
		// same clip keeps the earlier remembered one.
		if (source.isPlaying && source.clip != clip) instance.last = source.clip;
		source.clip = clip;
		source.loop = loop;
		source.volume = PlayerPrefsExt.GetFloat("Application.prefs.musicVolume", 0.5f);
		source.Play();
	}

	public static void PlayLast()
	{
		if (instance.last == null)
		{
			// Nothing was interrupted: only the pause music is stopped, and any other music keeps
			// playing.
			if (instance.source.clip == instance.onPause) StopMusic();
			return;
		}
		AudioClip clip = instance.last;
		PlayMusic(clip, true);
		// This must come after PlayMusic. PlayMusic has just remembered the pause music it
		// interrupted, and that must not be played back by a later PlayLast.
		instance.last = null;
	}

	public static void StopMusic()
	{
		instance.source.Stop();
	}
}
