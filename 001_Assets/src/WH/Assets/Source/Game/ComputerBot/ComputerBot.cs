/// <summary>
/// Drives a computer-controlled player by holding one current decision at a time and replacing it
/// on a timer or when a caller offers a newer one. Init wires the bot to its players, building and
/// castle, gathers the map's villages and switchers from the PathPoints singleton, and picks the
/// starting unit set and build flag. Update does nothing until Init has run. After that, each frame
/// ages currentDecision, and once its timeout passes, reset advances index and copies
/// currentTempDecision into a fresh decision. doDecision lets a caller install its own decision
/// when its index differs.
/// </summary>
[System.Serializable]
public class ComputerBot : MonoBehaviourExt
{
	public int playerId;

	public bool armyDefaultCanBuild;

	public VillageMain castle;

	public PlayerMain playerMain;

	public PlayerMain playerMainEnemy;

	public BuildingMain buildingMain;

	public PathPoints pathPoints;

	public VillageMain[] villages;

	public VillageMain[] myVillages;

	public PathSwitcher[] switchers;

	public PathSwitcher[] mySwitchers;

	[UnityEngine.SerializeField()]
	public ComputerBotDecision currentDecision;

	[UnityEngine.SerializeField()]
	public ComputerBotDecision currentTempDecision;

	/// <summary>
	/// Id of the decision in currentDecision. It starts at -1 so the first reset produces index 0,
	/// and doDecision compares against it.
	/// </summary>
	int index;

	public int difficulty;

	public int level;

	public StorageUnit[] units;

	public System.Collections.Generic.List<UnitMain> myUnits;

	public System.Collections.Generic.List<UnitMain> enemyUnits;

	public System.Collections.Generic.List<BuildingMain> enemyTowers;

	/// <summary>
	/// Set only at the end of Init. Update returns early until then, so no decision ages before the
	/// bot has its players and path data.
	/// </summary>
	bool botInited;

	public ComputerBot() : base()
	{
		this.index = -1;
		this.myUnits = new System.Collections.Generic.List<UnitMain>();
		this.enemyUnits = new System.Collections.Generic.List<UnitMain>();
		this.enemyTowers = new System.Collections.Generic.List<BuildingMain>();
	}

	/// <summary>
	/// Reads difficulty to pick units, so it uses whatever difficulty holds when Init is called,
	/// which depends on whether Start has run yet. Only switchers are filtered here; myVillages
	/// stays unset until collectVillages is called.
	/// </summary>
	public virtual new void Init(PlayerMain playerMain, PlayerMain playerMainEnemy, BuildingMain buildingMain, VillageMain castle)
	{
		this.playerMainEnemy = playerMainEnemy;
		this.playerMain = playerMain;
		this.buildingMain = buildingMain;
		this.castle = castle;
		this.playerId = this.playerMain.playerId;
		this.pathPoints = PathPoints._pathPoints;
		this.villages = this.pathPoints.getVillages();
		this.switchers = this.pathPoints.getSwitchers();
		this.collectSwitchers();
		// Skirmish takes precedence over the player id. Otherwise player 1 uses the player-side
		// tables and every other id the standard ones, both keyed by difficulty.
		if (NetworkSolutionView.skirmishMode)
		{
			this.units = LevelStartConditions.getSkirmishUnits();
			this.armyDefaultCanBuild = LevelStartConditions.getSkirmishArmyBuild();
		}
		else if (this.playerId == 1)
		{
			this.units = LevelStartConditions.getUnitsPlayer(this.difficulty);
			this.armyDefaultCanBuild = LevelStartConditions.getDefaultArmyBuildPlayer(this.difficulty);
		}
		else
		{
			this.units = LevelStartConditions.getUnits(this.difficulty);
			this.armyDefaultCanBuild = LevelStartConditions.getDefaultArmyBuild(this.difficulty);
		}
		this.botInited = true;
	}

	public virtual new void Start()
	{
		// Skirmish pins difficulty 3 and level 35. Otherwise stored preferences are used,
		// defaulting to difficulty 0 and level 1 when unset.
		if (NetworkSolutionView.skirmishMode)
		{
			this.difficulty = 3;
			this.level = 35;
		}
		else
		{
			this.difficulty = PlayerPrefsExt.GetInt("LevelDifficulty", 0);
			this.level = PlayerPrefsExt.GetInt("LastLevel", 1);
		}
	}

	public virtual new void reset()
	{
		// Advances the index before copying so the new decision carries the new id, e.g. index 4
		// becomes 5 and currentDecision.index is 5.
		int nextIndex = this.index + 1;
		this.index = nextIndex;
		this.createDecision(nextIndex, this.currentTempDecision);
	}

