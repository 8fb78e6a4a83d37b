/*
 * A barrel that explodes on its first collision with a body part after a reset. It spawns the
 * explosion at the first contact point, pushes the contacting rigidbody away from the barrel, and
 * hides itself. It then plays a sound and spreads fire through the connected parts of the body.
 * Ripping is off from the hit until one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosiveObstacle : Obstacle
{
	public GameObject prefabExplosion;
	public AudioClip explosionSound;
	public float explosionForce = 10000;
	private GameObject explosion;

	/// <summary>
	/// Tells the playing state once, then starts the walk with nothing to avoid.
	/// </summary>
	private void setOnFire( GameObject go )
	{
		Blackboard.playingState.SetOnFire();
		setOnFire( go, null );
	}

	// The fire is propagated backwards and forwards through the hierarchy.
	private void setOnFire( GameObject go, GameObject goToAvoid )
	{
		ParticleController pc = go.GetComponent<ParticleController>();
		if ( pc != null && go.name.Equals( "FireParticleContainer" ) )
		{
			pc.Activate( true );
		}

		CollisionHandler ch = go.GetComponent<CollisionHandler>();
		if ( ch == null || !ch.hasBrokenJoint() )
		{
			Transform parent = go.transform.parent;
			if ( parent != null && parent.gameObject != goToAvoid )
				setOnFire( parent.gameObject, go );
		}

		foreach ( Transform child in go.transform )
		{
			ch = child.gameObject.GetComponent<CollisionHandler>();
			if ( ch != null && ( !ch.hasBrokenJoint() ) && child.gameObject != goToAvoid )
			{
				setOnFire( child.gameObject, go );
			}
		}
	}

	private IEnumerator CollisionCoroutine( GameObject _bodyPart, Collision _collision )
	{
		yield return null;
	}

	public override void Collide( GameObject _bodyPart, Collision _collision )
	{
		Blackboard.playingState.getRagdollController().setRipBody( false );

		// The loop handles only the first contact because of the break.
		if ( explosion == null )
		{
			foreach ( ContactPoint cp in _collision.contacts )
			{
				explosion = ( Instantiate( prefabExplosion, cp.point, Quaternion.identity ) as GameObject );

				// The push uses a radius of 10 and no upward modifier, applied as an impulse.
				if ( cp.thisCollider.rigidbody != null )
					cp.thisCollider.rigidbody.AddExplosionForce(
						explosionForce, this.gameObject.transform.position,
						10, 0, ForceMode.Impulse );

				callbackBarrelPunch();
				SoundManager.Instance.Play2DSound( explosionSound );

				setOnFire( _bodyPart );

				break;
			}
		}
		// Each Collide calls setRipBody(false) once and schedules exactly one matching true, even
		// when no explosion happens.
		Invoke( "setRipBodyTrue", 1 ); // to avoit 1 frame missalignment
	}

	private void setRipBodyTrue()
	{
		Blackboard.playingState.getRagdollController().setRipBody( true );
	}

	private void callbackBarrelPunch()
	{
		this.gameObject.SetActiveRecursively( false );
	}

	public override void Reset()
	{
		Logger.Log( "ExplosiveObstacle.Reset()" );

		explosion = null;
		StopAllCoroutines();
		this.gameObject.SetActiveRecursively( true );
	}
}
