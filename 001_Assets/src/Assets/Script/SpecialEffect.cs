using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpecialEffect : MonoBehaviourExt
{
	public enum Type {
		Destroy,
		Create,
		Mining
	}
	
	public ParticleSystem particle;
	public GameObject particleInstance;
	
	public float deltaY;
	
	public Type type = Type.Destroy;
	
	public float radius;
	
	public float playTime;
	public float destroyTime;
	
	public PlayerResources resources;
	public bool createUnitFromPlayer = false;
	public int createUnitsCount = 0;
	public StorageUnit createUnit;
	public bool createEnemyUnit = false;
	
	private BuildingMain buildingMain;

	public virtual void Play(BuildingMain buildingMain, Vector3 position, int index, int playerId)
	{
		transform.position = position;
		
		transform.position = new Vector3(transform.position.x, transform.position.y + deltaY, transform.position.z);
		
		// With createEnemyUnit set, the effect works for the opposing player's base and player id.
		if (createEnemyUnit)
		{
			playerId = createEnemyUnit ? Players.getOtherPlayerId(playerId) : playerId;
			this.buildingMain = Players.getBuildingMain(playerId);
		} 
		else
		{
			this.buildingMain = buildingMain;
		}
		
		if (createUnitFromPlayer)
		{
			// Takes the unit to create from the first building unit of the chosen base.
			createUnit = this.buildingMain.buildingUnits[0].unitData.branchLevel;
		}
		
		if (particle != null) particle.Play();
		
		StartCoroutine(DoEffect(playerId));
	}
	
	private IEnumerator DoEffect(int playerId)
	{
		yield return new WaitForSeconds(playTime);
		
		if (type == Type.Destroy)
		{
			Collider[] cols = Physics.OverlapSphere(transform.position, radius, (int)Players.getEnemiesLayerMask(playerId));
			foreach (Collider col in cols)
			{
				UnitMain uMain = col.GetComponent(typeof(UnitMain)) as UnitMain;
				if (uMain != null && uMain.unit.special.specialEffectBlock == false)
				{
					uMain.destroy();
				}
				uMain = null;
			}
			cols = null;
		}
				
		if (type == Type.Mining && buildingMain != null && resources != null && NetworkSolutionMain.isMe(playerId))
		{
			buildingMain.playerMain.resources.mining(resources);
		}

		if (type == Type.Create && buildingMain != null && NetworkSolutionMain.isMe(playerId))
		{
			// Each unit picks a random path point within radius and gets an x/z offset of up to 3
			// units. The result is snapped to the NavMesh within 10 units, or the bare point is
			// used if the snap fails. Each spawn starts after a delay of 0 to 5 seconds.
			Transform[] points = PathPoints.getPointsInRadius(transform.position, radius);

			Vector3 randomOffset = new Vector3();
			if (points != null && points.Length > 0)
			{
				for (var i = 0; i < createUnitsCount; i++)
				{
					var point = points[Random.Range(0, points.Length)];
					randomOffset = new Vector3(0 + Random.Range(-3f, 3f), 0, 0 + Random.Range(-3f, 3f));
					
					NavMeshHit hit = new NavMeshHit();
					if (NavMesh.SamplePosition(point.transform.position + randomOffset, out hit, 10f, NavMesh.AllAreas))
					{
						randomOffset = hit.position - point.transform.position;
					} else
					{
						randomOffset = Vector3.zero;
					}
					
					StartCoroutine(generateUnit(point.transform.position + randomOffset, Random.Range(0, 5f)));
				}
			}
		}

		yield return new WaitForSeconds(Mathf.Max(destroyTime, 5f)); // the units come up to 5 s after the effect
		// Coroutines started by this component stop once its object is destroyed.
		Destroy(gameObject);
	}
	
	private IEnumerator generateUnit(Vector3 position, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// The spawn particle is removed after destroyTime. Then the unit is cast at the same
		// position.
		var go = Instantiate(particleInstance, position, Quaternion.identity) as GameObject;
		go.particleSystem.Play();
		Destroy(go, destroyTime);
		go = null;
		
		buildingMain.unitCast(position, createUnit);
	}
}
