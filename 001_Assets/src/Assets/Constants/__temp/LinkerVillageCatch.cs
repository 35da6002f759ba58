/*
 * Stores color sets per player for a capture effect made of up to six particle animators, and
 * applies a set when a player takes the village. OnEnable saves the animators' current colors into
 * playerId's slot, and setColor copies a slot back. setSize resizes the ground circles and sets
 * the orbit radius of a particle. Update spins rotationTr and emits one trail particle each frame.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class LinkerVillageCatch  : MonoBehaviourExt {

[SerializeField]
public ParticleAnimator flashSmooth;

[SerializeField]
public ParticleAnimator halfcirclesOnGround;

[SerializeField]
public ParticleAnimator lightbeams;

[SerializeField]
public ParticleAnimator linesUpwards;

[SerializeField]
public ParticleAnimator linesWide;

[SerializeField]
public ParticleAnimator runesOnGround;

[SerializeField]
public bool rotate;

[SerializeField]
public float rotationSpeed = 3f;

[SerializeField]
public float rotationSide = 1f;

[SerializeField]
public Transform rotationTr;

[SerializeField]
public ParticleSystem rotationParticle;

[SerializeField]
public int playerId;

/// <summary>
/// Slots are indexed by player id minus one, so valid ids run from 1 to the array length. Id 0
/// means no player, and every method skips it.
/// </summary>
[SerializeField]
public LinkerVillageCatchColors[] players = new LinkerVillageCatchColors[5];

/// <summary>
/// ExecuteInEditMode makes this run in the editor too. Enabling the object with a playerId set
/// saves the animators' current colors into that player's slot. An unassigned animator leaves its
/// entry unchanged.
/// </summary>
public override void OnEnable()
{
	if (playerId == 0) return;
	if (flashSmooth) players[playerId-1].colors1 = flashSmooth.colorAnimation;
	if (halfcirclesOnGround) players[playerId-1].colors2 = halfcirclesOnGround.colorAnimation;
	if (lightbeams) players[playerId-1].colors3 = lightbeams.colorAnimation;
	if (linesUpwards) players[playerId-1].colors4 = linesUpwards.colorAnimation;
	if (linesWide) players[playerId-1].colors5 = linesWide.colorAnimation;
	if (runesOnGround) players[playerId-1].colors6 = runesOnGround.colorAnimation;
}

public virtual void setColor ( int playerId  )
{
	if ( playerId == 0 ) return;
	if ( flashSmooth ) flashSmooth.colorAnimation = players[playerId-1].colors1;
	if ( halfcirclesOnGround ) halfcirclesOnGround.colorAnimation = players[playerId-1].colors2;
	if ( lightbeams ) lightbeams.colorAnimation = players[playerId-1].colors3;
	if ( linesUpwards ) linesUpwards.colorAnimation = players[playerId-1].colors4;
	if ( linesWide ) linesWide.colorAnimation = players[playerId-1].colors5;
	if ( runesOnGround ) runesOnGround.colorAnimation = players[playerId-1].colors6;
	// The spinning particle takes the first color of the fourth set, the upward lines.
	if ( rotationParticle ) rotationParticle.startColor = players[playerId-1].colors4[0];
}

public virtual void setSize ( float size  )
{
	if ( halfcirclesOnGround )
	{
		// Both bounds grow by 3.5 per unit of size, with the minimum 10 lower. For size 20 the
		// range is 60 to 70.
		halfcirclesOnGround.particleEmitter.minSize = size*3+size/2-10f;
		halfcirclesOnGround.particleEmitter.maxSize = size*3+size/2;
	}
	if ( rotationParticle )
	{
		rotationParticle.transform.localPosition =   new Vector3( size,  rotationParticle.transform.localPosition.y,  rotationParticle.transform.localPosition.z ) ;
	}
}

private float rotTimer = 0f;

public override void Update (  )
{
	if ( !rotate ) return;
	if ( rotationTr ) {
	// One turn takes rotationSpeed seconds. With speed 3 and side 1, the timer gains a third per
	// second. A negative rotationSide runs the timer and the spin backwards.
	rotTimer += rotationSide * Time.deltaTime/rotationSpeed;
	
	float val = Mathf.Lerp(0f, 360f, rotTimer);
	Quaternion rotation = rotationTr.localRotation;
	
	rotation.eulerAngles =   new Vector3( rotation.eulerAngles.x,  val,  rotation.eulerAngles.z ) ;
	rotationTr.localRotation = rotation;
	if ( rotationParticle ) rotationParticle.Emit( 1 );
	
	// These lines keep the timer in the 0 to 1 range that Lerp maps to 0 to 360 degrees. Going
	// past 1 restarts at 0, and going below 0 restarts at 1, so either direction keeps spinning.
	if ( !( rotTimer <= 1 ) ) rotTimer = 0;
	if ( !( rotTimer >= 0 ) ) rotTimer = 1;
	} 
}

}
