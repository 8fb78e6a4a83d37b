/*
 * A fixed set of ParticleControllers is created up front, each inactive and parented under the
 * given object. pop hands them out in a round-robin, moving each one and activating it again.
 */
using UnityEngine;

public class ParticleControllerPool
{
	/**
	 * Pool 
	 */
	private ParticleController[] pool;

	/**
	 * Pool index.
	 **/
	private int idx;

	public ParticleControllerPool( int maxElems, GameObject particlePrefab, GameObject parent )
	{
		pool = new ParticleController[ maxElems ];
		idx = 0;
		for ( int i = 0; i < pool.Length; i++ )
		{
			pool[i] = ( UnityEngine.Object.Instantiate( particlePrefab, Vector3.zero, Quaternion.identity ) as GameObject ).GetComponent<ParticleController>();
			pool[i].Activate( false );
			pool[ i ].transform.parent = parent.transform;
		}
	}

	public ParticleController pop( Vector3 position, Quaternion rotation )
	{
		ParticleController pc = pool[ idx ];
		// The index wraps: with maxElems 3, successive pops return entries 0, 1, 2, 0. A
		// still-playing effect is restarted when it comes up again.
		idx = ( idx + 1 ) % pool.Length;
		pc.gameObject.transform.position = position;
		pc.gameObject.transform.localRotation = rotation;
		pc.Activate( true );
		return pc;
	}

}
