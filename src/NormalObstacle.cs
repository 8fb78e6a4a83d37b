/*
 * An obstacle with no behaviour: collisions, Collide and Reset only log a warning.
 */
using UnityEngine;

public class NormalObstacle : Obstacle
{

	public void OnCollisionEnter( Collision collision )
	{
		Logger.LogWarning("NormalObstacle.OnCollisionEnter(); Not yet Implemented");

	}

	public override void Collide( GameObject _bodyPart, Collision _collision )
	{
		Logger.LogWarning( "NormalObstacle.Collide(); Not yet Implemented" );
	}

	public override void Reset()
	{
		Logger.LogWarning( "NormalObstacle.Reset(); Not yet Implemented" );
	}
}
