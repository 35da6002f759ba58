/*
 * Slides the @object transform between its closed local position, captured in Start, and that
 * position plus openVector. open and close are coroutines that ignore requests while the gate is
 * moving or already in the target state. Otherwise they set Opening or Closing, animate, then set
 * the final state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TurretFireGate : MonoBehaviourExt {
	public TurretGateState state;
	/// <summary>
	/// Seconds for one full move: each frame adds deltaTime / speed to the timer, so 0.5 gives half
	/// a second.
	/// </summary>
	public float speed;
	public Transform @object;
	public Vector3 openVector;
	
	private Vector3 objectClosedVector;
	private Vector3 objectOpenedVector;

	public TurretFireGate() {
		state = TurretGateState.Closed;
		speed = 0.5f;
	}
	
	public override void Start() {
		objectClosedVector = @object.localPosition;
		objectOpenedVector = objectClosedVector + openVector;
	}

	public virtual IEnumerator close() {
		if(state == TurretGateState.Closed || state == TurretGateState.Opening || state == TurretGateState.Closing) yield break;
		
		state = TurretGateState.Closing;
		yield return StartCoroutine(closeYield());
		state = TurretGateState.Closed;
	}
	
	public virtual IEnumerator open() {
		if(state == TurretGateState.Opened || state == TurretGateState.Opening || state == TurretGateState.Closing) yield break;

		state = TurretGateState.Opening;
		yield return StartCoroutine(openYield());
		state = TurretGateState.Opened;
	}
	
	private IEnumerator closeYield() {
		float timer = 0;
		while(timer < 1) {
			timer += Time.deltaTime / speed;
			setVectors(timer);
			yield return null;
		}
	}
	
	private IEnumerator openYield() {
		float timer = 0;
		while(timer < 1) {
			timer += Time.deltaTime / speed;
			setVectors(timer);
			yield return null;
		}
	}

	private void setVectors(float timer) {
		Vector3 from = objectOpenedVector;
		Vector3 to = objectClosedVector;
		// Direction comes from state, so open and close must set Opening or Closing before the
		// animation starts.
		if(state == TurretGateState.Opening) {
			from = objectClosedVector;
			to = objectOpenedVector;
		}
	
		@object.localPosition = Vector3.Lerp(from, to, timer);
	}
}
