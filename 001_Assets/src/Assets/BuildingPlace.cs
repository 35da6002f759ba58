/*
 * Shows or hides a build spot's placeButton. The button appears only for the local owner, while
 * the spot is unbuilt, no capture is underway, canCatch and canBuild pass, and the village linker
 * reports clear progress. The building and capture callbacks set the builded and catching flags,
 * then call updatePoint to decide again; assigning playerId does the same. OnLoad hides the
 * button, and a destroyed spot stays blocked for ten seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode]
public class BuildingPlace : NS {
	/// <summary>
	/// Zero lets any player catch this spot; any other value limits catching, and so building, to
	/// that one player id.
	/// </summary>
	public int playerIdCanCatch = 0;
	public int _playerId;
	public bool buildOnlyOnce = false;
	public int buildCount = 0;
	public TurretBuilding turretBuilding;

	public ComputerBotMain computerBotMain;

	public VillageMain villageMain;
	public Transform placeButton;
	public bool builded = false;
	public bool catching = false;
	private int startCatchId;

	public BuildOnStart buildOnStart;

	/// <summary>
	/// Assigning through the setter re-runs updatePoint, so the button follows the new owner.
	/// </summary>
	public override int playerId {
		get {
			return _playerId;
		}
		set {
			_playerId = value;
			updatePoint();
		}
	}
	
	public override void OnEnable() {
		transform.localScale = Vector3.one;
		GlobalEventsExt.OnLoad += OnLoad;
	}
	
	public override void OnDisable() {
		GlobalEventsExt.OnLoad -= OnLoad;
	}

	public override void Start() {
		if (buildOnStart == null) buildOnStart = GetComponent(typeof(BuildOnStart)) as BuildOnStart;
		
		// Start also runs in edit mode; returning here keeps the 0.1 lift from being applied to
		// the scene object outside play.
		if(!Application.isPlaying)
			return;
			
		float newY = transform.position.y + 0.1f;
		Vector3 position = transform.position;
		position.y = newY;
		transform.position = position;
	}
	
	public override void OnLoad() {
		this.hide();
	}

	/// <summary>
	/// Building needs all of these: the once-only limit not reached, canCatch passing, no building
	/// present, the caller owning the village, no capture underway, and either no linker or a
	/// linker reporting clear progress.
	/// </summary>
	public override bool canBuild(int playerId) {
		if(buildOnlyOnce && buildCount > 0) return false;
		if(!canCatch(playerId)) return false;
		if(!builded && playerId == villageMain.playerId && !catching)
			if(villageMain.linker == null || villageMain.linker != null && villageMain.linker.isProgressClearFor(villageMain.playerId) == true)
				return true;
		return false;
	}
	
	public override bool canCatch(int playerId) {
		return playerIdCanCatch == 0 || playerId == playerIdCanCatch;
	}

	public override void showTurretWindow(GameObject gameObject) {
		PlayerMain playerMain = Players.getMain(this.playerId);
		StartCoroutine(playerMain.showTurretWindow(this));
	}
	
	public override void onStartBuild(int playerId) {
		builded = true;
		updatePoint();
	}

	public override void onBuild(int playerId) {
		builded = true;
		buildCount++;
	}

	public override void onStartCatch(int playerId) {
		catching = true;
		startCatchId = playerId;
		updatePoint();
	}
	
	public override void onCatch(int _playerId) {
		// Goes through the playerId setter, whose updatePoint runs before catching is cleared
		// below.
		playerId = _playerId;
		catching = false;
		
		if (buildOnStart != null)
			buildOnStart.onCatch(_playerId);
	}
	
	public override void onEndCatch(int playerId) {
		catching = false;
		updatePoint();
	}

	public override void onStartDestroy(int playerId) {
	}
	
	public override void onDestroy() {
		PlayerMain playerMain = Players.getMain(this.playerId);
		if(playerMain != null)
			playerMain.hideTurretWindow();
			
		StartCoroutine(onDestroyYield());
	}
	
	public override IEnumerator onDestroyYield() {
		// Holding builded true for ten seconds keeps updatePoint from showing the button again;
		// afterwards it is cleared and visibility is re-evaluated.
		builded = true;
		yield return new WaitForSeconds(10);
		builded = false;
		updatePoint();
	}

	private void updatePoint() {
		if(App.isMe(playerId) 
			&& !builded 
			&& (villageMain.linker == null || villageMain.linker != null && villageMain.linker.isProgressClearFor(playerId) == true)) {
				if(!canCatch(playerId)) return;
				if(!canBuild(playerId)) return;
				show();
		} else {
			PlayerMain player = Players.getMain(playerId);
            
            if(player != null) 
            	player.hideTurretWindow(this);
            	
			hide();
		}
	}
	
	private void show() {
		placeButton.gameObject.SetActive(true);
	}
	
	private void hide() {
		placeButton.gameObject.SetActive(false);
	}
	
	public override void Main() {}
}