	public virtual new void Update()
	{
		if (!this.botInited)
		{
			return;
		}
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.currentDecision, null))
		{
			this.currentDecision.time = this.currentDecision.time + UnityEngine.Time.deltaTime;
			// copyDecision never sets a timeout, so a fresh decision arrives with 0 and is given a
			// 0.5 second default here.
			if (this.currentDecision.timeout == 0)
			{
				this.currentDecision.timeout = 0.5f;
			}
			// Once time exceeds timeout, reset replaces the decision with a copy whose time starts
			// again at 0. With the default timeout the bot re-decides roughly every half second.
			if (this.currentDecision.time > this.currentDecision.timeout)
			{
				this.reset();
			}
		}
	}

	public virtual new float getMyUnitsK()
	{
		return this.getUnitsK(this.myUnits);
	}

	public virtual new float getEnemyUnitsK()
	{
		return this.getUnitsK(this.enemyUnits);
	}

	/// <summary>
	/// Sums unitK over the list, skipping entries that are null or destroyed, since the Unity
	/// object test fails for both. A null or empty list gives 0.
	/// </summary>
	float getUnitsK(System.Collections.Generic.List<UnitMain> list)
	{
		float returnVal;
		float summ;
		UnitMain unit;
		System.Collections.IEnumerator enumerator;
		summ = 0f;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(list, null))
		{
			returnVal = summ;
		}
		else
		{
			unit = null;
			enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(list);
			while (enumerator.MoveNext())
			{
				unit = (UnitMain)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(UnitMain));
				if (unit)
				{
					summ = summ + unit.unit.unitK;
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, unit);
				}
			}
			returnVal = summ;
		}
		return returnVal;
	}

	public virtual new int doDecision(ComputerBotArmy dec)
	{
		// Installs the caller's decision only when its index differs from the current one and it
		// supplies a temp decision. The returned index lets the caller see whether its decision is
		// the one now active.
		if (this.index != dec.decisionIndex && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(dec.tempDecision, null))
		{
			this.createDecision(dec.decisionIndex, dec.tempDecision);
		}
		return this.index;
	}

	void createDecision(int decisionIndex, ComputerBotDecision tempDecision)
	{
		this.index = decisionIndex;
		// index is assigned first because copyDecision stamps this.index onto the copy.
		this.currentDecision = this.copyDecision(tempDecision);
	}

	public virtual new ComputerBotDecision copyDecision(ComputerBotDecision tempDecision)
	{
		ComputerBotDecision decision = new ComputerBotDecision();
		// Resources come from the player rather than from tempDecision, so canDo weighs the
		// player's wood against the copied cost.
		decision.resources = this.playerMain.resources;
		decision.resources.defaultLevel = 0;
		decision.time = 0f;
		decision.cost = tempDecision.cost;
		decision.prior = tempDecision.prior;
		decision.@event = tempDecision.@event;
		decision.unitObject = tempDecision.unitObject;
		decision.target = tempDecision.target;
		decision.branch = tempDecision.branch;
		decision.type = tempDecision.type;
		decision.cmd = tempDecision.cmd;
		decision.unitBranch = tempDecision.unitBranch;
		decision.upgradeUnitIndex = tempDecision.upgradeUnitIndex;
		decision.buttonIndex = tempDecision.buttonIndex;
		decision.unitGroup = tempDecision.unitGroup;
		decision.index = this.index;
		return decision;
	}

	/// <summary>
	/// Turns val as a share of to into a percentage clamped to 10..90 and rounded. For example, 3
	/// of 4 gives 75, 1 of 20 gives 5 raised to 10, and 19 of 20 gives 95 cut to 90. With to = 0
	/// the float division yields infinity or NaN, which the negated comparisons turn into 90 for
	/// positive val and 10 otherwise.
	/// </summary>
	public static int CalcPrior(int val, int from, int to)
	{
		int returnVal;
		float prior;
		returnVal = 0;
		prior = val * 100f / to;
		if (!(prior >= 10f))
		{
			prior = 10f;
		}
		if (!(prior <= 90f))
		{
			prior = 90f;
		}
		returnVal = UnityEngine.Mathf.RoundToInt(prior);
		return returnVal;
	}

	public virtual new void collectVillages()
	{
		int i;
		VillageMain village;
		VillageMain[] ownVillages;
		System.Collections.IEnumerator enumerator;
		i = 0;
		village = null;
		enumerator = this.villages.GetEnumerator();
		while (enumerator.MoveNext())
		{
			village = (VillageMain)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(VillageMain));
			if (village && village.playerId == this.playerId)
			{
				i++;
			}
		}
		// Two passes: the first counts owned villages and the second fills them. One extra slot
		// keeps the castle last, e.g. two owned villages give [v1, v2, castle].
		ownVillages = new VillageMain[i + 1];
		i = 0;
		enumerator = this.villages.GetEnumerator();
		while (enumerator.MoveNext())
		{
			village = (VillageMain)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(VillageMain));
			if (village && village.playerId == this.playerId)
			{
				ownVillages[i] = village;
				i++;
			}
		}
		ownVillages[i] = this.castle;
		this.myVillages = ownVillages;
	}

	public virtual new void collectSwitchers()
	{
		int i;
		PathSwitcher switcher;
		PathSwitcher[] ownSwitchers;
		System.Collections.IEnumerator enumerator;
		i = 0;
		switcher = null;
		enumerator = this.switchers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			switcher = (PathSwitcher)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(PathSwitcher));
			if (switcher && switcher.playerId == this.playerId)
			{
				i++;
			}
		}
		// Same count-then-fill as collectVillages but with no extra slot, so a player owning no
		// switchers gets an empty array.
		ownSwitchers = new PathSwitcher[i];
		i = 0;
		enumerator = this.switchers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			switcher = (PathSwitcher)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(PathSwitcher));
			if (switcher && switcher.playerId == this.playerId)
			{
				ownSwitchers[i] = switcher;
				i++;
			}
		}
		this.mySwitchers = ownSwitchers;
	}

	// Overridden by each kind of bot (army, finance, special, switcher, trebuchet).
	public virtual bool DoDecision()
	{
		return false;
	}

	public virtual int GetDecisionPrior()
	{
		return 0;
	}
}
