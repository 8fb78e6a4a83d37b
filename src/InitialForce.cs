/*
 * Turns a drag into a launch force. Update records where and when Fire1 went down. On release, if
 * the drag was quick and long enough, calculateForce maps it into a world-space vector that goes
 * to Blackboard.playingState.setForce. calculateForce scales the drag in the camera's frame,
 * clamps its size, then tilts it about the camera's right axis to keep it inside the floor and
 * wall angle limits.
 */
using UnityEngine;

public class InitialForce : MonoBehaviour {

	public float maxSeconds;
	public float minDistance = 0.1f;
	public float axisYMultiplier;
	public float forceMultiplier = 1f;
	public float maxForce = 1000f;

	public GameObject particleLaunchEffect;

	private ParticleController launchParticleController;

	public Camera camera;
	
	public float angLimit;
	public float floorAngleLimit;

	void Start() {
		// A zero multiplier would flatten the vertical part of every force, so zero is treated as
		// 1.
		if(axisYMultiplier == 0) {
			axisYMultiplier = 1;
		}
		clickedPos = new Vector2(0,0);

		// Needs a scene object named pelvis; the launch effect is spawned there once and
		// re-activated on each launch.
		GameObject go = Instantiate(particleLaunchEffect, GameObject.Find("pelvis").transform.position, Quaternion.identity) as GameObject;
		launchParticleController = go.GetComponent<ParticleController>();
	}

	private Vector2 clickedPos;
	private float timeWhenClickStarted;
	private string vectorToString(Vector2 v) {
		
		return "(" + v.x + "," + v.y + ")";
	}

	Vector3 uncorrectedForce = new Vector3();
	void Update ()
	{
		// Dividing by screen size measures the drag in 0–1 screen fractions, and
		// realtimeSinceStartup keeps timing unaffected by Time.timeScale.
		if(Input.GetButtonDown("Fire1")) {
			clickedPos.x = Input.mousePosition.x / Screen.width;
			clickedPos.y = Input.mousePosition.y / Screen.height;
				
			timeWhenClickStarted = Time.realtimeSinceStartup;
		}
		
		if(Input.GetButtonUp("Fire1")) {
			//obtengo la distancia y el tiempo
			//normalizo los valores para que sean independientes de la resolución
			Vector2 releasedPos = new Vector2( Input.mousePosition.x / Screen.width , Input.mousePosition.y / Screen.height);
			Vector2 direction = releasedPos - clickedPos;
				
			float elapsedTime = Time.realtimeSinceStartup - timeWhenClickStarted;
			// minDistance is compared with the squared drag length, so the default 0.1 needs a
			// drag of about 0.32 of the screen.
			if (elapsedTime <= maxSeconds && direction.sqrMagnitude >= minDistance) {
				
				Vector3 initialForce = calculateForce(direction);

				Blackboard.playingState.setForce(initialForce );
				launchParticleController.Activate(true);
				if(Blackboard.debug) {
					forceVector = initialForce / 300; 
					forcePosition = Blackboard.playingState.getRagdollController().gameObject.transform.position;
				}
			}
		}

		if(Blackboard.debug) {
			DebugDrawer.Instance.DrawVector(forcePosition, forceVector, Color.red);
		}
	}

	private Vector3 forceVector = new Vector3();
	private Vector3 forcePosition = new Vector3();

	/// <summary>
	/// Example: a straight upward drag of half the screen, (0,0.5), becomes (0,0,480) in camera
	/// space, then goes to world space, is scaled on y, multiplied and clamped to maxForce.
	/// </summary>
	private Vector3 calculateForce( Vector2 onScreenForce ) {
		//obtengo la fuerza relativa a la camara (la x y la z)
		Vector3 force = new Vector3(onScreenForce.x * 640, 0, onScreenForce.y * 960);
		//la ajusto con respecto a coordenadas locales de la camara
		force = camera.transform.localToWorldMatrix.MultiplyVector(force);
		//le aplico el multiplicador en el eje y
		force.y *= axisYMultiplier;
		//calculo el multiplicador de fuerza
		force = Vector3.ClampMagnitude( force * forceMultiplier, maxForce);

		uncorrectedForce = force;
		//si la fuerza no esta dentro del limite, la corrijo
		float angleCorrection = 0;		
		float angleZombie = 90 - BravoMaths.GetAngle(Vector3.up, -camera.transform.forward);
		//suelo
		if (onScreenForce.y > 0 && angleZombie > -floorAngleLimit) {
			// Upward drag with the angle above -floorAngleLimit: limit 10 and angle 0 give a -10
			// degree turn about camera.right.
			angleCorrection =  - floorAngleLimit - angleZombie;
		}
		if (onScreenForce.y < 0 && angleZombie < (floorAngleLimit)) {
			angleCorrection = floorAngleLimit - angleZombie;
		}
		//muro
		if (onScreenForce.y < 0 && (angleZombie) > angLimit) {
			// Tested last, so for a downward drag the wall limit overrides the floor correction.
			angleCorrection = angLimit - angleZombie;
		}
		
		
		if (angleCorrection != 0) {	
			Quaternion rotateBy = Quaternion.AngleAxis(angleCorrection, camera.transform.right);
			Matrix4x4 rotMat = Matrix4x4.TRS(Vector3.zero, rotateBy, Vector3.one);
			force = rotMat.MultiplyVector( force ); 
			
		}
		return force;
	}
	/// <summary>
	/// calculateForce overwrites uncorrectedForce, so each white line, drawn right after a red one,
	/// shows that same call's force before angle correction.
	/// </summary>
	void OnDrawGizmosSelected() {
		var p = GameObject.Find("pelvis").transform.position;
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(p, p +  calculateForce(new Vector2(0,1))/300);
		Gizmos.color = Color.white;
		Gizmos.DrawLine(p, p + uncorrectedForce/300);
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(p, p + calculateForce(new Vector2(0,-1))/300);
		Gizmos.color = Color.white;
		Gizmos.DrawLine(p, p + uncorrectedForce/300);
	}
}
