/*
 * Drives a menu's buttons: settings and saved-games windows, an inline web view for social pages,
 * a support mail composer and an achievements screen. Awake creates the three windows once, and
 * OnEnable, which Unity runs after Awake, sets their backgrounds. Each online action checks
 * internet reachability first and shows the no-connection message box instead. Every opening
 * action closes the inline web view first, and the close button is shown only while showPage has a
 * page open.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class OpenSource : MonoBehaviourExt
{
	public GameObject obj;
	public GameObject closeButton;
	public GameObject gamecenter;

	private Window savedGamesWin, settingsWin, needInternetConnectionWin;
	private bool networkConnection;

	override public void Awake()
	{
		settingsWin = Windows.createWindow(Windows.Type.Settings);
		savedGamesWin = Windows.createWindow(Windows.Type.SavedGames);
		needInternetConnectionWin = Windows.createWindow(Windows.Type.MessageBox);

		needInternetConnectionWin.lockBackground();
		needInternetConnectionWin.setBackgroundInactive();
		needInternetConnectionWin.setHeader(Localization.instance.Get("NeedInternetConnectionAction.title"));
		needInternetConnectionWin.setText(Localization.instance.Get("NeedInternetConnectionAction.text"));
	}

	override public void OnEnable()
	{
		settingsWin.lockBackground();
		settingsWin.setBackgroundActive();

		savedGamesWin.lockBackground();
		savedGamesWin.setBackgroundActive();
		// Events raised by the saved-games window go to MainLoader's start-window handler.
		savedGamesWin.OnEvent = MainLoader.StartWindowEvent;
	}

	virtual public void CloseWeb()
	{
		EtceteraExt.inlineWebViewClose();
		closeButton.SetActive(false);
	}

	private void playerAuthenticated(bool result)
	{
		if (result == true)
		{
			// This runs only on successful authentication; it switches multiplayer mode, resets
			// the loader's game-center state and fades the gamecenter object to white over half a
			// second.
			NetworkSolutionReference.multiplayerMode = MultiplayerMode.OfflineCoin;
			MainLoader.ResetGameCenter();
			TweenColor.Begin(gamecenter, 0.5f, Color.white);
		}
	}

	private void GameCenterAuth()
	{
		if (GameCenter.isGameCenterAvailable() == true)
		{
			if (!GameCenter.isPlayerAuthenticated())					
				GameCenter.authenticateLocalPlayer(playerAuthenticated);
		}
	}

	virtual public void ShowAchievementsGameCenter()
	{		
		if(MEService.Service.instance.internetState == MEService.InternetState.NotReachable)
		{
			needInternetConnectionWin.show();
			return;
		}
		
		if (GameCenter.isGameCenterAvailable() == true)
		{
			if (!GameCenter.isPlayerAuthenticated())					
			{
				// When the player is not authenticated, this tap only starts authentication, so
				// achievements appear on a later tap.
				GameCenterAuth();
				return;
			}
		}

		CloseWeb();
		GameCenter.showAchievements();
	}

	virtual public void OpenSettings()
	{
		CloseWeb();
		settingsWin.show();
	}

	virtual public void OpenSavedGames()
	{
		CloseWeb();
		savedGamesWin.show();
	}

	virtual public void OpenFacebook()
	{ 
		if(MEService.Service.instance.internetState == MEService.InternetState.NotReachable)
		{
			needInternetConnectionWin.show();
			return;
		}
	
		CloseWeb();
		Analytics.logEvent("Social", new Hash{{"What", "Facebook"}});
		this.showPage("http://facebook.com/ExampleGamePage");
	}

	virtual public void OpenVK()
	{
		if(MEService.Service.instance.internetState == MEService.InternetState.NotReachable)
		{
			needInternetConnectionWin.show();
			return;
		}		
		CloseWeb();
		Analytics.logEvent("Social", new Hash{{"What", "VK"}});
		this.showPage("http://vk.com/ExampleGamePage");
	}

	private void showPage(string page)
	{		
		float width = ScreenExt.uiWidth;
		float height = ScreenExt.uiHeight;

		float x1 = 4f, y1 = 8f;
		int x = Mathf.RoundToInt(width / x1);
		int y = Mathf.RoundToInt(height / y1);
		// The view is centred with a quarter of the width as margin on each side and an eighth of
		// the height above and below; for 1024 by 768 this gives x 256, y 96, width 512, height
		// 576.
		int webWidth = Mathf.RoundToInt(width - ((width / x1) * 2));
		int webHeight = Mathf.RoundToInt(height - ((height / y1) * 2));

		EtceteraExt.inlineWebViewShow(x, y, webWidth, webHeight);

		EtceteraExt.inlineWebViewSetUrl(page);
		closeButton.SetActive(true);
	}

	virtual public void OpenMail()
	{
		if(MEService.Service.instance.internetState == MEService.InternetState.NotReachable)
		{
			needInternetConnectionWin.show();
			return;
		}
		
		CloseWeb();
		Analytics.logEvent("Social", new Hash{{"What", "E-mail"}});
		// In the localized support text, ## becomes the app version, %% the device model and @@
		// the operating system.
		EtceteraExt.showMailComposer( Localization.instance.Get("Support.email"), Localization.instance.Get("Support.header"), Localization.instance.Get("Support.text").Replace("##", Keys.appVersion.ToString()).Replace("%%", SystemInfo.deviceModel.ToString()).Replace("@@", SystemInfo.operatingSystem.ToString()), false );
	}
}
