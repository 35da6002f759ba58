/*
 * Runs one capturable map point (a village or the castle): it tracks which player owns it, hands
 * ownership over through a networked RPC when a catch finishes, and then applies that point's
 * effects to the new owner. Those effects can be periodic wood mining, extra max mana, percentage
 * damage/life/speed bonuses, or a crew of worker units that chop trees and bring the wood back.
 * OnLateLoad builds the ground catch ring and the floating icon linker and then runs an initial
 * setCatched. Each frame, Update drives the mining timer, a once-a-second unit sphere scan and the
 * catch progress. Upgrades raise the level, catch time and worker count on every client through an
 * RPC.
 */
using UnityEngine;

[System.Serializable]
public class VillageMain : LocalizationSystem {
    // worker spawn
    public bool    workersPoint = false;
    public int     workersCount = 0;
    /// <summary>
    /// Copied from workersCount in OnLateLoad, after any online-mode reset has been applied.
    /// </summary>
    private int    workersCountStart = 0;
    public VillageWorker[] workers;
    public int     workersMaxWood;
    public StorageUnit workersUnit;

    public WorkerTree[] workerPlaces;

    // level & upgrade settings
    public int level = 1;
    public int maxUpgrade;
    public bool canUpgrade;

    // strategy point & time for catch
    public bool strategyPoint;
    public bool strategyPointHigh;
    public float timeToCatch = 5;
    /// <summary>
    /// Base catch time saved in OnLateLoad; updateTimeToCatch multiplies it by level, so a base of
    /// 5 gives 15 at level 3.
    /// </summary>
    private float startTimeToCatch = 0;
    public float platformSize = 0;

    // other
    public VillageType type;
    public int playerId = 0;
    /// <summary>
    /// Previous owner, kept so setCatchedRPC can disable path switchers for that player before
    /// enabling them for the new one.
    /// </summary>
    public float lastPlayerId = 0;
    private float catchTime = 0;
    public int playerIdToCatch = 0;
    private bool catchingInProgress = false;

    // Spheres
    private float lastTimeCheckSphere = 0;

    // unit point
    public bool unitPoint;
    public Transform unitPosition;
    public StorageUnit[] unitsToBuild;
    public BuildingPlace[] buildingPlaces;

    // mana
    public bool manaPoint;
    public int miningMaxMana = 50;

    // point wood
    public float  miningTime = 10; // period for mining in seconds
    // current value of mined wood
    public PlayerResources miningValue;
    public PlayerResources miningValueCurrent;

    /// <summary>
    /// Absolute Time.time of the next mining tick; at 0 the first Update fires a tick at once.
    /// </summary>
    private float miningTimeCurrent = 0;

    // point life
    public bool damagePoint;
    public float damage = 0;

    // village 2.0
    public bool lifesPoint;
    public float lifes = 0;
    public bool speedPoint;
    public float speed = 0;

    // viillage strings
    public string villageIcon = "woodBig";
    public string villageIconBig = "VI-SawmillVillage";

    // linkers
    public PlayerMain playerMain;
    public LinkerVillageIcon linker;
    private LinkerVillageCatch linkerPoint;

    // progress
    private bool checkProgress = false;


    public string setTutorialTag = string.Empty;

    public NeutralBot onCatchTriggerBot;

    public PathSwitcher[] pathSwitchersEnableOnCatch;

    public SFXEvent sfxOnCatch;

    public MaterialChanger materialChanger;

    /// <summary>
    /// Set when this client sends setCatchedRPC and cleared when the RPC runs, so repeated
    /// setCatched calls send only one RPC.
    /// </summary>
    private bool catchInProgress = false;

    #region Private methods

    /// <summary>
    /// Picks uniformly among eligible trees in two passes: the first counts the trees canCatch
    /// accepts, and the second returns the chosen-th one. Example: three eligible trees with chosen
    /// = 1 return the second eligible tree in array order. Null slots are skipped in both passes.
    /// </summary>
    private WorkerTree getGoodWorkerTreeRandom(UnitMain unitMain) {
        int  countGood = 0;
        for (int i = 0; i < workerPlaces.Length; i++)
            if (workerPlaces[i] != null && workerPlaces[i].canCatch(unitMain))
                countGood++;

        if (countGood == 0)return null;

        // The integer Random.Range excludes its upper bound, so chosen lies in 0..countGood-1 and
        // always matches one eligible tree.
        int chosen = Random.Range(0, countGood);
        countGood = 0;

        for (int i = 0; i < workerPlaces.Length; i++) {
            if (workerPlaces[i] == null) continue;
            if (workerPlaces[i].canCatch(unitMain)) {
                if (chosen == countGood) {
                    return workerPlaces[i];
                }
                countGood++;
            }
        }

        return null;
    }

