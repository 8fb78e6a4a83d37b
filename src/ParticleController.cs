using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Particle controller. Handle the iterations and repititions, number of particles 
/// emitted in an interval of time. The transform and animation can be controled 
/// dynamically as well. 
/// </summary>
public class ParticleController : MonoBehaviour
{
	/// <summary>
	/// Gets or sets the particle system containers.
	/// </summary>
	/// <value>The particle system container array.</value>
	public ParticleEmiterHandler[] particlesSystem;

	/// <summary>
	/// Settings for one emitter: wait initTime, emit for timeActive, then, if repeatable, pause
	/// timeOff and run again.
	/// </summary>
	[System.Serializable]
	public class ParticleEmiterHandler
	{
		public UnityEngine.ParticleEmitter particleSystem;
		public bool oneShot = false;
		public bool doesAnimate = false;
		public float initTime;
		public float timeActive;
		public bool repeatable;
		[HideInInspector]
		public int currentRepetitions;
		public int numberOfRepetitions;
		public float timeOff;
	}
	// constant to check if emitting process starts off.
	private static float particleOffCheckTime = 0.2f;

	public bool destructOnFinish = false;
	public bool launchOnStartOnlyForDebug = false;
	public bool isActive = false;
	/// <summary>
	/// Finished destroys only after Activate(true) has run, so a controller switched off in Awake
	/// is never destroyed.
	/// </summary>
	private bool alreadyLaunched = false;	// This bool is used to avoid finished() method (called in Deactivate())
											// to recursively destroy the object (when it is destroyed, ?Deactivate()?
											// is called again, which re-calls finished(), which calls Destroy(), which
											// recalls Deactivate()...

	private void Awake()
	{
		for ( int i = 0; i < particlesSystem.Length; i++ )
		{
			// The repetition counter starts full and every emitter starts off.
			particlesSystem[ i ].currentRepetitions = particlesSystem[ i ].numberOfRepetitions;
			DeactivateChild( i );
		} 
	}

	/// <summary>
	/// Activates the child number childIndex, using its values to repeat 
	/// the process as many times as needed.
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="childIndex">Child Index.</param>
	private IEnumerator ActivateChild( int childIndex, bool isRepeating )
	{
		// The emitter only starts after initTime.
		if ( particlesSystem[ childIndex ].initTime > 0 )
		{
			yield return new WaitForSeconds( particlesSystem[ childIndex ].initTime );
		}

		if ( particlesSystem[ childIndex ].doesAnimate )
			particlesSystem[ childIndex ].particleSystem.gameObject.animation.Play();
		if ( particlesSystem[ childIndex ].oneShot )
		{
			particlesSystem[ childIndex ].particleSystem.enabled = true;
			particlesSystem[ childIndex ].particleSystem.Emit();
			yield return new WaitForSeconds( particlesSystem[ childIndex ].timeActive );
			particlesSystem[ childIndex ].particleSystem.emit = false;
		}
		else
		{
			particlesSystem[ childIndex ].particleSystem.enabled = true;
			particlesSystem[ childIndex ].particleSystem.emit = true;
			yield return new WaitForSeconds( particlesSystem[ childIndex ].timeActive );
			particlesSystem[ childIndex ].particleSystem.emit = false;
		}
		// this is for being sure that the particles are cleared until stop emitting .
		StartCoroutine( CheckChildToDeactivate( childIndex ) );
	}

	/// <summary>
	/// Checks every particleOffCheckTime seconds until the emitter has no particles, then repeats
	/// or turns it off.
	/// </summary>
	private IEnumerator CheckChildToDeactivate( int childIndex )
	{
		// Wait to check if the particle quantity has gone up. This time is "unknown" and is set as 
		// a constant value, tuned until the particles fade away.
		yield return new WaitForSeconds( particleOffCheckTime );

		// Particle quantity has gone up, so the particles are cleared.
		if ( particlesSystem[ childIndex ].particleSystem.particleCount <= 0 )
		{
			// loop is activated again until if we can repeat.
			if ( particlesSystem[ childIndex ].repeatable )
			{
				// Bitwise | tests both sides; a numberOfRepetitions of 0 lets the emitter repeat
				// with no limit.
				if ( particlesSystem[ childIndex ].currentRepetitions > 0 |
					particlesSystem[ childIndex ].numberOfRepetitions == 0 )
				{
					particlesSystem[ childIndex ].currentRepetitions--;
					yield return new WaitForSeconds( particlesSystem[ childIndex ].timeOff );
					StartCoroutine( ActivateChild( childIndex, false ) );
					// The child stays on for the repetition just started.
					yield break;
				}
			}
			// With a limit of 0 the counter only goes below zero, so it never equals 0 and the
			// emitter is never turned off.
			if ( !particlesSystem[ childIndex ].repeatable ||
					particlesSystem[ childIndex ].repeatable &&
					particlesSystem[ childIndex ].currentRepetitions == 0 )	// no more repetitions, turn off child
			{
				DeactivateChild( childIndex );
			}
		}
		else
		{
			StartCoroutine( CheckChildToDeactivate( childIndex ) );
		}
	}

	/// <summary>
	/// Once the last emitter is off the whole controller stops, and it is destroyed if
	/// destructOnFinish is set.
	/// </summary>
	private void DeactivateChild( int childIndex )
	{
		particlesSystem[ childIndex ].particleSystem.enabled = false;

		int childDeactivated = 0;
		for ( int i = 0; i < particlesSystem.Length; i++ )
		{
			if ( particlesSystem[ i ].particleSystem.enabled == false )
				childDeactivated++;
		}

		if ( childDeactivated == particlesSystem.Length )
		{
			StopAllCoroutines();
			isActive = false;
			Finished();
			gameObject.active = false;
		}

	}

				/// <summary>
				/// Restarts every emitter from the beginning: running coroutines are stopped and
				/// particles cleared.
				/// </summary>
				public void Activate( bool active )
				{
					StopAllCoroutines();
					isActive = active;
					gameObject.active = active;
					for ( int i = 0; i < particlesSystem.Length; i++ )
					{
						particlesSystem[ i ].particleSystem.gameObject.active = active;

						particlesSystem[ i ].particleSystem.ClearParticles();

						if ( active )
						{
							particlesSystem[ i ].currentRepetitions = particlesSystem[ i ].numberOfRepetitions;
							StartCoroutine( ActivateChild( i, false ) );
							alreadyLaunched = true;
						}
					}
				}

				public void Pause()
				{
					for ( int i = 0; i < particlesSystem.Length; i++ )
					{
						particlesSystem[ i ].particleSystem.enabled = false;
					}
				}

				public void Resume()
				{
					for ( int i = 0; i < particlesSystem.Length; i++ )
					{
						particlesSystem[ i ].particleSystem.enabled = true;
					}
				}

				/// <summary>
				/// Destroys only when switched off after being launched and destructOnFinish is
				/// set.
				/// </summary>
				public void Finished()
				{
					if ( alreadyLaunched && !isActive && destructOnFinish )
					{
						Destroy( gameObject );
					}
				}
}
