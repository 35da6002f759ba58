// Interface parts and sound of the scenes, as Unity's scene files would hold them: the loader's tip
// label bound to prefs "TipText", each scene's music (an SFXPlayer with its AudioSource's clip) and, in a level,
// SFXMain, which lets SFXEvent sounds play when objects are enabled or disabled.
using UnityEngine;
using static SceneBuild;

public static class InterfaceScenes
{
	// the loader's tip: Loader publishes a tip into prefs "TipText" and raises OnSetKey
	public static void LoaderTip(GameObject loader)
	{
		GameObject tip = Label(Child(loader, "TipPanel"), "Tip").gameObject;
		UILabelFromPrefs prefs = tip.AddComponent<UILabelFromPrefs>();
		prefs.key = "TipText";
		prefs.text = "##";
		prefs.valuesType = UILabelFromPrefs.ValuesType.String;
		// An empty array, not null, as in a scene file.
		prefs.hideObject = new GameObject[0];
	}

	// the scene's music, played from the scene's start until the scene goes (or a loader stops it)
	public static void Music(string clipPath)
	{
		GameObject go = new GameObject("SFXPlayer");
		// The AudioSource and its clip must exist before SFXPlayer is added: its Awake finds the
		// source and plays the clip through PlayMusic.
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = SFXPlayer.LoadClip(clipPath);
		source.loop = true;
		go.AddComponent<SFXPlayer>();
	}

	// a level's music and its SFXMain
	public static void LevelSound()
	{
		Music("Sounds/Music/Level");
		new GameObject("SFXMain").AddComponent<SFXMain>();
	}
}
