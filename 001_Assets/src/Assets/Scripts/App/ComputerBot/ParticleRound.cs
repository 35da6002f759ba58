/*
 * Lifts a particle effect 20 units over one second while spinning it. It then stops the particles
 * and destroys the parent object, so it must sit under a parent that owns the whole effect.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleRound : MonoBehaviourExt {
	bool start;
	Transform tr;
	float angle;
	float positionTime;
	float duration;
	float startY;
	float endY;
	ParticleSystem ps;

	public ParticleRound () {}

	public override void Start () {
		emit(20, 1);
	}

	void emit (float height, float duration) {
		tr = transform;
		angle = 0;
		this.duration = duration;
		positionTime = 0;
		startY = tr.position.y;
		endY = tr.position.y + height;
		ps = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		ps.Play();
		start = true;
	}

	public override void Update () {
		if (start == false) return;
		// The angle grows by one each frame, so the spin per frame speeds up: 1, 2, 3 degrees and
		// so on.
		angle += 1;
		tr.Rotate(0, angle, 0);
		positionTime += Time.deltaTime / duration;
		float y = Mathf.Lerp(startY, endY, positionTime);
		tr.position = new Vector3(tr.position.x, y, tr.position.z);

		if (positionTime >= 1) {
			ps.Stop();
			start = false;
			UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
		}
	}
}
