/*
 * Test harness that spawns units for two players from a fixed grid of branch and level cells. In
 * play mode, Start loads the config scene, waits for GlobalUnitList to report it, and builds the
 * unit and tower lists. The grid built in OnEnable feeds GUIDraw. There, SPAWN copies the selected
 * cell into branch and level, picks a random spawn point for each player, and calls spawnUnit,
 * which goes through buildUnitRPC and buildUnit to UnitCreator.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TestUnitRunItem {
	public int branch;
	public int index;

	public override string ToString ()
	{
		if (branch == -1 && index == -1) {
			return string.Empty;
		}
		// Blank cells (branch and index -1) show as empty labels; other cells use the branch-level
		// key format of GlobalUnitList.convertToUID, e.g. branch 3 index 4 gives "3-4".
		return branch + "-" + index; 
	}
}

[System.Serializable]
[ExecuteInEditMode]
public class TestUnitRun : MonoBehaviourExt {

	[HideInInspector] public int branch;
	[HideInInspector] public int level;
	[HideInInspector] public Transform spawnPoint;
	public Transform[] spawnPoint1;
	public Transform[] spawnPoint2;
	[HideInInspector] public int playerId = 1;
	[HideInInspector] public List<TestUnitRunItem> units;

	/// <summary>
	/// Last index fetched by updateUnitInfo; -1 makes the first call always fetch.
	/// </summary>
	private int selectedIndex = -1;


	public BuildingUnit selectedUnitInfo;

	[System.NonSerialized]
	public static new TestUnitRun instance;

	/// <summary>
	/// Each tested branch b gives twelve cells, filling two rows of the six-column grid: b-0 to
	/// b-5, then three blanks and (b+1)-3 to (b+1)-5, so the next branch's levels 3 to 5 sit under
	/// columns 3 to 5. Six branches give 72 cells.
	/// </summary>
	public virtual void OnEnable ()
	{
		int[] branchesToTest = new int[]{ 0, 3, 6, 9, 12, 15 };
		units = new List<TestUnitRunItem>();
		TestUnitRunItem item = null;
		TestUnitRunItem empty = null;
		int addToBranch = 0;
		int index = 0;
		for (int n = 0; n < branchesToTest.Length; n++) {
			index = 0;
			for (int j = 0; j < 9; j++) {
				item = new TestUnitRunItem ();
				index = j;
				addToBranch = 0;
				if (j > 5) {
					if (j == 6) {
						for (int i = 0; i < 3; i++) {
							empty = new TestUnitRunItem ();
							empty.branch = -1;
							empty.index = -1;
							units.Add(empty);
						}
					}
					addToBranch = 1;
					index = j-3;
				}

				item.branch = branchesToTest [n] + addToBranch;
				item.index = index;
				units.Add (item);
			}
		}
	}

	private void drawSeparator() {
	}

    int selGridPlayerInt = 0;

	int selGridUnitInt = 0;


    public virtual void OnGUI(){
        // The panel is drawn only on the Windows web player platform; GUIDraw is public and takes
        // any separator action.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer) GUIDraw(drawSeparator);
    }

	public virtual void GUIDraw(System.Action sepFunc) {
		//сепаратор
		sepFunc();
			//кнопка убить всех
        if (GUI.color != Color.red) GUI.color = Color.red;
        if (GUILayout.Button("KILL ALL", new GUILayoutOption[] { GUILayout.Height(50) })) {
			killAll ();
		}

		//сепаратор
		sepFunc();
		//кнопка спаунить юнитов
		if (GUI.color != Color.green) GUI.color = Color.green;
        if (GUILayout.Button("SPAWN", new GUILayoutOption[] { GUILayout.Height(50) })) {
			bool both = false;
			// playerId 0 comes from the Both choice: spawn once for player 1 and once for player
			// 2, then restore 0 so the selection survives.
			if (playerId == 0) both = true;
			level = units[selGridUnitInt].index;
			branch = units[selGridUnitInt].branch;
			if (both == true) {
				playerId = 1;
				spawnPoint = spawnPoint1[Random.Range(0, spawnPoint1.Length)];
				spawnUnit();
				playerId = 2;
				spawnPoint = spawnPoint2[Random.Range(0, spawnPoint2.Length)];
				spawnUnit();
			} else {
				if (playerId == 1) spawnPoint = spawnPoint1[Random.Range(0, spawnPoint1.Length)];
				if (playerId == 2) spawnPoint = spawnPoint2[Random.Range(0, spawnPoint2.Length)];
				spawnUnit();
			}
			if (both == true) playerId = 0;
		}
			//сепаратор
		sepFunc();

			//выбор игрока
        if (GUI.color != Color.cyan) GUI.color = Color.cyan;
        selGridPlayerInt = GUILayout.SelectionGrid(selGridPlayerInt, new string[] {
             "Both"
            ,"Player 1 only"
            ,"Player 2 only"
        }, 3, new GUILayoutOption[] { GUILayout.Height(50) });
		playerId = selGridPlayerInt;
			//выбираем юнита
			
			//сепаратор
		sepFunc();

        if (GUI.color != Color.white) GUI.color = Color.white;
        int clickedIndex = GUILayout.SelectionGrid(selGridUnitInt, convertToArrString(units.ToArray()), 6, new GUILayoutOption[] { GUILayout.Height(500) });
		// Clicks on blank cells are ignored, so the selection always points at a real branch and
		// index.
		if (units [clickedIndex].branch != -1) selGridUnitInt = clickedIndex;
			//выводим информацию о юните
		sepFunc();

		if (Application.isPlaying) {
			updateUnitInfo (selGridUnitInt);
			sepFunc();
		}
	}

	// Use this for initialization
	public virtual System.Collections.IEnumerator Start () {
		// In edit mode the coroutine ends at once, so instance and the config load only happen in
		// play mode.
		if (!Application.isPlaying) yield break;

		instance = this;
		Application.LoadLevelAdditive("config");
		// Waits one frame at a time until GlobalUnitList reports a config.
		while (!GlobalUnitList.isConfig()) {
			yield return null;
		}
		GlobalUnitList.generateList(UnitDataBranchType.Unit);
		GlobalUnitList.generateList(UnitDataBranchType.Tower);
		App.initialize();
		
	}
	private string[] convertToArrString(TestUnitRunItem[] arr) {
		int index = 0;
		string[] result = new string[arr.Length];
		foreach (TestUnitRunItem item in arr) {
			result [index] = item.ToString ();
			index++;
		}
		return result;
	}
	public virtual void updateUnitInfo(int selectedIndex) {
		if (this.selectedIndex == selectedIndex)
			return;
		this.selectedIndex = selectedIndex;
		selectedUnitInfo = GlobalUnitList.getUnit(units[selectedIndex].branch, units[selectedIndex].index);
	}

	public virtual void killAll() {
		if (!Application.isPlaying) {
		}
	}

	public virtual void spawnUnit() {
		if (!Application.isPlaying) return;
        string unitUid = GlobalUnitList.getUnitItemData(branch, level).getUniqueId();
        // Each press builds ten copies of the same unit at one spawn point, each with its own
        // allocated view ID, on road 0.
        for (int i = 0; i < 10; i++) buildUnitRPC(NS.allocateViewID(), unitUid, 0, spawnPoint.position, playerId);
	}


	public virtual void unitCast(Transform tr, StorageUnit unitInfo, int pid) {
		buildUnitRPC (NS.allocateViewID(), GlobalUnitList.convertToUID(unitInfo.branch, unitInfo.level), 0, tr.position, pid);
	}

	public virtual void buildUnitRPC(NetworkSolutionViewID viewID, string unitUID, int roadId, Vector3 pos, int pid) {
		BuildingUnit unit = GlobalUnitList.getUnit (unitUID);
		if (unit == null)
			return;
        if (unit.cost == null)
            return;
        // Units missing from the list or lacking a cost are skipped; otherwise a new BuildingUnit
        // made from the stored one gets its cost, which is started before creation.
        BuildingUnit unitCopy = new BuildingUnit(unit);
		unitCopy.cost = unit.cost;
		unitCopy.cost.start ();
		buildUnit	//создаем юнитов
		(
			viewID,
			unitCopy,
			Vector3.zero,
			roadId,
			pos,
			pid
		);
	}

	private void buildUnit(NetworkSolutionViewID viewID, BuildingUnit buildingUnit, Vector3 offset, int roadId, Vector3 pos, int pid) {
		UnitCreator.createUnit (viewID, pos, offset, roadId, pid, buildingUnit, NS.allocateViewID());
	}


	/// <summary>
	/// Player 1 spawn points draw as red spheres and player 2 points as blue, radius 2.
	/// </summary>
	public virtual void OnDrawGizmos() {
		if (spawnPoint1 != null) {
			Gizmos.color = Color.red;
			foreach (Transform point in spawnPoint1) {
				Gizmos.DrawSphere (point.position, 2);
			}
		}
		if (spawnPoint2 != null) {
			Gizmos.color = Color.blue;
			foreach (Transform point in spawnPoint2) {
				Gizmos.DrawSphere (point.position, 2);
			}
		}
	}

}
