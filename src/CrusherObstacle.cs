/*
 * A trap that catches the ragdoll pelvis when it stays in this trigger. It holds the pelvis to
 * baseObstacle with a FixedJoint and shows the HUD tap button. Each tap spins the blades, shakes
 * the body, spawns blood and sparks, plays sounds and adds score. After totalTrappedTime the joint
 * is destroyed and the body is blown away. A delayed Reset then clears the trap. Ripping is
 * switched off from the catch until the release.
 */
using UnityEngine;

public class CrusherObstacle : Obstacle
{
	public GameObject[] blades;
	public GameObject baseObstacle;
	/// <summary>
	/// Serves both as the starting spin speed set by a tap and as its decay per second. At 500 a
	/// spin lasts about one second and turns the blades roughly 250 degrees.
	/// </summary>
	public int ClockWorkVelocity = 500;
	public float finalExplosionForce = 10000.0f;
	public float finalExplosionForceRadius = 10;
	public float timeForReset = 0.5f;
	public AudioClip meatCrushSound;

	/// <summary>
	/// Once set, only Reset clears it, so each reset allows one catch.
	/// </summary>
	private bool isTrapped = false;
	private FixedJoint trappJoint;
	private Rigidbody trappBody;
	private float accumTrappedTime = 0;
	private Vector3 trappAnchor = Vector3.zero;
	public float totalTrappedTime = 5;
	/// <summary>
	/// Current spin speed in degrees per second; 0 or below means the blades are still.
	/// </summary>
	private float clockWork = 0;
	public GameObject BloodSplat;
	public GameObject MachineSpark;

	// https://wiki.unity3d.com/index.php/CameraShake
	public float shakeMultiplier = 2;
	
	private Hud mainHud;
	
	private AnimatedSpriteButton m_tapObstacleButton;


	public void Awake()
	{
		// Without a Hud the tap handler is never subscribed, so a trapped body cannot be crushed.
		mainHud = FindObjectOfType( typeof( Hud ) ) as Hud;
		if ( mainHud != null )
		{
			m_tapObstacleButton = mainHud.m_hudTapObstacleButtonObject.GetComponent<AnimatedSpriteButton>();
			m_tapObstacleButton.onTouch += tapObstacleButtonOnTouch;
		}
	}

