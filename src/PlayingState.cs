/*
 * Runs one launch round for the zombie ragdoll as a three-state machine. MOVING_CAMERA waits for
 * InitialForce to call setForce, FLYING turns on the ragdoll and waits until the camera target
 * stays still long enough, and END shows the final scores. Collision and joint-break callbacks
 * registered on the RagdollController turn hits into points through getPartPoints and addScore,
 * scaled by a combo multiplier that resets after two seconds without a strong hit. Retry returns
 * to MOVING_CAMERA and clears the round's state, and blood decals come from a fixed pool that is
 * reused oldest-first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayingState : MonoBehaviour 
{
	public enum STATE
	{
		MOVING_CAMERA,
		FLYING,
		END,
	}

	public GameObject bloodDecalPrefab;

	public InitialForce initialForceScript;
	public GameObject hudGameObject;
	public GameObject dustParticle;
	public GameObject bloodParticle;

	/// <summary>
	/// Both thresholds apply to the relative collision speed; blood is tested first, so a hit above
	/// both shows only blood.
	/// </summary>
	public float minDustForce;
	public float minBloodForce;

	/// <summary>
	/// Seconds the camera target must stay almost still during FLYING before the round ends.
	/// </summary>
	public float timeToFinish = 5f;

	// The ragdoll nodes names whose rigidbody components must be
	// disabled at start. This is very useful because it allows to
	// see the collision colliders.
	private string[] ignoreRagdollNodeNames = 
	new string[]{"LeftPartCollider", "Mesh", "arm", "RightPartCollider"};
	
	// Nodes that are ignored by spikes and springs (over write prefab)
	private string[] trapsIgnoreNames = 
	new string[]{"LeftPart", "RightPart", "arm" };

	// Multiplicators for collision (depends on bone).
	private float headMultiplier = 4f;
	private float armMultiplier = 1f;
	private float legMultiplier = 1f;
	private float torsoMultiplier = 2f;
	private float pelvisMultiplier = 3f;	
	
	// Multiplicator for colliding speed.
	private float forceMultiplier = 10f;

	// Extra points for limb broking.
	private float breakExtraPoints = 2000f;

	// Extra points for limb dismemberment.
	private float dismemberExtraPoints = 5000f;
	
	// Value for score clamping.
	private float scoreClamp = 10000f;	

	// The consecutive hits on same body part are avoided for a limited amount of collisions and time.
	// This variables must go together with Obstacle.maxScoreCollisions & CollisionHandler.maxSecurityTime.
	
	// Max collisions in a very short time.
	private int maxConsecutiveHits = 4;
	
	// Max time without any collision in the security time (in seconds).
	private float maxSecurityTime = 0.1f;

	// Time between hits, to apply multiplier.
	private float maxTimeBetweenHits = 2f;
	
	// Max combo multiplier.
	private int maxComboMultiplier = 20;

	// Time toApply fire Damage
	private float maxTimeOnFire = 10f;

	// Damage per second by fire
	private float fireDamagePerSecond = 25f;

	// Time to apply fire damage
	private float timeToApplyFireDamage = 0.3f;	

	// Game objects (scene).
	private GameObject character;
	private CameraZombie cameraZombie;

	/// <summary>
	/// Seconds since the last strong hit; Update adds frame time, increaseComboMultiplier zeroes
	/// it, and at maxTimeBetweenHits the combo drops to 1.
	/// </summary>
	private float actualTimeBetweenHits;
	private float timeOnFire;
	/// <summary>
	/// Frame time gathered between fire damage ticks; OnFireState zeroes it on each tick.
	/// </summary>
	private float second;

	private int retryCounter;

	private Suitcase suitcase;
	
	// List of broken body parts.
	private List<CharacterJoint> brokenJoints = new List<CharacterJoint>();

	// Current combo multiplier.
	private int comboMultiplier = 1;

	private bool isFiring;

	// Character script
	private RagdollController ragdollController;

	private ParticleControllerPool dustParticlePool;

	public ParticleControllerPool bloodParticlePool;

	private Vector3 lastCollision;

	// Collision data, to control consecutive hits.
	private float actualSecurityTime;
	/// <summary>
	/// Counts plain (non-obstacle) hits; at maxConsecutiveHits - 1 further plain hits are ignored
	/// until actualSecurityTime reaches maxSecurityTime.
	/// </summary>
	private int actualConsecutiveHits;
	
	// Audio for colliding depending on the velocity
	public AudioClip[] smoothHitSound;
	public AudioClip[] hardHitSound;
	public AudioClip[] breakHitSound;
	public AudioClip[] zombieGruntSound;
	public AudioClip launchHitSound;
	public AudioClip headHitSound;
	public AudioClip bloodFountainSound;
	public AudioClip limbChopSound;
	public AudioClip onFireSound;
	public float minTimeZombieGrunt;
	public float maxTimeZombieGrunt;
	private float currentTimeZombieGrunt;
	/// <summary>
	/// Grows each frame until it passes currentTimeZombieGrunt, then a grunt plays and a new random
	/// interval is drawn.
	/// </summary>
	private float accumTimeZombieGrunt;
	
	// Final score.
	private int score;
	public int Score { get { return score; } }
	
	// Actual state.
	private STATE state;	
	
	// Hud script
	private Hud hud;

	// Returns true if the character has stopped
	private Vector3 previousZombiePosition;
	// Time of rest before ending the game
	private float finishTimer;

	private Obstacle[] sceneObstacles;
	/// <summary>
	/// InitialForce reads this to place its debug force arrow.
	/// </summary>
	public RagdollController getRagdollController() { return ragdollController; }

	/***********************************
	 * Blood decal
	 */
	private int nDecals = 200;
	private GameObject[] bloodDecals;
	/// <summary>
	/// Kept oldest first, so GetBloodDecal recycles index 0 once all nDecals are in use.
	/// </summary>
	private List<GameObject> activeBloodDecals;

	/// <summary>
	/// Runs before any Start, so the traps' ignore lists, the particle and decal pools and
	/// Blackboard.playingState exist before InitialForce can launch. It needs a scene object named
	/// zombie with a RagdollController, and an InitialForce whose camera carries a CameraZombie.
	/// </summary>
	void Awake() {
		SpikesObstacle.ignoreNames = trapsIgnoreNames;
		SpringObstacle.ignoreNames = trapsIgnoreNames;
		FlurryBinding.logEvent("PlayedLevel_" + Blackboard.activeGameLevel, false);

		GameObject decalParent = new GameObject("BloodDecals");
		bloodDecals = new GameObject[nDecals];
		activeBloodDecals = new List<GameObject>(nDecals);

		for(int i = 0; i < nDecals; i++) {
			bloodDecals[i] = Instantiate(bloodDecalPrefab) as GameObject;
			bloodDecals[i].transform.parent = decalParent.transform;
			bloodDecals[i].active = false;
		}

		Blackboard.playingState = this;		
		
		character = GameObject.Find("zombie");
		ragdollController = character.GetComponent<RagdollController>();
		ragdollController.IgnoreNodeNames = ignoreRagdollNodeNames;
		suitcase = character.GetComponentInChildren<Suitcase>();
		finishTimer = timeToFinish;
		
		hud = hudGameObject.GetComponent<Hud>();

		dustParticlePool = new ParticleControllerPool( 10, dustParticle, this.gameObject );
		bloodParticlePool = new ParticleControllerPool( 10, bloodParticle, this.gameObject );

		cameraZombie = initialForceScript.camera.GetComponent<CameraZombie>();

		currentTimeZombieGrunt = Random.Range(minTimeZombieGrunt, maxTimeZombieGrunt);
	}
	
	/// <summary>
	/// Hooks onCollision and onJointBreak into the ragdoll, then enters MOVING_CAMERA, which
	/// restores the pose and zeroes the score.
	/// </summary>
	void Start () 
	{
		CollisionHandler.onCollisionEnter collisionFunction = new CollisionHandler.onCollisionEnter(onCollision);
		CollisionHandler.onJointBreak jointBreakFunction = new CollisionHandler.onJointBreak(onJointBreak);
		ragdollController.AddCollisionHandler(collisionFunction, jointBreakFunction);
		ragdollController.setFireParticlesTime(maxTimeOnFire);
		
		sceneObstacles = FindObjectsOfType(typeof(Obstacle)) as Obstacle[];
		
		Logger.Log("Total obstacles on scene: " + sceneObstacles.Length);
		
		// Set initial state.
		setNextState(STATE.MOVING_CAMERA);
		
		// Clear broken joints.
		brokenJoints.Clear();
		ShowFullScreenAd();
	}

	/// <summary>
	/// Shown only to players who haven't bought the game, never on the two listed iPad generations,
	/// and only if a GameManager instance exists.
	/// </summary>
	private void ShowFullScreenAd() {
		if(!Blackboard.gameState.HasPurchasedGame) {
			switch(iPhoneSettings.generation) {
			// Hide fullscreenAd on Low end devices:
			case iPhoneGeneration.iPad1Gen:
			case iPhoneGeneration.iPad2Gen:
				break;
			default:
				if(GameManager.GetInstance() != null) {
					AdsManager.ShowFullScreenAd();
				}
				break;
			}
		}
	}

	void OnDestroy() {
		Blackboard.playingState = null;
	}

	void OnApplicationQuit() {
		Blackboard.playingState = null;
	}

	// Update is called once per frame
	void Update () 
	{
		switch(state)
		{			
			// When the camera is moving do nothing.
		case STATE.MOVING_CAMERA:
			break;
			// When the ragdoll is flying check its status
		case STATE.FLYING:
			// Squared distance moved since last frame; below 0.0005 the countdown runs and any
			// larger move restarts it. With timeToFinish 5, the round ends after just over 5
			// seconds of scaled time almost still.
			Vector3 zombiePosition = cameraZombie.getTarget().position;
			float dist = Mathf.Abs((zombiePosition-previousZombiePosition).sqrMagnitude);
			previousZombiePosition = zombiePosition;
			if(dist < 0.0005f) {
				finishTimer -= Time.deltaTime;
				if(finishTimer < 0) {
					setNextState(STATE.END);
				}
			}
			else {
				finishTimer = timeToFinish;
			}
			break;
			// Do nothing.
		case STATE.END:
			break;
		}

		if(Blackboard.debug) {
			DebugDrawer.Instance.DrawPoint(lastCollision, Color.green);
		}
		// Handle time between hits
		actualTimeBetweenHits += Time.deltaTime;
		// The security timer runs only while plain hits sit at the cap (3 with maxConsecutiveHits
		// 4); onCollision resets both counters once it reaches maxSecurityTime.
		if (actualConsecutiveHits == maxConsecutiveHits - 1) {
			actualSecurityTime += Time.deltaTime;	
		}
		OnFireState();
		updateComboMultiplier();
		
		// zombieGruntSound must not be empty, since a random index into it is played when the
		// interval ends.
		if (currentTimeZombieGrunt > accumTimeZombieGrunt) {
			accumTimeZombieGrunt += Time.deltaTime;
		}
		else {
			accumTimeZombieGrunt = 0f;
			currentTimeZombieGrunt = Random.Range(minTimeZombieGrunt, maxTimeZombieGrunt);
			int soundIndex = Random.Range(0,zombieGruntSound.Length);
			SoundManager.Instance.Play2DSound(zombieGruntSound[soundIndex]);
		}
	}

	/// <summary>
	/// Restarts the full maxTimeOnFire window even if already burning.
	/// </summary>
	public void SetOnFire() {
		isFiring = true;
		timeOnFire = 0;
	}

	/// <summary>
	/// Each time more than timeToApplyFireDamage seconds pass, 25 points are added with the Flames
	/// icon, bypassing part and combo multipliers. With 0.3 s ticks over 10 s that is roughly 33
	/// ticks, about 825 points.
	/// </summary>
	private void OnFireState() {
		if (isFiring) {
			timeOnFire += Time.deltaTime;
			second += Time.deltaTime;
			if (timeOnFire > maxTimeOnFire) {
				isFiring = false;
				timeOnFire = 0;
			}
			else if (second > timeToApplyFireDamage) {
				second = 0;
				addScore((int) fireDamagePerSecond, Hud.TEXTURE_NAMES.Flames);
				SoundManager.Instance.Play2DSound( onFireSound );
			}
		}
	}

	private void setNextState(STATE nextState) {
		// No _params in this version.
		setNextState(nextState, null);
	}

	/// <summary>
	/// Each case sets up the state being entered, and state is assigned only afterwards, so code
	/// called from a case still sees the old state.
	/// </summary>
	private void setNextState(STATE nextState, object []_params) {
		// Exit state.
		switch (nextState)
		{
			
			// Everything disabled.
		case STATE.MOVING_CAMERA:
			initialForceScript.enabled = true;
			ragdollController.setRagdollActive( false );
			character.GetComponent<RagdollController>().restoreInitialPose();
			character.animation.Play("idle");
			ragdollController.reset();
			if(suitcase != null) suitcase.ResetSuitcase(false);
			
			score = 0;
			break;
			// Initial force enabled.
		case STATE.FLYING:
			// Disabling InitialForce stops a relaunch mid-flight. _params must hold a boxed
			// Vector3 at index 0, as setForce supplies; the one-argument overload passes null and
			// would throw here.
			initialForceScript.enabled = false;
			ragdollController.setRagdollActive( true );
			character.animation.Stop();
			// Parameters are force (Vector3).
			ragdollController.AddForce( (Vector3) _params[0] );
			SoundManager.Instance.Play2DSound( launchHitSound );
			break;
			
		case STATE.END:
			gameResults(Score);
			break;			
		}
		
		// Assign state.
		state = nextState;
	}

	/// <summary>
	/// Receives each ragdoll part's collision through the handler registered in Start; go is the
	/// part and collision the other body. Obstacles score with their own multiplier and extra
	/// points, and other surfaces go through the plain-hit path under the consecutive-hit cap.
	/// </summary>
	public void onCollision( GameObject go, Collision collision ) 
	{

		// Avoid colliding with ignore names.
		if (trapsIgnoreNames != null) {
			for(int i = 0; i < trapsIgnoreNames.Length; i++) {
				if (go.name == trapsIgnoreNames[i]) {
					return;
				} 
			}
		}
		
		// Avoid colliding with itself, colliding forces are calculated only for the colliders.
		if (collision.gameObject.layer != LayerMask.NameToLayer("zombie")) {
		
			bool isBroken = false;
			
			Component[] obstacles = collision.gameObject.GetComponents(typeof(Obstacle));
			bool isObstacle = false;
			
			// Treat obstacles.
			foreach (Component o in obstacles) 
			{
				isObstacle = true;

				Obstacle actObstacle = o as Obstacle;
				int extraPoints = actObstacle.scoreExtra;
				int multiplier = actObstacle.scoreMultiplier;
				
				// isBroken is still false here, so obstacle hits get no break bonus; -1 marks a
				// Suitcase part, which neither scores nor triggers the obstacle.
				int partPoints = getPartPoints(go, collision.impactForceSum.sqrMagnitude, isBroken, false);
				if (partPoints != -1) {
					// Example: 300 part points, multiplier 2 and 500 extra give 1100.
					int totalPoints = partPoints * multiplier + extraPoints;
					actObstacle.Collide(go, collision);
					// The first matching type picks the icon. A spring still collides but scores
					// nothing. A breakable raises the combo only from the next hit, since
					// partPoints is already computed.
					if (actObstacle as SpikesObstacle) {
						addScore(totalPoints, Hud.TEXTURE_NAMES.Spikes);
					} else if (actObstacle as SpringObstacle) {
						// Nothing to do.
					} else if (actObstacle as ExplosiveObstacle) {
						addScore(totalPoints, Hud.TEXTURE_NAMES.TNT);
					} else if (actObstacle as BreakableObstacle) {
						// Increase combo.
						increaseComboMultiplier();
						addScore(totalPoints, Hud.TEXTURE_NAMES.Cristals);
					} else if (actObstacle as BladesObstacle) {
						addScore(totalPoints, Hud.TEXTURE_NAMES.RadialSaw);
					} else if(actObstacle as CrusherObstacle) {
						addScore(totalPoints, Hud.TEXTURE_NAMES.Trituradora);
					} else if (actObstacle as NormalObstacle) {
						addScore(totalPoints, getTextureName(go, isBroken, false));
					}
				} 
			}
			
			// Treat collisions only if not colliding with obstacles, score obstacles with consecutive hits.
			if (!isObstacle && actualConsecutiveHits < maxConsecutiveHits - 1) {
				
				actualConsecutiveHits++;

				if(Blackboard.pauseOnCollision) {
					Time.timeScale = 0;
					lastCollision = collision.contacts[0].point;
				}

				// Relative speed of the two bodies; it drives decal count, blood or dust, and limb
				// breaking.
				float force = collision.relativeVelocity.magnitude;
				if(Blackboard.qualityManager && Blackboard.qualityManager.DecalsEnabled) {
					CreateBloodSplats(cameraZombie.getTarget().position, force);
				}
				if (force > minBloodForce) {
					if( bloodParticlePool != null )
					{
						bloodParticlePool.pop( collision.contacts[0].point, Quaternion.identity );
					}
					
					if(go.name == "neck") {
						AudioSource audioSource = go.GetComponent<AudioSource>();
						if( audioSource != null )
						{
							SoundManager.Instance.Play3DSound( headHitSound, audioSource );
						}
					}
					else {
						AudioSource audioSource = go.GetComponent<AudioSource>();
						if( audioSource != null )
						{
							int soundIndex = Random.Range(0,hardHitSound.Length);
							SoundManager.Instance.Play3DSound( hardHitSound[soundIndex], audioSource );
						}
					}

				}
				else if (force > minDustForce) {
					if( dustParticlePool != null )
					{
						dustParticlePool.pop( collision.contacts[0].point, Quaternion.identity );
					}
					
					AudioSource audioSource = go.GetComponent<AudioSource>();
					if( audioSource != null )
					{
						int soundIndex = Random.Range(0,smoothHitSound.Length);
						SoundManager.Instance.Play3DSound( smoothHitSound[soundIndex], audioSource );
					}					

				}
					
				// Limb broken.
				if (force > ragdollController.breakJointForce) {
					
					// The part may have no CharacterJoint, and the null is then recorded once like
					// any joint; each joint breaks, and earns break points, at most once per
					// round.
					CharacterJoint joint = go.GetComponent<CharacterJoint>();
					if (!brokenJoints.Contains(joint)) {
						brokenJoints.Add(joint);
						
						// Joint exists and its broken for the first time
						if(joint != null) {
							// SoftJointLimit is a struct, so each limit is copied, changed and
							// assigned back; the broken limb then twists through ±180 degrees,
							// with swing1 at 0 and swing2 at 45.
							SoftJointLimit softJointLimit = joint.lowTwistLimit;
							softJointLimit.limit = -180f;
							joint.lowTwistLimit = softJointLimit;													
							
							softJointLimit = joint.highTwistLimit;
							softJointLimit.limit = 180f;
							joint.highTwistLimit = softJointLimit;							
							
							softJointLimit = joint.swing1Limit;
							softJointLimit.limit = 0f;
							joint.swing1Limit = softJointLimit;	
							
							softJointLimit = joint.swing2Limit;
							softJointLimit.limit = 45f;
							joint.swing2Limit = softJointLimit;								
							
							isBroken = true;
							
							AudioSource audioSource = go.GetComponent<AudioSource>();
							if( audioSource != null )
							{
								int soundIndex = Random.Range(0,breakHitSound.Length);
								SoundManager.Instance.Play3DSound( breakHitSound[soundIndex], audioSource );
							}
						}
					}
					
				}
				
				// The combo is raised before scoring, so this hit already uses the new multiplier.
				if (collision.impactForceSum.sqrMagnitude > 1f) {
					// Increase combo only if really strong colliding.
					increaseComboMultiplier();
				
					// If the impact is strong enough
					int points = getPartPoints(go, collision.impactForceSum.sqrMagnitude, isBroken, false);
					
					// Update texture name
					Hud.TEXTURE_NAMES textureName = getTextureName(go, isBroken, false);
					addScore(points, textureName);
				}
				
				// Reset collision data.
			} else if (actualSecurityTime >= maxSecurityTime) {
				// Reached when the cap is hit or the other body is an obstacle, once the security
				// time has run out; plain hits can then count again.
				actualConsecutiveHits = 0;
				actualSecurityTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Skips LeftPart and RightPart. For both objects it fires the LimbChop child nearest go1's
	/// position. The first chop of a part with a CharacterJoint turns on slow motion and
	/// interpolation, and every chop scores a dismemberment.
	/// </summary>
	private void onJointBreak(GameObject go1, GameObject go2) {
		
		if(go1.name == "RightPart" || go1.name == "LeftPart") return;

		CharacterJoint joint = go1.GetComponent<CharacterJoint>();
		Vector3 jointPos = go1.transform.position;
		ragdollController.setPhysicsMaterial(go1.transform, ragdollController.noLimbMaterial);

		GameObject[] goList = {go1, go2};
		foreach(GameObject go in goList) {
			GameObject selectedChop = null;
			float minDistance = 1e9f;
			foreach(Transform neighbour in go.transform) {
				if(neighbour.gameObject.name == "LimbChop") {
					Vector3 dist = jointPos - neighbour.gameObject.transform.position;
					float sqrMagnitude = dist.sqrMagnitude;
					if(sqrMagnitude < minDistance) {
						minDistance = sqrMagnitude;
						selectedChop = neighbour.gameObject;
					}
				}
			}

			if(selectedChop != null) {

				selectedChop.GetComponent<ParticleController>().Activate(true);
				
				AudioSource audioSource = selectedChop.GetComponent<AudioSource>();
				if( audioSource != null )
				{
					SoundManager.Instance.Play3DSound( bloodFountainSound, audioSource );
				}
			}
		}

		// Only do this for body parts
		bool selectTexture = joint != null;
		

		// Slow motion when the first limb is chopped
		if(selectTexture && !cameraZombie.slowMotion) {
			cameraZombie.slowMotion = true;
			// Only Rigidbody components on the character's root object switch to interpolation.
			Component[] comp = character.GetComponents(typeof(Rigidbody));
			foreach(Component c in comp) {
				((Rigidbody)c).interpolation = RigidbodyInterpolation.Interpolate;
			}
		}
		SoundManager.Instance.Play2DSound( limbChopSound );
		// Scored as a force of 100: a head gives 100 × 10 × 4 = 4000 plus 5000 = 9000, and at
		// combo 2 the 18000 is capped to 10000.
		addScore(getPartPoints(go1, 100f, false, true), getTextureName(go1, false, true));
	}
	
	/// <summary>
	/// broken wins over dismember, and Torso and Pelvis ignore both flags. Any other tag returns
	/// None, which addScore discards, so such hits score nothing.
	/// </summary>
	private Hud.TEXTURE_NAMES getTextureName(GameObject colliderPart, bool broken, bool dismember) {
		Hud.TEXTURE_NAMES textureName = Hud.TEXTURE_NAMES.None;
		
		switch (colliderPart.tag) {
		case "Arm":
			if (broken) {
				textureName = Hud.TEXTURE_NAMES.ArmBreak;
			} else if (dismember) {
				textureName = Hud.TEXTURE_NAMES.ArmDismember;
			} else {
				textureName = Hud.TEXTURE_NAMES.ArmHit;
			}
			break;			
		case "Leg":
			if (broken) {
				textureName = Hud.TEXTURE_NAMES.LegBreak;
			} else if (dismember) {
				textureName = Hud.TEXTURE_NAMES.LegDismember;
			} else {
				textureName = Hud.TEXTURE_NAMES.LegHit;
			}
			break;
		case "Head":
		if (broken) {
				textureName = Hud.TEXTURE_NAMES.HeadBreak;
			} else if (dismember) {
				textureName = Hud.TEXTURE_NAMES.HeadDismember;
			} else {
				textureName = Hud.TEXTURE_NAMES.HeadHit;
			}
			break;
		case "Torso":
			textureName = Hud.TEXTURE_NAMES.BodyHit;
			break;
		case "Pelvis":
			textureName = Hud.TEXTURE_NAMES.PelvisHit;
			break;			
		}
		return textureName;
	}
	
	/// <summary>
	/// Points are force × 10 × the part multiplier, plus break and dismember bonuses, times the
	/// combo, capped at scoreClamp and truncated to int. Example: a torso hit of force 50 at combo
	/// 3 gives 50 × 10 × 2 × 3 = 3000. Suitcase returns -1, and unlisted tags keep multiplier 1.
	/// </summary>
	private int getPartPoints(GameObject colliderPart, float force, bool broken, bool dismember) {
		
		float points = force * forceMultiplier;
		float multiplier = 1;
		
		// Tag suitcase cancel all other tags.
		if (colliderPart.tag != "Suitcase") {
		
			switch (colliderPart.tag) {
			case "Arm":
				multiplier = armMultiplier;
				break;			
			case "Leg":
				multiplier = legMultiplier;
				break;
			case "Head":
				multiplier = headMultiplier;
				break;
			case "Torso":
				multiplier = torsoMultiplier;
				break;
			case "Pelvis":
				multiplier = pelvisMultiplier;
				break;			
			}
			
			points *= multiplier;
			
			// Unbind points if arm broken or dismemberment.
			if (broken) {
				points += breakExtraPoints;
			}
			if (dismember) {
				points += dismemberExtraPoints;
			}
	
			points *= getComboMultiplier();
			
			points = Mathf.Clamp(points, points, scoreClamp);
		}
		else {
			points = -1f;
		}
		return (int)points;
	}
	
	/// <summary>
	/// Points are dropped after the round ends, when not positive, or when the icon is None, so the
	/// total and the HUD list move together.
	/// </summary>
	public void addScore(int newScore, Hud.TEXTURE_NAMES textureName) {
		if(state != STATE.END) {
			if(newScore > 0) {
				if(textureName != Hud.TEXTURE_NAMES.None) {
					
					// Totalscore
					score += newScore;
					hud.addCollision(textureName, newScore);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every frame from Update; the combo falls straight back to 1, not step by step.
	/// </summary>
	public void updateComboMultiplier() {
		if (actualTimeBetweenHits >= maxTimeBetweenHits) {
			comboMultiplier = 1;
		}
	}
	
	/// <summary>
	/// Restarts the two-second window and raises the combo by one, up to 20.
	/// </summary>
	public void increaseComboMultiplier() {
		actualTimeBetweenHits = 0;
		if (comboMultiplier < maxComboMultiplier) {
			comboMultiplier += 1;
		}
	}
	
	public int getComboMultiplier() {
		return comboMultiplier;
	}
	
	public int getMaxComboMultiplier() {
		return maxComboMultiplier;
	}
	
	/// <summary>
	/// InitialForce calls this on a valid release to start the flight.
	/// </summary>
	public void setForce (Vector3 force) {
		setNextState(STATE.FLYING, new object[]{force});
	}
	
	// Score: number to display
	private void gameResults(int score) {

		// The stored score is read before UploadAndStoreScore runs, so FinalScores compares with
		// the value held before this round's upload.
		int levelIndex = (int)Blackboard.activeGameLevel;
		int previousScore = 0;
		// eLevelNone has no stored level data, so it compares against a previous score of 0.
		if(levelIndex != (int)Blackboard.eLevelId.eLevelNone) {
			GameState.LevelData levelData = Blackboard.gameState.GetLevelData(levelIndex);
			previousScore = levelData.score;
		}
		if(GameManager.GetInstance() != null) {
			GameManager.GetInstance().UploadAndStoreScore((int)Blackboard.activeGameLevel, score);
		}
		hud.ResetIconList();
		hud.m_finalScoresMenuObject.GetComponent<FinalScores>().Launch(score, previousScore);
	}
	
	/// <summary>
	/// Every fifth retry shows an ad. The round is then rebuilt: camera, ragdoll and score through
	/// MOVING_CAMERA, then every obstacle, the broken-joint list, combo, fire state and HUD.
	/// </summary>
	public void Retry() {
		retryCounter++;
		if(retryCounter >= 5) {
			ShowFullScreenAd();
			retryCounter = 0;
		}

		cameraZombie.Reset();
		finishTimer = timeToFinish;
		
		setNextState(STATE.MOVING_CAMERA);
		
		foreach(Obstacle o in sceneObstacles) {
			o.Reset();
		}
		
		brokenJoints.Clear();
		comboMultiplier = 1;
		isFiring = false;
		timeOnFire = 0;
		second = 0;
		hud.Reset();
	}
	
	/// <summary>
	/// InitialForce times drags with realtimeSinceStartup, which keeps counting while timeScale is
	/// 0.
	/// </summary>
	public void Pause()
	{		
		Time.timeScale = 0;		
	}
	
	public void Resume()
	{
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// timeScale is global and survives scene loads, so it is restored before going to the level
	/// menu.
	/// </summary>
	public void Exit()
	{
		Time.timeScale = 1;
		
		Blackboard.SaveGame();
		LoadingScene.loadScene("MenuLevelSelect");
		
	}
	/// <summary>
	/// Casts random rays up to 1 unit from the target against DecalEnabled objects and places a
	/// pooled decal at each hit. Random.Range's int upper bound is exclusive, so forces up to 4
	/// give 4–7 rays, above 4 up to 6 give 8–11, and above 6 give 15–19.
	/// </summary>
	private void CreateBloodSplats(Vector3 splatOrigin, float force) {
		Matrix4x4 m = Matrix4x4.TRS(splatOrigin, Quaternion.identity, Vector3.one);

		// Set number of decals
		int minDecals = 4;
		int maxDecals = 8;
		if(force > 2f && force <= 4f) {
			// Default
		}
		else if (force > 4f && force <= 6f) {
			minDecals = 8;
			maxDecals = 12;
		}
		else if (force > 6f) {
			minDecals = 15;
			maxDecals = 20;
		}

		int randomDecals = Random.Range(minDecals, maxDecals);

		int mask = 1 << LayerMask.NameToLayer("DecalEnabled");
		for(int i = 0; i < randomDecals; i++) {
			Vector3 rnd = m.MultiplyVector(Random.onUnitSphere);

			RaycastHit hitResult = new RaycastHit();
			if(Physics.Raycast(splatOrigin, rnd, out hitResult, 1f, mask)) {
				GameObject go = GetBloodDecal();
				if(go != null) {
					// Lifted 0.01 along the normal so the decal sits just above the surface, not
					// inside it.
					go.transform.position = hitResult.point + hitResult.normal * 0.01f;
					go.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitResult.normal);

					// GetBloodDecal reset the scale to one, so x and z land between 0.25 and 0.5
					// instead of shrinking further on each reuse.
					float randomize = 0.25f + Random.value * 0.25f;
					float x = go.transform.localScale.x * randomize;
					float z = go.transform.localScale.z * randomize;
					go.transform.localScale = new Vector3(x, go.transform.localScale.y, z);

					// Random rotation
					int r = Random.Range(0, 359);
					// Spins the decal 0 to 358 degrees about the surface normal.
					go.transform.RotateAround(hitResult.point, hitResult.normal, r);
					
				}
			}
		}
	}

	/// <summary>
	/// When all nDecals are active, the oldest is taken from the front and moved to the back;
	/// otherwise the first inactive one in the array is used. Either way its scale goes back to
	/// one.
	/// </summary>
	private GameObject GetBloodDecal() {
		if(activeBloodDecals.Count == nDecals) {
			GameObject go = activeBloodDecals[0];
			go.active = true;
			go.transform.localScale = Vector3.one;
			activeBloodDecals.RemoveAt(0);
			// The reused decal goes to the end, as the newest.
			activeBloodDecals.Add(go);
			return go;
		}
		
		for(int i = 0; i < nDecals; i++) {
			GameObject go = bloodDecals[i];
			if(!go.active) {
				activeBloodDecals.Add(go);
				go.transform.localScale = Vector3.one;
				go.active = true;
				return go;
			}
		}
		return null;
	}
}
