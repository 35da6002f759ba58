/*
 * Passes each trigger-stay contact on to the assigned FOWUnit.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("FOW/Scan")]
public class FOWScan : MonoBehaviourExt {
	public FOWUnit fowUnit;

	public FOWScan () {}

	/// <summary>
	/// If fowUnit is unassigned, every call throws.
	/// </summary>
	public virtual void OnTriggerStay (Collider other) {
		fowUnit.onTriggerStay(other.collider);
	}

	public override void Main () {}
}
