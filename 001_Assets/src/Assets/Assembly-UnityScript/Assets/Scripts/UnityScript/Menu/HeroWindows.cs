/*
 * Shows a pop-up window of a configured type and pays out a resource bundle when that window is
 * closed. Start builds the window with onEvents as its button callback. setActive decides whether
 * the window may appear: every time for Always, or once per stored date for EveryDay, and in both
 * cases only after level 3 is completed. On showing, it arms giveRes and hooks onHide, so the
 * payout, gold sync and notification setup happen once per show.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class HeroWindows : MonoBehaviourExt
{
	public Windows.Type windowType;
	public HeroWindows.Event @event;
	public PlayerResources giveResources;
	public bool lockBack;
	public Window window;
	/// <summary>
	/// Set by setActive and cleared by onHide, so a hide with no show before it pays nothing and a
	/// repeated hide does not pay twice.
	/// </summary>
	private bool giveRes;

	[Serializable]
	public enum Event
	{
		EveryDay,
		Always,
	}

	public HeroWindows()
	{
		this.lockBack = true;
	}

	public override void Start()
	{
		this.window = Windows.createWindow(this.windowType, onEvents);
	}

	// UIPanelController calls this when the panel holding this component is shown: the pop-up shows if its day has come.
	public virtual void OnNewWindow()
	{
		this.setActive();
	}

	public virtual void setInactive()
	{
		if (this.window == null)
		{
			return;
		}
		this.window.hideAll();
	}

	public virtual bool setActive()
	{
		if (this.window != null)
		{
			bool canShow = false;
			HeroWindows.Event showOn = this.@event;
			if (showOn == HeroWindows.Event.EveryDay)
			{
				// Short-circuit order matters: userWasToday writes the stored date, so it only
				// runs once level 3 is completed.
				if (PlayerPrefsExt.GetInt("Level3Completed", 0) != 0 && !this.userWasToday())
				{
					canShow = true;
				}
			}
			else
			{
				if (showOn == HeroWindows.Event.Always)
				{
					canShow = true;
				}
			}
			if (!canShow)
			{
				return false;
			}
			// Even an Always window hides itself and returns false until level 3 is completed.
			if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 0)
			{
				this.window.hideAll();
				return false;
			}
			if (this.lockBack)
			{
				this.window.lockBackground();
				this.window.setBackgroundInactive();
			}
			else
			{
				this.window.contentWillTween();
			}
			this.giveRes = true;
			this.window.OnHide = onHide;
			this.window.show();
			return true;
		}
		return false;
	}

	private void onHide()
	{
		if (this.giveRes)
		{
			PlayerInfo.resources.mining(this.giveResources);
			this.giveRes = false;
			// Only gold is mirrored into the remote user properties, and the user is re-registered
			// so MainLoader refreshes its resource display.
			if (this.giveResources.gold > 0)
			{
				MEService.Service.user.properties.addValue("ResourcesGold", this.giveResources.gold);
				MEService.Service.RegisterUser(delegate { MainLoader.updateUserResources(); });
			}
			if (this.windowType == Windows.Type.HeroFreeNuts)
			{
				Notifications.Initialize();
				Notifications.RegisterNotificationNuts();
			}
		}
	}

	private void onEvents(Window win, string buttonName)
	{
		if (this.window == null)
		{
			return;
		}
		this.window.doContentTween();
	}

	/// <summary>
	/// Returns true ("already seen") for early players: load counter at most 2, level 1 or 2 not
	/// completed, or no stored system date. Otherwise it compares the per-type key with the date.
	/// If they differ, it stores the date and returns false, so calling it also uses up the day.
	/// Example: the date is D and the key is empty, so D is stored, false is returned and the
	/// window shows; the next call with D returns true.
	/// </summary>
	private bool userWasToday()
	{
		if (PlayerPrefsExt.GetInt("LoadCounter", 0) <= 2)
		{
			return true;
		}
		else
		{
			if (PlayerPrefsExt.GetInt("Level1Completed", 0) == 0)
			{
				return true;
			}
			else
			{
				if (PlayerPrefsExt.GetInt("Level2Completed", 0) == 0)
				{
					return true;
				}
				else
				{
					string date =
					PlayerPrefsExt.GetString
					(
						"System.date",
						string.Empty
					)
					;
					if (date == string.Empty)
					{
						return true;
					}
					else
					{
						if (PlayerPrefsExt.GetString(RuntimeServices.op_Addition("System.currentDate.", this.windowType.ToString()), string.Empty) == date)
						{
							return true;
						}
					}
					PlayerPrefsExt.SetString(RuntimeServices.op_Addition("System.currentDate.", this.windowType.ToString()), date);
					return false;
				}
			}
		}
	}
}
