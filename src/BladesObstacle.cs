using UnityEngine;

public class BladesObstacle : Obstacle
{
    // Atributos
    public GameObject[] blades;

    public int bladesTorqueVelocity = 500;
    public float totalTrappedTime = 5;
    public float finalExplosionForce = 10000;
    public float finalExplosionForceRadius = 10;
    public float timeForReset = 0.5f;
    public float shakeMultiplier = 2.0f;
    public float timeForHit = 1;

    public GameObject baseObstacle;

    public AudioClip meatCutSound;

    bool isTrapped = false;
    FixedJoint trappJoint;
    Rigidbody trappBody;
    float accumTrappedTime = 0;
    Vector3 trappAnchor = Vector3.zero;

    public GameObject BloodSplat;
    public ParticleController sparkParticles;

    float accumTimeForHit;

    ////////////////
    /// FUNCTIONS //
    ////////////////

    // Metodos
    public void Update()
    {
        for (int i = 0; i < blades.Length; ++i)
        {
            // Aplicar una fuerza de giro a las aspas (ir girando el transform)
            blades[i].transform.Rotate(Vector3.forward * Time.deltaTime * bladesTorqueVelocity);
        }

        // Zombi atrapado, animación de destrozo (ligeros movimientos), muerte (múltiples declichazos por el tiempo) y eliminación.
        if (trappJoint != null)
        {
            // Durante el tiempo de trappeo, movemos al zombi como si fuese un body part
            if (totalTrappedTime > accumTrappedTime)
            {
                accumTrappedTime += Time.deltaTime;

                // Jitters the trapped body around its anchor; ClosestPointOnBounds keeps the point
                // inside this collider's bounds.
                baseObstacle.transform.position = collider.ClosestPointOnBounds(new Vector3(trappAnchor.x + Random.insideUnitSphere.x * shakeMultiplier * Random.Range(-1f, 1f),
                    trappAnchor.y + Random.insideUnitSphere.y * shakeMultiplier * Random.Range(-1f, 1f),
                    trappAnchor.z + Random.insideUnitSphere.z * shakeMultiplier * Random.Range(-1f, 1f)));

                // Cada n segundos, en los que el player no pulsa nada, el zombi recibe un hit
                if (timeForHit > accumTimeForHit)
                {
                    // Counts up to timeForHit; hits then repeat every timeForHit seconds while
                    // trapped.
                    accumTimeForHit += Time.deltaTime;
                }
                else
                {
                    accumTimeForHit = 0;

                    // Streaming de un sonido
                    SoundManager.Instance.Play2DSound(meatCutSound);

                    // El zombi gruñe
                    int v_zombieSoundIndex = Random.Range(0, Blackboard.playingState.zombieGruntSound.Length);
                    SoundManager.Instance.Play2DSound(Blackboard.playingState.zombieGruntSound[v_zombieSoundIndex]);

                    sparkParticles.Activate(true);

                    // Each hit adds scoreExtra times scoreMultiplier.
                    Blackboard.playingState.addScore(scoreExtra * scoreMultiplier, Hud.TEXTURE_NAMES.RadialSaw);
                }
            }
            //El zombi deja de estar atrapado, se elimina el fixed joint aplicamos una fuerza de explosion y reseteamos el módulo
            else
            {
                accumTrappedTime = 0;

                // Destroy takes effect at the end of the frame; after that the reference compares
                // equal to null and this branch stops.
                Destroy(trappJoint);

                trappBody.AddExplosionForce(finalExplosionForce, gameObject.transform.position, finalExplosionForceRadius);

                // isTrapped stays true until Reset runs, so no other body is caught meanwhile.
                Invoke("Reset", timeForReset);
            }
        }

    }

    public void OnTriggerEnter(Collider other)
    {
        // IA's colliders se "ajustan" a los obstáculos estáticos pero los obstáculos siguen siendo "tugables", así que el final del slot es un sensor
        Logger.Log("BladesObstacle.OnTriggerEnter()");

        // Enganchar el zombi y hacer el fixed joint
        if (!isTrapped && other.rigidbody != null)
        {
            // Enganchamos el cuerpo
            isTrapped = true;

            // Moves the base onto the body before adding the joint, so the joint holds the body
            // where it entered.
            baseObstacle.transform.position = other.rigidbody.transform.position;
            trappAnchor = baseObstacle.transform.position;
            trappJoint = baseObstacle.AddComponent<FixedJoint>();
            trappBody = other.rigidbody;
            trappJoint.connectedBody = trappBody;

            // Starting at timeForHit makes the first hit land on the next Update.
            accumTimeForHit = timeForHit;
        }
    }

    public override void Collide(GameObject _bodyPart, Collision _collision)
    {
        // Do nothing, le afecta el OnTriggerEnter
    }

    public override void Reset()
    {
        Logger.Log("BladesObstacle.Reset()");
        // Base 
        isTrapped = false;

        if (trappJoint != null)
        {
            Destroy(trappJoint);
            trappJoint = null;
        }

        // Timers are cleared so the next trap gets the full trapped time.
        accumTrappedTime = 0;
    }

}
