/*
 * Orbits the camera around the object named "pelvis", looked up once in Start. Dragging with both
 * mouse buttons held turns it, and a two-finger pinch changes its distance. Each frame rebuilds
 * the rotation from cameraRot, puts the camera on the target and backs it off by distance. A
 * linecast against collideWithLayer then pulls it in front of anything in between, with smoothing
 * through currentDistance. When other code sets slowMotion, Update lowers Time.timeScale and
 * spawns one blood splat at the HUD. It then eases the scale back toward 1 and calls Reset.
 */
using UnityEngine;

public class CameraZombie : MonoBehaviour
{
	Transform target;
	Transform transformComponent;

	public float distance;
	public float minDistance;
	public float maxDistance;
	public float sensibility = 0.8f;
	public float cameraTopLimit;
	public float cameraBottomLimit;
	/// <summary>
	/// Mouse position at the last press or the last drag frame, so each frame's rotation uses only
	/// that frame's movement.
	/// </summary>
	private Vector2 buttonClickedPos = new Vector2();

	/// <summary>
	/// x is the yaw and y the pitch, in degrees, applied in that order.
	/// </summary>
	Vector2 cameraRot;
	public LayerMask collideWithLayer;
	float touchDistance;
	float currentDistance; //camera’s distance to player last frame. 
	bool pinching;


	public GameObject bloodSplat;
	public float lowerTimeScale = 0.2f;
	[HideInInspector]
	public bool slowMotion = false;
	private bool bloodSplatCast = false;
	public float totalBloodSplatTime = 1;
	public float totalSlowMotionTime = 1;
	public float totalSlowMotionTimeRecovering = 1;
	private float slowTime;

	private float accumSlowMotionTime = 0;

	public Transform getTarget()
	{
		return target;
	}

	// Use this for initialization
	void Start()
	{
		cameraRot = new Vector2( 65.69f, 14.7f );
		// A negative value places the camera behind the target along its own forward axis.
		distance = -5;
		transformComponent = GetComponent<Transform>();
		pinching = false;

		// An active object named "pelvis" must exist when Start runs; otherwise GameObject.Find
		// returns null and the .transform access throws.
		target = GameObject.Find( "pelvis" ).transform;
	}

	void Update()
	{
		if ( Input.GetButtonDown( "Fire1" ) )
		{
			buttonClickedPos = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		}
		if ( Input.GetButtonDown( "Fire2" ) )
		{
			buttonClickedPos = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		}

		if ( Input.GetButton( "Fire1" ) && Input.GetButton( "Fire2" ) )
		{
			// Example: a move of 10 px right and 5 px up with sensibility 0.8 adds 8 to the yaw
			// and -4 to the pitch.
			cameraRot += ( new Vector2( Input.mousePosition.x - buttonClickedPos.x,
				-Input.mousePosition.y + buttonClickedPos.y ) * sensibility );

			// Only the pitch is bounded; the yaw can grow without limit.
			if ( cameraRot.y > cameraTopLimit )
			{
				cameraRot.y = cameraTopLimit;
			}
			if ( cameraRot.y < cameraBottomLimit )
			{
				cameraRot.y = cameraBottomLimit;
			}

			buttonClickedPos = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		}

		if ( Input.touches.Length > 1 )
		{
			// This is the squared distance, so spreading the fingers from 100 to 200 px adds
			// (40000 - 10000) * 0.0001 = 3 to distance.
			float distancia = ( Input.GetTouch( 0 ).position - Input.GetTouch( 1 ).position ).sqrMagnitude;

			if ( pinching )
			{
				distance += ( distancia - touchDistance ) * 0.0001f;
				distance = BravoMaths.Clamp( minDistance, distance, maxDistance );
			}
			else {
				// The first two-finger frame only records a baseline, so the distance does not
				// jump when a pinch begins.
				pinching = true;
			}

			touchDistance = distancia;
		}
		else {
			pinching = false;
		}

		// The rotation is rebuilt from cameraRot each frame rather than added to the last one.
		transformComponent.localRotation = Quaternion.identity;

		transformComponent.Rotate( new Vector3( 0, 1, 0 ), cameraRot.x );
		transformComponent.Rotate( new Vector3( 1, 0, 0 ), cameraRot.y );

		if ( target )
		{
			transformComponent.position = new Vector3( target.position.x, target.position.y, target.position.z );
			transformComponent.Translate( new Vector3( 0, 0, distance ) );
		}

		RaycastHit hit = new RaycastHit();
		float desiredDistance = distance;

		// If the linecast from target to camera hits something, the desired distance becomes the
		// negative of the hit distance, which puts the camera at the obstacle.
		if ( Physics.Linecast( target.position, transformComponent.position, out hit, collideWithLayer ) )
		{

			desiredDistance = -( target.position - hit.point ).magnitude;
		}

		currentDistance = BravoMaths.NearValueElastic( currentDistance, desiredDistance, 12.5f, Time.deltaTime );

		// The camera already sits at distance, so this moves it back by the difference. For
		// distance -5 and currentDistance -3, it moves +2 and ends 3 units behind the target.
		transformComponent.Translate( new Vector3( 0, 0, -distance + currentDistance ) );


		// Time.deltaTime is scaled, so at a lowerTimeScale of 0.2 a totalSlowMotionTime of 1 lasts
		// about 5 real seconds. Recovery then blends toward 1 with a factor that rises from 0, and
		// Reset runs on the first frame past both phases.
		if ( slowMotion )
		{
			if ( accumSlowMotionTime >= totalSlowMotionTime + totalSlowMotionTimeRecovering )
				Reset();
			else
			{
				accumSlowMotionTime += Time.deltaTime;
				if ( accumSlowMotionTime >= totalSlowMotionTime )
					Time.timeScale = Mathf.Lerp( Time.timeScale, 1, ( accumSlowMotionTime - totalSlowMotionTime ) / totalSlowMotionTimeRecovering );
				else
				{
					Time.timeScale = lowerTimeScale;
					if ( !bloodSplatCast )
					{
						bloodSplatCast = true;
						Vector3 position = new Vector3( Blackboard.playingState.hudGameObject.transform.position.x,
							Blackboard.playingState.hudGameObject.transform.position.y, -20 );
						Instantiate( bloodSplat, position, Blackboard.playingState.hudGameObject.transform.rotation );
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs an object named "zombie". Only the Rigidbody components on that object itself are
	/// switched to interpolation, not those on its children.
	/// </summary>
	public void Reset()
	{
		slowMotion = false;
		bloodSplatCast = false;
		accumSlowMotionTime = 0;
		Time.timeScale = 1;
		GameObject zombie = GameObject.Find( "zombie" );
		Component[] components = zombie.GetComponents( typeof( Rigidbody ) );
		foreach ( Rigidbody c in components )
			c.interpolation = RigidbodyInterpolation.Interpolate;
	}
}
