using UnityEngine;
using System;

// Sound effects of an object, played through its AudioSource. Clips come from Resources "Sounds/" + file.
public class SFXEventBehaviour : MonoBehaviour
{
	public enum Events
	{
		OnStart,
		OnEnable,
		OnDisable,
		OnClick,
		ManualEvent,
	}

	// Overlap: the sound plays over those still playing; Single: it stops the one playing first
	public enum Style
	{
		Overlap,
		Single,
	}

	[Serializable]
	public class SoundList
	{
		public enum SoundFiles
		{
			ButtonClick_01,
			Common_Click,
			sfx_axe,
			sfx_bonus_2,
			sfx_eraser,
			sfx_gould_lift,
			sfx_press_button,
			sfx_rapier,
			sfx_red_pencil,
			sfx_shovel,
			sfx_sword,
			sfx_tape,
			sfx_type,
		}

		public SoundFiles[] files = new SoundFiles[0];
		public float volume = 1f;
	}

	private AudioSource source;

	public void Init(SoundList[] lists)
	{
		source = GetComponent(typeof(AudioSource)) as AudioSource;
		if (source == null) source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		source.playOnAwake = false;
	}

	// one of the files of the lists, picked at random
	public void PlaySound(SoundList[] lists, Style style)
	{
		if (lists == null || lists.Length == 0) return;
		SoundList list = lists[UnityEngine.Random.Range(0, lists.Length)];
		if (list == null || list.files.Length == 0) return;
		PlaySound(list, list.files[UnityEngine.Random.Range(0, list.files.Length)], style);
	}

	public void PlaySound(SoundList list, SoundList.SoundFiles file, Style style)
	{
		if (source == null) Init(null);
		AudioClip clip = SFXPlayer.LoadClip("Sounds/" + file);
		float volume = list.volume * PlayerPrefsExt.GetFloat("Application.prefs.soundVolume", 1f);
		if (style == Style.Single)
		{
			source.Stop();
			source.clip = clip;
			source.volume = volume;
			source.loop = false;
			source.Play();
		}
		else
		{
			source.PlayOneShot(clip, volume);
		}
	}
}
