/*
 * Pins a body part that hits the spikes, unless its name is in ignoreNames. Each contact adds a
 * FixedJoint from the spikes to the part's rigidbody and makes the spikes kinematic. Reset
 * destroys every FixedJoint on the spikes.
 */
using UnityEngine;

public class SpikesObstacle : Obstacle
{
	public AudioClip spikeSpitSound;

	/// <summary>
	/// Static, so the list is shared by all spike obstacles; null means nothing is ignored.
	/// </summary>
	public static string[] ignoreNames;

	public override void Collide( GameObject _bodyPart, Collision _collision )
	{
		Logger.Log( "SpikesObstacle.Collide()" );

		if ( ignoreNames != null )
		{
			for ( int i = 0; i < ignoreNames.Length; i++ )
			{
				if ( _bodyPart.name == ignoreNames[ i ] ) return;
			}
		}
		// One joint and one sound per contact point, so several contacts add several joints.
		foreach ( ContactPoint cp in _collision.contacts )
		{
			FixedJoint fixedJoint = gameObject.AddComponent<FixedJoint>();
			gameObject.rigidbody.isKinematic = true;
			fixedJoint.connectedBody = cp.thisCollider.rigidbody;

			SoundManager.Instance.Play2DSound( spikeSpitSound );
		}	
	}

	public override void Reset()
	{
		Logger.Log("SpikesObstacle.Reset()");
		FixedJoint[] fixedJoints = GetComponents<FixedJoint>();
		foreach ( FixedJoint fj in fixedJoints )
			Destroy( fj );
	}
}
