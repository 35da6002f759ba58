/*
 * In-game menu actions: leaving for the main menu after recording the result of an online or
 * skirmish match, restarting the level, toggling speed, and opening or closing a settings window
 * that pauses the camera while it is shown. Leaving and restarting both call App.playGame before
 * switching.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using MEService;

[System.Serializable]
public class InGameMenu : MonoBehaviourExt {
	private Window settingsWindow; 
	public virtual IEnumerator toMainMenu() {

		if (NetworkSolutionView.onlineMode == true || NetworkSolutionView.skirmishMode == true) {
			// Skirmish reports against the bot's id with the first flag set, while online reports
			// opponent id 0.
			if (NetworkSolutionView.skirmishMode == true)
				MEService.Service.instance.updateWin(MEService.InstanceExtension.bot.id, MEService.Service.user.id, true, false, false);
			else
				MEService.Service.instance.updateWin(0, MEService.Service.user.id, false, false, false);
			
			NetworkSolutionView.onlineMode = false;
			NetworkSolutionView.skirmishMode = false;

			if (NetworkSolutionReference.multiplayerMode == MultiplayerMode.Host) {
				Players.sendQuitState();
				// WaitForSeconds uses scaled time, so at timeScale 0 the one-second wait would
				// never end.
				Time.timeScale = 1; 
				yield return new WaitForSeconds(1);
				PlayerPrefsExt.SetInt("Multiplayer.defeat", PlayerPrefsExt.GetInt("Multiplayer.defeat", 0) + 1);
			}
		}
		App.playGame();
		App.openMainMenu();
	}

	public virtual void restartLevel() {
		App.playGame();
		App.restartCurrentLevel();
	}

	public virtual void hideSettings() {

		if (settingsWindow != null) settingsWindow.destroy();

		App.playCamera();
	}

	public virtual void showSettings() {

		App.pauseCamera();

		settingsWindow = Windows.createWindow(Windows.Type.Settings);
		settingsWindow.lockBackground();
		settingsWindow.setBackgroundActive();
		settingsWindow.show();
		// Hiding the window routes through hideSettings, which destroys it and resumes the camera.
		settingsWindow.OnHide = hideSettings;
	}

	public virtual void toggleSpeed() {
		App.toggleSpeed();
	}
}
