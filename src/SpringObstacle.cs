/*
 * Launches the first contacting rigidbody along the spring's up axis, punches its scale and plays
 * a sound. After a launch its collider and further launches are off for one second. Ripping is
 * switched off at the launch and back on one second later. Names in the shared ignoreNames list
 * are skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpringObstacle : Obstacle
{
	public AudioClip bounceSound;

	public static string[] ignoreNames;

	public float bounceForce = 100;
	/// <summary>
	/// Cooldown flag, cleared by Collide and set again by DisabledTime.
	/// </summary>
	bool enableForce = true;

	public void OnDrawGizmos()
	{
		Gizmos.DrawLine( transform.position, transform.up * 1000);
	}

	public override void Collide( GameObject _bodyPart, Collision _collision )
	{
		if ( ignoreNames != null )
		{
			for ( int i = 0; i < ignoreNames.Length; i++ )
			{
				if ( _bodyPart.name == ignoreNames[ i ] ) return;
			}
		}

		if ( enableForce )
		{
			enableForce = false;
			Blackboard.playingState.getRagdollController().setRipBody( false );
			foreach ( ContactPoint cp in _collision.contacts )
			{
				if ( cp.thisCollider.rigidbody != null )
				{
					// This sets the velocity directly, so mass does not matter: a bounceForce of
					// 100 gives a speed of 100 along up.
					cp.thisCollider.rigidbody.velocity = transform.up * bounceForce;
					Debug.DrawRay( cp.point, cp.normal, Color.blue );
					this.gameObject.collider.enabled = false;
					iTween.PunchScale( this.gameObject, iTween.Hash( "x", 2, "y", 2, "z", 2, "time", 1f ) );
					SoundManager.Instance.Play2DSound( bounceSound );
				}
				// Only the first contact is handled. If its rigidbody is null, nothing is
				// launched, but the cooldown still starts.
				break;
			}
			StartCoroutine( DisabledTime() );

			// This matches the setRipBody(false) call made above.
			Invoke( "setRipBodyTrue", 1 ); // to avoit 1 frame missalignment
		}
	}

	private void setRipBodyTrue()
	{
		Blackboard.playingState.getRagdollController().setRipBody( true );
	}

	public override void Reset()
	{
		Logger.LogWarning( "SpringObstacle.Reset(); Not yet Implemented" );
	}

	IEnumerator DisabledTime()
	{
		yield return new WaitForSeconds( 1 );
		enableForce = true;
		this.gameObject.collider.enabled = true;
	}
}
