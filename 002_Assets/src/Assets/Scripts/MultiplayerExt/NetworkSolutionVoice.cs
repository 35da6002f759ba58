/*
 * Tracks the microphone and voice-chat on/off flags, stores them in PlayerPrefs and tints the
 * matching buttons. OnShow clears both flags, reloads them from the saved prefs and then calls
 * applyProperties, which recolors the buttons and writes the flags back. Each toggle method flips
 * one flag and reapplies. The speaking callbacks only set a highlight target, and only for the
 * matched other player.
 */
using MEService;
using UnityEngine;

public class NetworkSolutionVoice : MonoBehaviourExt
{
	bool microphoneEnabled = false;
	bool voiceEnabled = false;
	public UIWidget buttonVoiceChat;
	public UIWidget buttonMicrophone;
	public UIFilledSprite buttonVoiceChatHighlight;
	public UIFilledSprite buttonMicrophoneHighlight;
	/// <summary>
	/// Target fill for the voice highlight: 1 while the matched other player speaks, 0 after they
	/// stop.
	/// </summary>
	private float buttonVoiceChatHighlightNeed = 0;
	private float buttonMicrophoneHighlightNeed = 0;
	public WindowExt win;
	public WindowExt waitingWin;

	/// <summary>
	/// Assigned in Awake, so it refers to the component that awoke most recently.
	/// </summary>
	public static NetworkSolutionVoice instance;

	public void Awake ()
	{
		instance = this;
	}

	public void OnEnable ()
	{
	}

	public void OnDisable ()
	{
	}

	public void playerBeganSpeaking (string playerId)
	{
		if (playerId == NetworkSolutionMatching.otherPlayerId)
		{
			buttonVoiceChatHighlightNeed = 1f;
		}
	}

	public void playerStoppedSpeaking (string playerId)
	{
		if (playerId == NetworkSolutionMatching.otherPlayerId)
		{
			buttonVoiceChatHighlightNeed = 0f;
		}
	}

	public void OnShow ()
	{
		OnHide ();
		// A missing key reads as 0, so on a first show both features start off.
		microphoneEnabled = PlayerPrefs.GetInt ("Multiplayer.microphone.enabled", 0) != 0;
		voiceEnabled = PlayerPrefs.GetInt ("Multiplayer.voice.enabled", 0) != 0;
		applyProperties ();
	}

	public void OnHide ()
	{
		microphoneEnabled = false;
		voiceEnabled = false;
	}
	
	/// <summary>
	/// Also saves both flags to PlayerPrefs, so every toggle persists at once; the microphone
	/// highlight target follows the microphone flag.
	/// </summary>
	public void applyProperties ()
	{
		if (!microphoneEnabled)
		{
			buttonMicrophone.color = NetworkSolutionMatching.disabledColor;
			buttonMicrophoneHighlight.color = NetworkSolutionMatching.disabledColor;
			PlayerPrefs.SetInt ("Multiplayer.microphone.enabled", 0);
			buttonMicrophoneHighlightNeed = 0f;
		}
		else
		{
			buttonMicrophone.color = NetworkSolutionMatching.enabledColor;
			buttonMicrophoneHighlight.color = NetworkSolutionMatching.enabledColor;
			PlayerPrefs.SetInt ("Multiplayer.microphone.enabled", 1);
			buttonMicrophoneHighlightNeed = 1f;
		}
		
		if (!voiceEnabled)
		{
			buttonVoiceChat.color = NetworkSolutionMatching.disabledColor;
			buttonVoiceChatHighlight.color = NetworkSolutionMatching.disabledColor;
			PlayerPrefs.SetInt ("Multiplayer.voice.enabled", 0);
		}
		else
		{
			buttonVoiceChat.color = NetworkSolutionMatching.enabledColor;
			buttonVoiceChatHighlight.color = NetworkSolutionMatching.enabledColor;
			PlayerPrefs.SetInt ("Multiplayer.voice.enabled", 1);
		}
	}

	public void ToggleMicrophone ()
	{
		microphoneEnabled = !microphoneEnabled;
		applyProperties ();
	}
	public void ToggleVoice ()
	{
		voiceEnabled = !voiceEnabled;
		applyProperties ();
	}
}
