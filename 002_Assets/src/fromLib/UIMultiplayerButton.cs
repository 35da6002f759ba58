/*
 * A multiplayer group button whose availability follows the internet connection. It subscribes to
 * connection changes while enabled and also polls every two seconds, dimming the icon and setting
 * disabled when offline. A press checks stored gold against the entry cost, saves the group's
 * cost, rewards and id to preferences, then asks this object to show the multiplayer window.
 * updateActivity starts the particle highlight when a group's player count is zero and stops it
 * otherwise.
 */
using UnityEngine;

public class UIMultiplayerButton : MonoBehaviourExt 
{
	public UIWidget icon; 
	public UILabel label;
	public int costGold;
	public int awardGold;
	public int awardExp;
	public int groupId;
	public bool disabled = false;

	float nextStateCheckTime = 0f;
	float stateCheckInterval = 2f;
	bool highlightStarted = false;

	#region init

	public void OnEnable()
	{
		MEService.Binding.OnInternetStateChanged += onInternetStateChanged;
		// The state is applied at once, so the button is correct before any change event arrives.
		onInternetStateChanged(MEService.Service.instance.internetState);

		updateState();
	}

	public void OnDisable()
	{
		MEService.Binding.OnInternetStateChanged -= onInternetStateChanged;
	}

	#endregion

	#region callers and events

	public void OnShowMultiplayerWindowDo()
	{
		if(disabled)
		{
			return;
		}

		// When there is not enough gold, the shop message is shown and no preferences are written.
		if(PlayerPrefsExt.GetInt("ResourcesGold", 0) < costGold)
		{
			ShopMainBridge.ShowNoMoney();
			return;
		}
	
		// The multiplayer window reads these keys back, so they must be set before the message is
		// sent.
		PlayerPrefsExt.SetInt("Multiplayer.cost", costGold);
		PlayerPrefsExt.SetInt("Multiplayer.awardCost", awardGold);
		PlayerPrefsExt.SetInt("Multiplayer.awardExp", awardExp);
		PlayerPrefsExt.SetInt("Multiplayer.group", groupId);

		gameObject.SendMessage("showMultiplayerWindow", SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region check-activity

	public void Update()
	{
		if(Time.time > nextStateCheckTime)
		{
			nextStateCheckTime = Time.time + stateCheckInterval;
			updateState();
		}
	}

	public void updateState()
	{
		var color = icon.color;
		onInternetStateChanged(MEService.Service.instance.internetState);
	}

	void onInternetStateChanged(MEService.InternetState state)
	{
		if(state == MEService.InternetState.Connected)
		{
			enableButton();
		}
		else
		{
			disableButton();
		}
	}

	public void updateActivity(int activity)
	{
		if(activity == 0)
		{
			startHighlightButton();
		}
		else
		{
			stopHighlightButton();
		}
	}

	#endregion

	#region ops

	void startHighlightButton()
	{
		if(highlightStarted)
		{
			return;
		}

		highlightStarted = true;
		particleSystem.Play();
		enableButton();
	}

	void stopHighlightButton()
	{
		if(!highlightStarted)
		{
			return;
		}

		highlightStarted = false;
		particleSystem.Stop();
		enableButton();
	}

	void enableButton()
	{
		var color = icon.color;
		// The icon alpha encodes the state: 1 when highlighted, 0.8 when enabled, and 0.5 when
		// disabled.
		color.a = highlightStarted ? 1f : .8f;

		disabled = false;
		icon.color = color;
	}

	void disableButton()
	{
		var color = icon.color;
		color.a = 0.5f;
		
		disabled = true;
		icon.color = color;
	}

	#endregion
}
