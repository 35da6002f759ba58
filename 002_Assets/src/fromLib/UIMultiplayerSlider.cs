/*
 * Slide-out multiplayer panel. Toggling it open requires level 5 to be completed and an internet
 * connection, then tweens tweenObject toward `to` and tells the hero controller. While enabled, it
 * polls player activity every five seconds, one group button at a time. The shared
 * activityFindInProgress flag keeps one request in flight, and each result updates that button and
 * the players label. Losing the connection, being disabled or being hidden closes the panel.
 */
using UnityEngine;


public class UIMultiplayerSlider : MonoBehaviourExt 
{
	public GameObject heroControllerGO = null;
	public WindowExt fifthLevelMessage = null;
	public UIMultiplayerButton[] groupsButtons = null;
	
	public Transform tweenObject;
	public Vector3 from;
	public Vector3 to;

	public UILabel playersLabel = null;
	
	float checkPlayersCurrentTime = 0f;
	float checkPlayersTime = 5f;
	int currentCheckGroup = 0;
	
	#region ints
	bool shown;
	Vector3 pos;
	int activePlayers = 0;

	#endregion //ints

	#region setup

	/// <summary>
	/// currentCheckGroup is 1-based, and 0 means no group has been polled yet, so the button index
	/// is currentCheckGroup - 1.
	/// </summary>
	uint getCurrentGroupKey()
	{
		return NetworkSolutionMatching.getGroupKey((uint)groupsButtons[currentCheckGroup - 1].groupId);
	}

	public void OnEnable()
	{
		MEService.Binding.OnInternetStateChanged += onInternetStateChanged;
		onInternetStateChanged(MEService.Service.instance.internetState);

		OnLocalize(Localization.instance);
	}

	public void OnDisable()
	{
		MEService.Binding.OnInternetStateChanged -= onInternetStateChanged;

		if(shown)
		{
			OnCloseWin();
		}
	}

	void onInternetStateChanged(MEService.InternetState state)
	{
		if(state != MEService.InternetState.Connected)
		{
			OnCloseWin();
		}
	}
	
	#endregion //setup

	#region activity-find

	public void findActivityForGroupFailed(string error)
	{
		NetworkSolutionMatching.activityFindInProgress = false;
	}

	// public for controller callbacks
	public void findActivityForGroupFinished(int activity)
	{
		// Drops a result that arrives before any group has been polled.
		if(currentCheckGroup <= 0)
		{
			return;
		}

		activePlayers = activity;
		groupsButtons[currentCheckGroup - 1].updateActivity(activity);
		NetworkSolutionMatching.activityFindInProgress = false;

		OnLocalize(Localization.instance);
	}

	public void OnLocalize(Localization loc)
	{
		// The localized text contains "##", which is replaced by the last count. For example, 12
		// players puts "12" in place of the marker.
		playersLabel.text = Localization.instance.Get("Multiplayer.slider.activity").Replace("##", activePlayers.ToString());
	}

	#endregion //public-activity-find

	public void Update()
	{
		// The timer starts at 0, so the first poll happens on the first frame. OnReload resets it
		// to 0 to poll at once.
		if(Time.time > checkPlayersCurrentTime)
		{
			checkPlayersCurrentTime = Time.time + checkPlayersTime;

			// If a request is still running, this slot is skipped. The timer has already moved, so
			// the next try comes five seconds later.
			if(NetworkSolutionMatching.activityFindInProgress)
			{
				return;
			}

			currentCheckGroup++;
			// Wraps around the buttons. With three buttons, the order is 1, 2, 3, 1 and so on.
			if(currentCheckGroup > groupsButtons.Length)
			{
				currentCheckGroup = 1;
			}

			// The flag is cleared by either callback, and that lets the next group be polled.
			NetworkSolutionMatching.activityFindInProgress = true;
			MEService.Service.instance.findActivityForGroup(getCurrentGroupKey(), findActivityForGroupFinished, findActivityForGroupFailed);
		}
	}

	void onGameCenterAuth(bool result)
	{
		if(result)
		{
			// Clearing shown first lets OnToggleDo open the panel even if it was already marked
			// open.
			shown = false;
			OnToggleDo();
		}
	}
	
	#region public

	public void OnToggleDo()
	{
		var fifthLevelCompleted = PlayerPrefsExt.GetInt("Level5Completed", 0);
		if(fifthLevelCompleted == 0)
		{
			fifthLevelMessage.showExt();
			return;
		}
		
		if(MEService.Service.instance.internetState != MEService.InternetState.Connected)
		{
			ShopMainBridge.ShowNeedInternet();
			return;
		}
		
		if(shown)
		{
			return;
		}
		
		shown = true;
		// Goes to this object's own components, with no error if none of them handles it.
		SendMessage("OnTriggerSlider", this, SendMessageOptions.DontRequireReceiver);
		
		updateShown();
	}
	
	// UIPanelController: the menu panel holding the slider was shown again - refresh the activity count and label.
	public void OnReload()
	{
		checkPlayersCurrentTime = 0f;
		OnLocalize(Localization.instance);
	}

	// UIPanelController: the menu panel holding the slider was hidden - close the slider.
	public void OnHide()
	{
		OnCloseWin();
	}

	public void OnCloseWin()
	{
		if(!shown)
		{
			return;
		}
		
		shown = false;
		SendMessage("CloseWindow", SendMessageOptions.DontRequireReceiver);
		updateShown();
	}
	#endregion //public

	void updateShown()
	{
		if(shown)
		{
			// The panel tweens to `to` when open and to `from` when closed, over half a second
			// with ease in and out.
			pos = to;
		}
		else
		{
			pos = from;
		}
		
		var tween = TweenPosition.Begin(tweenObject.gameObject, 0.5f, pos);
		tween.method = UITweener.Method.EaseInOut;
		
		if(heroControllerGO != null)
		{
			// The hero controller receives the new open state as a bool.
			heroControllerGO.SendMessage("OnToggleDo", shown, SendMessageOptions.DontRequireReceiver);
		}
	}
}
