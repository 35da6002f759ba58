/*
 * Holds one player's wood, gold, gems, mana and level, with arithmetic for adding, spending,
 * comparing and subtracting resource sets. Before start() runs, the setters also write the
 * default* fields, so values set in a constructor survive the lazy start() that the first getter
 * read triggers. Changes funnel into update(), which writes to PlayerPrefsExt only for an instance
 * marked with setMain() and only while updates are enabled. stopUpdate() and startUpdate() bracket
 * multi-field changes so the save runs after all fields are set rather than after each one.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerResources
{
	[Serializable]
	public enum ResourceType
	{
		Wood = 0,
		Mana = 1,
		Gold = 2,
		Gems = 3,
	}

	public int defaultWood;

	public int defaultGold;

	public int defaultGems;

	public int defaultMana;

	public int defaultLevel;

	[HideInInspector]
	public bool bot;

	private int __wood;

	private int _gold;

	private int _gems;

	private int _mana;

	private int _manaMax;

	private int _woodMax;

	/// <summary>
	/// Set only by start(); the constructors leave it false, so the first getter read or arithmetic
	/// call still runs start().
	/// </summary>
	private bool _initedClass;

	private bool mainResources;

	private bool updateState;

	private bool constructed;

	public virtual int level
	{
		get
		{
			return defaultLevel;
		}
		set
		{
			defaultLevel = value;
			update();
		}
	}

	public virtual int wood
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _wood;
		}
		// Before init the value also becomes the default; after init it is capped at woodMax when
		// woodMax is positive, e.g. woodMax 100 and value 130 store 100. Negative values are not
		// raised to zero.
		set
		{
			if (!inited())
			{
				defaultWood = value;
			}
			else if (woodMax > 0)
			{
				if (value > woodMax)
				{
					value = woodMax;
				}
			}
			_wood = value;
			update();
		}
	}

	public virtual int gold
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _gold;
		}
		set
		{
			if (!inited())
			{
				defaultGold = value;
			}
			_gold = value;
			update();
		}
	}

	public virtual int gems
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _gems;
		}
		set
		{
			if (!inited())
			{
				defaultGems = value;
			}
			_gems = value;
			update();
		}
	}

	public virtual int mana
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _mana;
		}
		set
		{
			if (!inited())
			{
				defaultMana = value;
			}
			_mana = value;
			update();
		}
	}

	public virtual int manaMax
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _manaMax;
		}
		set
		{
			_manaMax = value;
		}
	}

	public virtual int woodMax
	{
		get
		{
			if (!inited())
			{
				start();
			}
			return _woodMax;
		}
		set
		{
			_woodMax = value;
		}
	}

	private int _wood
	{
		get
		{
			return __wood;
		}
		set
		{
			__wood = value;
		}
	}

	public PlayerResources(int wood, int mana, int gold, int gems, int level)
	{
		if (constructed)
		{
		}
		else
		{
			constructed = true;
		}
		// Disables saving during the field writes below; startUpdate() then runs a single
		// update().
		stopUpdate();
		this.wood = wood;
		this.gold = gold;
		this.gems = gems;
		this.mana = mana;
		defaultLevel = level;
		startUpdate();
		inited();
	}

	public PlayerResources(PlayerResources res)
	{
		if (constructed)
		{
		}
		else
		{
			constructed = true;
		}
		stopUpdate();
		// Reading res.wood runs res.start() when res is not yet inited, which reloads res from its
		// own defaults.
		wood = res.wood;
		gold = res.gold;
		gems = res.gems;
		mana = res.mana;
		woodMax = res.woodMax;
		defaultLevel = res.level;
		startUpdate();
		inited();
	}

	public PlayerResources()
	{
		if (constructed)
		{
		}
		else
		{
			constructed = true;
		}
		stopUpdate();
		wood = defaultWood;
		gold = defaultGold;
		gems = defaultGems;
		mana = defaultMana;
		startUpdate();
		inited();
	}

	private void stopUpdate()
	{
		updateState = false;
	}

	private void startUpdate()
	{
		updateState = true;
		update();
	}

	/// <summary>
	/// Gives cost1 minus cost2 for each resource, starting from a fresh instance whose defaults are
	/// all zero, e.g. wood 10 and 4 gives 6. The result can be negative, and level is not taken
	/// into account.
	/// </summary>
	public static PlayerResources difference(PlayerResources cost1, PlayerResources cost2)
	{
		PlayerResources playerResources = new PlayerResources();
		playerResources.start();
		playerResources.mining(cost1);
		playerResources.spent(cost2);
		return playerResources;
	}

	public virtual bool inited()
	{
		return _initedClass;
	}

	public virtual void divide(int k)
	{
		// A zero divisor is treated as 1, leaving the values unchanged instead of throwing.
		if (k == 0)
		{
			k = 1;
		}
		wood = wood / k;
		gold = gold / k;
		gems = gems / k;
		mana = mana / k;
	}

	public virtual void spent(int value, ResourceType rType)
	{
		if (!inited())
		{
			start();
		}
		if (rType == ResourceType.Wood)
		{
			wood -= value;
		}
		if (rType == ResourceType.Gold)
		{
			gold -= value;
		}
		if (rType == ResourceType.Gems)
		{
			gems -= value;
		}
		if (rType == ResourceType.Mana)
		{
			mana -= value;
		}
		update();
	}

	public virtual void spent(PlayerResources cost)
	{
		if (!cost.inited())
		{
			cost.start();
		}
		if (!inited())
		{
			start();
		}
		wood -= cost.wood;
		gold -= cost.gold;
		gems -= cost.gems;
		mana -= cost.mana;
		update();
	}

	public virtual void mining(PlayerResources cost, float k)
	{
		if (!cost.inited())
		{
			cost.start();
		}
		if (!inited())
		{
			start();
		}
		stopUpdate();
		// The scaled sum is truncated, e.g. wood 10 plus 3 at k 0.5 gives 11.5, stored as 11.
		wood = (int)(wood + cost.wood * k);
		gold = (int)(gold + cost.gold * k);
		gems = (int)(gems + cost.gems * k);
		mana = (int)(mana + cost.mana * k);
		// Mana is capped only when a positive manaMax is set.
		if (manaMax > 0 && mana > manaMax)
		{
			mana = manaMax;
		}
		startUpdate();
		update();
	}

	public virtual void mining(PlayerResources cost, PlayerResourcesAddType addType)
	{
		if (!cost.inited())
		{
			cost.start();
		}
		if (!inited())
		{
			start();
		}
		stopUpdate();
		// AddGameResources adds only wood and mana, AddGlobalResources only gold and gems, and
		// AddAll adds both pairs.
		if (addType == PlayerResourcesAddType.AddAll || addType == PlayerResourcesAddType.AddGameResources)
		{
			wood += cost.wood;
			mana += cost.mana;
			if (manaMax > 0 && mana > manaMax)
			{
				mana = manaMax;
			}
		}
		if (addType == PlayerResourcesAddType.AddAll || addType == PlayerResourcesAddType.AddGlobalResources)
		{
			gold += cost.gold;
			gems += cost.gems;
		}
		startUpdate();
	}

	public virtual void mining(PlayerResources cost)
	{
		mining(cost, PlayerResourcesAddType.AddAll);
	}

	public virtual bool canSpent(PlayerResources cost)
	{
		return canSpent(cost, false);
	}

	public virtual bool canSpent(PlayerResources cost, bool checkOnlyLevel)
	{
		// A null cost is reported as not affordable instead of throwing.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cost, null))
		{
			return false;
		}
		if (!cost.inited())
		{
			cost.start();
		}
		if (!inited())
		{
			start();
		}
		if (checkOnlyLevel)
		{
			// Only the level requirement is checked; amounts are ignored.
			return cost.level <= defaultLevel;
		}
		return cost.wood <= wood && cost.gold <= gold && cost.gems <= gems && cost.mana <= mana && cost.level <= defaultLevel;
	}

	public virtual void start(PlayerResources resources)
	{
		defaultWood = resources.defaultWood;
		defaultGold = resources.defaultGold;
		defaultGems = resources.defaultGems;
		defaultMana = resources.defaultMana;
		defaultLevel = resources.defaultLevel;
		start();
	}

	public virtual void start()
	{
		stopUpdate();
		// Not yet inited here, so the setters write the defaults back unchanged and skip the
		// woodMax cap.
		wood = defaultWood;
		gold = defaultGold;
		gems = defaultGems;
		mana = defaultMana;
		startUpdate();
		_initedClass = true;
	}

	public virtual void setMain()
	{
		mainResources = true;
	}

	public virtual void update()
	{
		// Saving needs both the update flag and the main-resources mark; every other instance
		// stays in memory only.
		if (updateState)
		{
			if (mainResources)
			{
				save();
			}
		}
	}

	private void save()
	{
		// A rise in gold against the stored value is reported as a gain, e.g. stored 100 and _gold
		// 150 gives OnGetNuts(150, 50).
		if (PlayerPrefsExt.GetInt("ResourcesGold", 0) < _gold)
		{
			GlobalEvents.OnGetNuts(_gold, _gold - PlayerPrefsExt.GetInt("ResourcesGold", 0));
		}
		PlayerPrefsExt.SetInt("ResourcesWood", _wood, PlayerPrefsExt.SetType.Normal);
		PlayerPrefsExt.SetInt("ResourcesGold", _gold, PlayerPrefsExt.SetType.Normal);
		PlayerPrefsExt.SetInt("ResourcesGems", _gems, PlayerPrefsExt.SetType.Normal);
		PlayerPrefsExt.SetInt("ResourcesMana", _mana, PlayerPrefsExt.SetType.Normal);
		PlayerPrefsExt.SetInt("ResourcesLevel", level, PlayerPrefsExt.SetType.Max);
	}

	/// <summary>
	/// Writes the backing fields directly, so nothing is saved and the init state is unchanged.
	/// </summary>
	public virtual void clear()
	{
		_wood = 0;
		_gold = 0;
		_gems = 0;
		_mana = 0;
	}
}
