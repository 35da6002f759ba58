/// <summary>
/// Holds one bot decision: what to do, its cost and priority, its target, and how long it has been
/// active against its timeout.
/// </summary>
[System.Serializable]
public class ComputerBotDecision
{
	public ComputerBotArmy.Type type;

	public string cmd;

	public int index;

	public int prior;

	public int cost;

	public float time;

	public float timeout;

	public PlayerResources resources;

	public System.Func<ComputerBotDecision, bool> @event;

	public UnityEngine.Component target;

	public int branch;

	public int unitGroup;

	public StorageUnit unitObject;

	public UnitDataBranchItem unitBranch;

	public int upgradeUnitIndex;

	public int buttonIndex;

	public ComputerBotDecision() : base()
	{
	}

	/// <summary>
	/// Only wood is compared, e.g. 40 wood against cost 40 passes and 39 does not.
	/// </summary>
	public virtual bool canDo()
	{
		return this.resources.wood >= this.cost;
	}
}
