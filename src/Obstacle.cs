/*
 * Base for obstacles: score fields plus the Collide and Reset that each subclass must implement.
 */
using UnityEngine;

public abstract class Obstacle: MonoBehaviour
{
	public int scoreExtra;
	public int scoreMultiplier;

	public abstract void Collide( GameObject _bodyPart, Collision _collision );
	public abstract void Reset();
}