    public virtual WorkerTree getWorkerPoint(UnitMain unitMain) {
        if (workerPlaces != null) {
            WorkerTree tree = getGoodWorkerTreeRandom(unitMain);
            if (tree != null) return tree;
        }
        return null;
    }

    /// <summary>
    /// Returns the load carried by the worker slot bound to this unit, or 0 if no slot holds it.
    /// </summary>
    public virtual float getWorkerCurrentWood(UnitMain unitMain) {

        if (workers == null)return 0;

        foreach (VillageWorker vw in workers) {
            if (vw.unitMain == unitMain) {
                return vw.woodCurrent;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds chopped wood to the matching worker's load. It returns true to keep chopping and false
    /// once the load reaches woodMax, which clamps the load. An unmatched unit also gets true.
    /// </summary>
    public virtual bool workerHit(UnitMain unitMain, float value){
        if (workers == null || (workers != null && workers.Length == 0))return false;

        foreach (VillageWorker vw in workers) {

            if (vw == null)continue;
            if (vw.unitMain == unitMain) {
                vw.woodCurrent += value;
                if (vw.woodCurrent >= vw.woodMax) {
                    vw.woodCurrent = vw.woodMax;
                    return false;
                }
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Called when a worker delivers its wood: the carried amount goes into the owner's resources,
    /// the load resets and the worker's orders stop.
    /// </summary>
    public virtual void onWorkerSet(UnitMain unitMain) {
        if (workers == null || (workers != null && workers.Length == 0)) resetWorkers();

        foreach (VillageWorker vw in workers) {
            if (vw.unitMain == unitMain) {
                // In skirmish, bot owners get their load multiplied by the bot bonus and truncated
                // to int; for example 7 wood with a bonus of 1.5 yields 10.
                if (NetworkSolutionView.skirmishMode && Players.isBot(playerId) && MEService.InstanceExtension.bot.bonusk > 0)
                    playerMain.resources.mining(new PlayerResources((int)(vw.woodCurrent * MEService.InstanceExtension.bot.bonusk), 0, 0, 0, 0));
                else
                    playerMain.resources.mining(new PlayerResources((int)vw.woodCurrent, 0, 0, 0, 0));
                vw.woodCurrent = 0;
                unitMain.unitMover.orders.stopWorker();
                break;
            }
        }
    }
    #endregion

    #region updateWorkers/addWorker

    /// <summary>
    /// Respawns any worker whose unit is missing or being destroyed, skipping slots whose creation
    /// is still in progress so one slot never spawns twice.
    /// </summary>
    public virtual void updateWorkers(){
        if (workers == null || (workers != null && workers.Length == 0)) resetWorkers();

        // Workers spawn through the owner's main building, so nothing happens without one.
        if (playerMain == null || playerMain.getBuildingMain() == null) return;


        foreach (VillageWorker vw in workers) {
            if (vw == null) continue;

            if (!vw.creating) {
                if (vw.unitMain == null ||
                    vw.unitMain != null && vw.unitMain.destroing
                   ) {

                    vw.unitMain = null;
                    vw.create(this, playerMain.getBuildingMain(), unitPosition, workersMaxWood, workersUnit);
                }
            }
        }
    }

    /// <summary>
    /// Binds an externally supplied unit to the first slot with no unit; when every slot is full,
    /// the unit is not bound.
    /// </summary>
    public virtual void addWorker(UnitMain unitMain) {
        if (workers == null || (workers != null && workers.Length == 0)) resetWorkers();

        foreach (VillageWorker vw in workers) {
            if (vw == null) continue;

            if (vw.unitMain == null) {
                vw.init(unitMain, this, 10);
                // initAfter runs only when the unit has a mover, because the worker's orders live
                // there.
                if (vw.unitMain != null && vw.unitMain.unitMover != null) vw.initAfter(this);
                break;
            }
        }

    }
    #endregion

    #region Workers

    public virtual void resetWorkers() {
        resetWorkersDo();
    }

    /// <summary>
    /// Frees the dead unit's slot and releases the tree it was working on, so the tree can be
    /// caught by another worker.
    /// </summary>
    public virtual void onWorkerDie(UnitMain unitMain) {
        foreach (VillageWorker vw in workers) {
            if (vw == null)   continue;

            if (vw.unitMain != null && vw.unitMain == unitMain) {
                if (vw.unitMain.unitMover.orders.currentWorkerTree != null) vw.unitMain.unitMover.orders.currentWorkerTree.resetWorker();
                vw.unitMain = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds the worker crew from scratch, but only for a worker point with an owner, a spawn
    /// position and an owner building. Otherwise the existing array is left untouched.
    /// </summary>
    private void resetWorkersDo() {
        if (workersPoint) {
            if (playerId > 0 && unitPosition != null && playerMain != null && playerMain.getBuildingMain() != null) {
                int i = 0;

                if (workers != null) {
                    for (int j = 0; j < workers.Length; j++) {
                        // Existing worker units are destroyed before the array is replaced, so old
                        // units do not linger once their slot is gone.
                        if (workers[j] != null && workers[j].unitMain != null) workers[j].unitMain.destroy(false);
                        workers[j] = null;
                    }
                }

                // The castle always gets five workers, whatever its level.
                if (type == VillageType.Castle) workersCount = 5;
                workers = new VillageWorker[workersCount];

                for (i = 0; i < workersCount; i++) {
                    workers[i] = new VillageWorker();
                    workers[i].create(this, playerMain.getBuildingMain(), unitPosition, workersMaxWood, workersUnit);
                }

            }
        }
    }
    #endregion

    #region Start
    /// <summary>
    /// Fetches the tower places and worker trees that the path system links to this point, and
    /// subscribes to late load; OnDisable removes that subscription.
    /// </summary>
    public override void OnEnable() {

        sfxOnCatch = GetComponent(typeof(SFXEvent)) as SFXEvent;

        if (PathPoints._pathPoints != null) {
            buildingPlaces      = PathPoints._pathPoints.getTowers(this);
            workerPlaces        = PathPoints._pathPoints.getWorkerTrees(this);
        }
        GlobalEventsExt.OnLateLoad += this.OnLateLoad;
    }

    public override void OnDisable() {
        GlobalEventsExt.OnLateLoad -= this.OnLateLoad;
    }

    public override void OnLateLoad() {
        if (Device.isSlow()) {
            foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem)))
                ps.gameObject.SetActive(false);
        }

        // Online matches reset the level and worker count; a neutral village also drops its owner
        // and catcher.
        if (NetworkSolutionView.onlineMode) {
            level = 1;
            workersCount = 1;
            if (type == VillageType.Castle) workersCount = 5;
            if (type == VillageType.Village) {
                playerId = 0;
                lastPlayerId = 0;
                playerIdToCatch = 0;
                if (workersPoint) timeToCatch = 5;
            }
        }

        workersCountStart = workersCount;

        if (type != VillageType.Castle) {
            // local object effect catch on line
            GameObject go = null;
            // The catch ring is parented to the village and offset down by the village's own local
            // height, then raised by 0.1.
            go = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/VillagePoint") as GameObject,
                              transform.position, Quaternion.identity);
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x,
                          -transform.localPosition.y + 0.1f,
                          go.transform.localPosition.z);

            go.transform.localScale = Vector3.one;

            linkerPoint = go.GetComponent(typeof(LinkerVillageCatch)) as LinkerVillageCatch;
            linkerPoint.setSize(platformSize);

            // local object on panel
            go = (GameObject)Instantiate(Resources.Load("Prefabs/Path/VillageIcon") as GameObject,
                              transform.position, Quaternion.Euler(-90, 0, 0));
            go.transform.parent = App.barsPanel3D;
            Destroy(go.GetComponent(typeof(UIPanel)) as UIPanel);
            go.transform.position = transform.position + new Vector3(0, 20, 0);
            go.transform.localScale = Vector3.one;

            linker = go.GetComponent(typeof(LinkerVillageIcon)) as LinkerVillageIcon;
            linker.onCatch      = onCatch;
            linker.onStartCatch = onStartCatch;

            linker.init(canUpgrade);
            // set progress bars

            string sign = "+";
            checkProgress = false;
            // A mining point shows its wood yield and a timed progress bar.
            if (miningTime > 0) {
                checkProgress = true;
                linker.setCost(miningValue.wood);
            }

            // Each bonus type that follows overwrites the cost label with a signed percentage and
            // turns the progress bar off, so the last enabled type is the one shown.
            if (damagePoint) {
                if (damage < 0) sign = "-";
                linker.setCost(sign + Mathf.Abs(damage).ToString() + "%");
                checkProgress = false;
            }

            if (lifesPoint) {
                if (lifes < 0) sign = "-";
                linker.setCost(sign + Mathf.Abs(lifes).ToString() + "%");
                checkProgress = false;
            }

            if (speedPoint) {
                if (speed < 0) sign = "-";
                linker.setCost(sign + Mathf.Abs(speed).ToString() + "%");
                checkProgress = false;
            }


            // reciver(functions)
            linker.setReceiver(gameObject);

            if (!string.IsNullOrEmpty(setTutorialTag)) linker.setReceiverTag(setTutorialTag);

            // icon
            linker.setIcon(villageIcon);
            linker.setLevel(level);

            go = null;
        }

        // Captured after the online-mode reset, so upgrades scale the catch time from the reset
        // value.
        startTimeToCatch = timeToCatch;

        // Resolves the initial owner, which for example makes a pre-owned castle send its catch
        // RPC.
        setCatched();

        miningValue.start();
    }
    #endregion

    #region Upgrades

    /// <summary>
    /// maxUpgrade 0 means no level cap. Below the cap, only the local owner of an upgradable point
    /// sees upgrades.
    /// </summary>
    public virtual bool hasUpgrades() {
        return (level >= maxUpgrade && maxUpgrade > 0) ? false :
            App.playerId == playerId && canUpgrade;
    }

    public virtual int getUpgradeCost() {
        // Level 1 costs 300 and higher levels cost 300 + 100·level, so level 2 costs 500 and level
        // 3 costs 600.
        return (level == 1) ? 300 : 300 + level * 100;
    }

    public virtual int getUpgradeValue() {
        return getUpgradeValue(level, workersCount);
    }

    // for calculate from different village levels from point map
    public virtual int getUpgradeValue(int level) {
        return getUpgradeValue(level, workersCount);
    }

    /// <summary>
    /// Worker count never drops on upgrade: it is the larger of the current count and the level,
    /// except that level 1 contributes 0. Example: level 3 with 2 workers gives 3, and with 4
    /// workers gives 4.
    /// </summary>
    public virtual int getUpgradeValue(int level, int workersCount) {
        int workerValue = 1 * level;
        if (level == 1) 
            workerValue = 0;
        return (workersCount > workerValue) ? workersCount : workerValue;
    }

    public virtual bool checkUpgradeVillage() {
        return canUpgrade && playerMain != null &&
            playerMain.resources.wood >= getUpgradeCost() &&
            (level < maxUpgrade || maxUpgrade == 0);
    }

    /// <summary>
    /// Wood is spent only on the calling client; every client, including the caller, then applies
    /// the level change through the RPC.
    /// </summary>
    public virtual bool upgradeVillage() {
        if (canUpgrade && playerMain.resources.wood >= getUpgradeCost()) {
            if (level < maxUpgrade || maxUpgrade == 0) {
                playerMain.resources.spent(getUpgradeCost(),
                    PlayerResources.ResourceType.Wood);
                NSView.RPC(this as MonoBehaviour, new System.Action(upgradeVillageRPC).Method, NSTargets.All, new object[0]);
                return true;
            }
        }
        return false;
    }

    [RPC]
    // main upgrade function used in RPC
    public virtual void upgradeVillageRPC() {
        level++;
        updateTimeToCatch();

        if (type == VillageType.Castle) workersCount = 5;
        else workersCount = getUpgradeValue(level, workersCount);

        VillageWorker[] oldWorkers = (VillageWorker[])workers.Clone();

        workers = new VillageWorker[workersCount];
        int j = 0;

        foreach (VillageWorker vw in oldWorkers) {
            if (oldWorkers[j] != null) {
                workers[j] = oldWorkers[j];
                workers[j].unitMain = oldWorkers[j].unitMain;
                j++;
            }
        }

        for (; workers.Length > j; j++) {
            workers[j] = new VillageWorker();
        }

        updateWorkers();

        updateVillageInfo();
    }

    private void updateTimeToCatch() {
        timeToCatch = startTimeToCatch * level;
    }

    /// <summary>
    /// Resolves a pending catch. First it ends the catch display on every linked tower. It then
    /// returns early when there is nothing to change: no catcher on a neutral point, no catcher on
    /// a village, or the catcher already owns the point.
    /// </summary>
    public virtual void setCatched() {
        foreach (BuildingPlace bp in getTowersPoints()) {
            if (bp != null)
                bp.onEndCatch(playerIdToCatch);
        }
        
        if (playerIdToCatch ==  0 && playerId == 0)return;
        if (playerIdToCatch ==  0 && type != VillageType.Castle)return;
        if (playerIdToCatch == playerId)return;
        // A castle with an owner is always re-caught by that owner, which skips the bonus removal
        // below.
        if (type == VillageType.Castle && playerId > 0) playerIdToCatch = playerId;

        // Strips the old owner's mana and bonus effects before ownership moves.
        if (playerIdToCatch > 0 && playerId > 0 && playerId != playerIdToCatch) {
            if (manaPoint)      Players.getMain(playerId).removeMaxMana(miningMaxMana);
            if (damagePoint)    Players.getMain(playerId).removeVillage(SpecialKey.Damage);
            if (lifesPoint)     Players.getMain(playerId).removeVillage(SpecialKey.Lifes);
            if (speedPoint)     Players.getMain(playerId).removeVillage(SpecialKey.Speed);
        }

        // Only the catching player's client sends the RPC, so every other client clears its flag
        // and waits.
        if (NetworkSolutionMain.isMe(playerIdToCatch) == false) {
            catchInProgress = false;
            return;
        }

        if (catchInProgress)return;

        catchInProgress = true;
        NSView.RPC(this as MonoBehaviour, new System.Action<int>(setCatchedRPC).Method, NSTargets.All, new object[] { playerIdToCatch });
    }

    [RPC]
    public virtual void setCatchedRPC(int playerId) {
        if(sfxOnCatch != null)
            sfxOnCatch.Play();

        if (pathSwitchersEnableOnCatch != null && pathSwitchersEnableOnCatch.Length > 0) {
            foreach (PathSwitcher pathSwitcher in pathSwitchersEnableOnCatch) {
                if (pathSwitcher != null) {
                    pathSwitcher.switchElement(0);
                    pathSwitcher.disableSwitcherFor((int)lastPlayerId);
                    pathSwitcher.enableSwitcherFor(playerId);
                }
            }
        }

        updateVillageInfo();

        this.playerId = playerId;
        playerIdToCatch = this.playerId;

        playerMain = Players.getMain(this.playerId);

        if (workersPoint)
            resetWorkers();

        // Moves the point onto the new owner's buildings layer.
        gameObject.layer = (int)Players.getBuildingsLayerMask(this.playerId);


        if (Players.isBot(this.playerId) && App.computerBotMain) {
            App.computerBotMain.onCatchPoint(this);
        }

        // Mining yield is the base value adjusted by the new owner's castle or village wood skill.
        if (miningTime > 0)
            if (type == VillageType.Castle)
                miningValueCurrent = Skills.getValue(this.playerId, "castle.point.wood", miningValue, SkillType.Plus);
            else
                miningValueCurrent = Skills.getValue(this.playerId, "village.point.wood", miningValue, SkillType.Plus);


        materialChanger.catchBuilding(this.playerId);
        materialChanger.onCatch(this.playerId);
        materialChanger.change(this.playerId);
        lastPlayerId = this.playerId;

        showHideBuildingZones();

        if (manaPoint) playerMain.addMaxMana(miningMaxMana);
        if (damagePoint) playerMain.addVillage(SpecialKey.Damage, damage);
        if (lifesPoint) playerMain.addVillage(SpecialKey.Lifes, lifes);
        if (speedPoint) playerMain.addVillage(SpecialKey.Speed, speed);

        if (type != VillageType.Castle) {
            GlobalEvents.OnPointCatched(this.playerId);

            if(onCatchTriggerBot != null){
                onCatchTriggerBot.SetPlayerId(this.playerId);
                onCatchTriggerBot.OnTrigger();
            }

            Effect.play(EffectStyle.VillageCatch, gameObject, this.playerId);
            linkerPoint.setColor(this.playerId);
        } else {

            // The castle has no catch ring, so only its towers are notified of the finished catch.
            foreach (BuildingPlace bp in getTowersPoints())
                if (bp)
                    bp.onEndCatch(this.playerId);
        }
        catchInProgress = false;
    }

    [System.Serializable]
    public enum SpecialKey {
        Damage,
        Lifes,
        Speed
    }

    #endregion

    #region Show & Close Windows

    public virtual void onVillageWindowClose() {
        App.Show3DPanel();
        linker.show(miningTime);
    }

    // called after mouse over or mouse click event via delegates in linker
    public virtual void showVillageWindow(GameObject castObject) {
        PlayerMain pm = playerMain;
        if (pm != App.playerMain) pm = Players.getMain(App.playerId);
        if (pm == null) return;

        App.Hide3DPanel();
        linker.hide();
        StartCoroutine(pm.showVillageWindow(this));
    }

    public virtual void updateVillageInfo() {
        Players.getMain(App.playerId).updateVillageInfo(this);
        if (linker != null) linker.setLevel(level);
    }

    #endregion

    #region Town building and zones

    public virtual void showHideBuildingZones(){
        foreach (BuildingPlace bp in getTowersPoints()) {
            if(bp)
                bp.onCatch(playerId);
        }
        updateVillageInfo();
    }

	#endregion

    #region Spheres

    public virtual void checkSphere() {
        if (linker == null) return;
        linker.clearPlayers(playerId);

        // Counts nearby units by owner within the platform radius; workers and environment-neutral
        // building units are ignored.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, platformSize, App.getUnitsLayer());
        UnitInstance unitInstance;
        foreach (Collider hitCollider in hitColliders) {
            unitInstance = hitCollider.GetComponent(typeof(UnitInstance)) as UnitInstance;
            if (unitInstance != null && unitInstance.isWorker() == false) {
                if ((unitInstance.getBuildingUnit() == null) || (unitInstance.getBuildingUnit() != null && !unitInstance.getBuildingUnit().envNeutral))
                    if (linker != null) linker.addPlayer(unitInstance.getOwner());
            }
        }
    }

	#endregion

    #region Other functions

    /// <summary>
    /// Returns an array the same length as every building place under the tower container, holding
    /// only this village's places. Other slots stay null, so callers check each entry.
    /// </summary>
    public virtual Component[] getTowersPoints(){

        Component[] towers  = PathPoints._pathPoints.insTowersContainer.GetComponentsInChildren(typeof(BuildingPlace));
        Component[] points  = new Component[towers.Length];

        int i = 0;
        foreach(BuildingPlace bp in towers){
            if (bp && this == bp.villageMain)
                points[i] = bp;
            i++;
        }
        return points;
    }

    #endregion

    public override void Update() {
        if (!Application.isPlaying) return;

        // mining and push resource timer for refresh
        if (Time.time  > miningTimeCurrent) {
            if (miningTime > 0) {
                miningTimeCurrent = Time.time + miningTime;
                if (linker != null) linker.onMining();
                if (playerId > 0 && playerMain)
                    playerMain.resources.mining(miningValueCurrent);

                if (App.isMe(playerId) == false && App.computerBotMain)
                    App.computerBotMain.pointsToBuild(PathPoints._pathPoints.insTowersContainer.GetComponentsInChildren(typeof(BuildingPlace)));
            }
        }

        if (linker != null && checkProgress)
            linker.setMiningProgress(miningTime, miningTimeCurrent);

        // The castle has no catch ring or icon, so sphere checks and catch progress apply only to
        // villages.
        if (type == VillageType.Castle)return;

        // villlages find players & checkprogress
        if (linker == null) return;

        // Throttled to one physics overlap per second.
        if (Time.time > lastTimeCheckSphere) {
            lastTimeCheckSphere = Time.time + 1f;
            checkSphere();
        }

        linker.checkProgress(timeToCatch);

        // push village info
        if (playerMain != null) playerMain.updateVillageInfoUpdate(this);
    }

    #region Events
    /// <summary>
    /// Linker callback when the catch progress completes for a player.
    /// </summary>
    public override void onCatch(int playerId) {
        playerIdToCatch = playerId;
        setCatched();
    }

    public override void onStartCatch(int playerId) {
        foreach (BuildingPlace bp in getTowersPoints()) {
            if(bp)
                bp.onStartCatch(playerId);
        }
    }
    #endregion
}
