using UnityEngine;
using System.Collections;

// The dust effect shown while a tower rises from the ground or sinks into it; it removes itself when the work is done.
[System.Serializable]
public class BuildingEffect : MonoBehaviourExt {

	public virtual void start(float time, bool destroy) {
		foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem))) {
			ps.Play();
		}
		Destroy(gameObject, time);
	}
}
