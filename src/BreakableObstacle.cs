using UnityEngine;

// Esta clase no lleva reloj, únicamente depende de los choques con los zombis, y el reset será tras el final del módulo o tras tiempo muerto
public class BreakableObstacle : Obstacle
{
    // Atributos
    public float additionalForce;
    /// <summary>
    /// Non-null marks the glass as already broken; Reset clears it.
    /// </summary>
    private GameObject cristals;

    public AudioClip breakSound;

    public GameObject prefabCristals;

    public override void Collide(GameObject _bodyPart, Collision _collision)
    {
        Logger.Log("BreakableObstacle.Collide()");
        
        // Solo realizar la acción si no se ha hecho previamente
        if (cristals == null)
        {
            // Realizar efectos (particulas cristalizar) y fuerza sobre el objeto impactado
            ContactPoint contact;

            // El 0 es el paquete de puntos sobre la superficie de contacto (ver doc de unity colision.contacts)
            for (int i = 0; i < _collision.contacts.Length; ++i)
            {
                contact = _collision.contacts[i];

                cristals = (GameObject)GameObject.Instantiate(prefabCristals, contact.point, Quaternion.identity);
                cristals.GetComponent<ParticleAnimator>().autodestruct = true;

                // Aplicar fuerza sobre el zombi (de momento es un explosion force)
                if (contact.thisCollider.rigidbody != null)
                {
                    contact.thisCollider.rigidbody.AddExplosionForce(additionalForce, contact.point, contact.normal.magnitude);
                }

                // Sonido de cristal rompiéndose
                SoundManager.Instance.Play2DSound(breakSound);

                // Desactivar el objeto
                gameObject.SetActiveRecursively(false);

                break;
            }
        }

    }

    public override void Reset()
    {
        Logger.Log("BreakableObstacle.Reset()");
        cristals = null;
        // Reactivates the object so it can break again.
        gameObject.SetActiveRecursively(true);
    }
}
