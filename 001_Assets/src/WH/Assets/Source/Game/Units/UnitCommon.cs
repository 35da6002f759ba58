/// <summary>
/// Routes hits on a networked unit through an RPC so every peer applies the same hit. Both hit
/// overloads pack the branch level into a Vector3, zero when absent, and send it to everyone with
/// the damage, attacker view id and special effect. hitRPC resolves the attacker back to a
/// UnitMain, remembers its transform and player id, and hands a rebuilt StorageUnit to OnHit.
/// showSpecial later uses that remembered attacker to place effects or trigger capture; the hooks
/// it calls are empty here.
/// </summary>
[System.Serializable]
public class UnitCommon : NS
{
	/// <summary>
	/// Used only to obtain hitRPC's MethodInfo. Its parameter order must match hitRPC and the
	/// object array sent in hitCallRPC.
	/// </summary>
	delegate void HitRPCCallback(UnityEngine.Vector3 brLvl, float hitDamage, NetworkSolutionViewID hitOwner, string spec, float specValue);

	protected UnityEngine.Transform lastHitOwner;

	public int lastHitOwnerId;

	public UnitCommon() : base()
	{
	}

	public virtual new void showSpecial(string spec, UnityEngine.Transform tr, bool building)
	{
		if (string.IsNullOrEmpty(spec))
		{
			return;
		}
		// Without a resolved attacker the effect plays at tr unchanged and no capture happens.
		if (this.lastHitOwner != null)
		{
			// Buildings drop capture and healing before the checks below, so a hit on a building
			// never triggers capture or a healing effect here.
			if (building)
			{
				if (spec == UnitSpecial.captureUnitPrefab)
				{
					spec = string.Empty;
				}
				if (spec == UnitSpecial.healingPrefab)
				{
					spec = string.Empty;
				}
			}
			// These effects are shown on the attacker's transform instead of the hit target's.
			if (spec == UnitSpecial.healingPrefab || spec == UnitSpecial.rageDamagePrefab || spec == UnitSpecial.resourcesOnKillPrefab)
			{
				tr = this.lastHitOwner;
			}
			if (spec == UnitSpecial.captureUnitPrefab)
			{
				// Capture runs the four hooks in this order, passing the attacker's player id to
				// the first two, and the capture effect is then still shown at tr.
				this.OnCapture(this.lastHitOwnerId);
				this.capture(this.lastHitOwnerId);
				this.captureLast();
				this.captureNet();
			}
		}
		if (!string.IsNullOrEmpty(spec))
		{
			UnitSpecial.showSpecial(spec, tr);
		}
	}

	public override bool hit(NetworkSolutionViewID hitOwner, StorageUnit branchLevel, float damage, string spec, float specValue)
	{
		UnityEngine.Vector3 branchLevelVector;
		branchLevelVector = UnityEngine.Vector3.zero;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(branchLevel, null))
		{
			branchLevelVector = branchLevel.ToVector3();
		}
		this.hitCallRPC(hitOwner, branchLevelVector, damage, spec, specValue);
		return true;
	}

	public override bool hit(UnitMain hitOwner, StorageUnit branchLevel, float damage, string spec, float specValue)
	{
		UnityEngine.Vector3 branchLevelVector;
		branchLevelVector = UnityEngine.Vector3.zero;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(branchLevel, null))
		{
			branchLevelVector = branchLevel.ToVector3();
		}
		this.hitCallRPC(hitOwner.NSView.getViewID(), branchLevelVector, damage, spec, specValue);
		return true;
	}

	public override void hitCallRPC(NetworkSolutionViewID hitOwner, UnityEngine.Vector3 brLvl, float hitDamage, string spec, float specValue)
	{
		this.NSView.RPC(this, new HitRPCCallback(this.hitRPC).Method, NSTargets.Everyone, new object[] { brLvl, hitDamage, hitOwner, spec, specValue });
	}

	[UnityEngine.RPC]
	public override void hitRPC(UnityEngine.Vector3 brLvl, float hitDamage, NetworkSolutionViewID hitOwner, string spec, float specValue)
	{
		NetworkSolutionView ownerView;
		// Cleared first so an unresolved attacker does not leave the previous one in place.
		// lastHitOwnerId is not cleared and keeps its old value.
		this.lastHitOwner = null;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(hitOwner, null))
		{
			ownerView = NetworkSolutionMain.Find(hitOwner) as NetworkSolutionView;
			if (ownerView != null)
			{
				UnitMain unitMain;
				unitMain = ownerView.GetComponent(typeof(UnitMain)) as UnitMain;
				if (unitMain != null)
				{
					this.lastHitOwner = unitMain.transform;
					this.lastHitOwnerId = unitMain.playerId;
				}
			}
		}
		this.OnHit(new StorageUnit(brLvl), hitDamage, spec, specValue);
	}

	protected override void OnHit(StorageUnit branchLevel, float hitDamage, string spec, float specValue)
	{
	}

	protected override void OnCapture(int playerId)
	{
	}

	protected override void capture(int playerId)
	{
	}

	protected override void captureLast()
	{
	}

	protected override void captureNet()
	{
	}

	// Overridden by UnitMain and BuildingMain.
	public virtual void updateLifes()
	{
	}

	public virtual void destroy()
	{
	}

	public virtual void destroy(bool withBonus)
	{
	}

	public virtual void destroyRPC(bool withBonus)
	{
	}
}