	// Update is called once per frame
	public void Update()
	{
		if ( clockWork > 0 )
		{
			for ( int i = 0; i < blades.Length; i++ )
			{
				// Even and odd blades turn in opposite directions.
				if ( i % 2 == 0 )
					blades[ i ].transform.Rotate( Vector3.forward * Time.deltaTime * clockWork );
				else
					blades[ i ].transform.Rotate( Vector3.back * Time.deltaTime * clockWork );
			}

			clockWork -= Time.deltaTime * ClockWorkVelocity;

			if ( trappJoint != null )
			{
				// Each axis is offset from the anchor by at most shakeMultiplier, and the point is
				// clamped to the crusher's collider bounds. The body follows because it is jointed
				// to baseObstacle.
				baseObstacle.transform.position = gameObject.collider.ClosestPointOnBounds( new Vector3(
						trappAnchor.x + Random.insideUnitSphere.x * shakeMultiplier * Random.Range( -1f, 1f ),
						trappAnchor.y + Random.insideUnitSphere.y * shakeMultiplier * Random.Range( -1f, 1f ),
						trappAnchor.z + Random.insideUnitSphere.z * shakeMultiplier * Random.Range( -1f, 1f )
					) );
			}
		}

		if ( trappJoint != null )
		{
			// Trapped time accumulates whether or not the player taps.
			if ( totalTrappedTime > accumTrappedTime )
			{
				accumTrappedTime += Time.deltaTime;
			}
			else
			{
				// This setRipBody(true) matches the setRipBody(false) made at the catch.
				Blackboard.playingState.getRagdollController().setRipBody( true );
				accumTrappedTime = 0;
				// Once the destroyed joint compares equal to null on later frames, this release
				// branch stops running, even before Reset clears the field.
				Destroy( trappJoint );
				if ( mainHud != null )
					mainHud.hideTapObstacle();
				else
					Logger.LogError( "CrusherObstacle.Update(): mainHud.hideTapObstacle() not possible due to null mainHud" );
				trappBody.AddExplosionForce( finalExplosionForce, this.gameObject.transform.position, finalExplosionForceRadius );
				Invoke( "Reset", timeForReset ); // to avoit 1 frame missalignment
			}
		}

	}

	
	void tapObstacleButtonOnTouch( DeviceInput _touchInfo )
	{
		// Taps count only while a body is held. Each one adds scoreExtra * scoreMultiplier, for
		// example 10 * 2 = 20.
		if ( trappJoint != null )
		{
			clockWork = ClockWorkVelocity;

			SoundManager.Instance.Play2DSound( meatCrushSound );
			ParticleController pc = ( Instantiate( BloodSplat, baseObstacle.transform.position, Quaternion.identity ) as GameObject ).GetComponent<ParticleController>();
			pc.destructOnFinish = true;
			pc.Activate( true );

			int zombieGruntSoundIndex = Random.Range( 0, Blackboard.playingState.zombieGruntSound.Length );
			SoundManager.Instance.Play2DSound( Blackboard.playingState.zombieGruntSound[ zombieGruntSoundIndex ] );

			Vector3 hitPoint = gameObject.collider.ClosestPointOnBounds( new Vector3(
					trappAnchor.x + Random.insideUnitSphere.x * shakeMultiplier * Random.Range( -1f, 1f ),
					trappAnchor.y + Random.insideUnitSphere.y * shakeMultiplier * Random.Range( -1f, 1f ),
					trappAnchor.z + Random.insideUnitSphere.z * shakeMultiplier * Random.Range( -1f, 1f )
				) );
			ParticleController pc2 = ( Instantiate( MachineSpark, hitPoint, Quaternion.identity ) as GameObject ).GetComponent<ParticleController>();
			// The sparks are forced into a single burst that destroys itself when finished.
			pc2.particlesSystem[ 0 ].repeatable = false;
			pc2.particlesSystem[ 0 ].oneShot = true;
			pc2.destructOnFinish = true;
			pc2.Activate( true );
			Blackboard.playingState.addScore( scoreExtra * scoreMultiplier, Hud.TEXTURE_NAMES.Trituradora );
		}
	}

	/// <summary>
	/// Runs on every physics step while something overlaps; isTrapped keeps a second catch from
	/// happening.
	/// </summary>
	public void OnTriggerStay( Collider other )
	{
		Logger.Log( "CrusherObstacle.OnTriggerEnter()" );
		if ( !isTrapped && Blackboard.playingState.getRagdollController().isAttachedTo( other.gameObject, "pelvis" ) )
		{
			Blackboard.playingState.getRagdollController().setRipBody( false );
			isTrapped = true;
			// The base is moved onto the body before the joint is added, so the joint holds the
			// body where it is. This spot also becomes the shake anchor.
			baseObstacle.transform.position = other.rigidbody.transform.position;
			trappAnchor = baseObstacle.transform.position;
			trappJoint = baseObstacle.AddComponent<FixedJoint>();
			trappBody = other.rigidbody;
			trappJoint.connectedBody = trappBody;
			SoundManager.Instance.Play2DSound( meatCrushSound );
			if ( mainHud != null )
				mainHud.showTapObstacle();
			else
				Logger.LogError( "CrusherObstacle.Update(): mainHud.hideTapObstacle() not possible due to null mainHud" );
		}
	}

	public void OnCollisionEnter( Collision collision )
	{
		Logger.LogWarning( "CrusherObstacle.OnCollisionEnter(); Not yet Implemented" );

	}

	public override void Collide( GameObject _bodyPart, Collision _collision )
	{
		Logger.LogWarning( "CrusherObstacle.Collide(); Not yet Implemented" );
	}

	public override void Reset()
	{
		Logger.Log( "CrusherObstacle.Reset()" );
		isTrapped = false;
		if ( trappJoint != null )
		{
			Destroy( trappJoint );
			trappJoint = null;
		}
		accumTrappedTime = 0;

		clockWork = 0;
	}
}
