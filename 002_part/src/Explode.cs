/*
 * Sets the object off on its first collision with an object on one of collisionLayer's layers. The
 * hit records the colliders in range, starts the fire particles and sound, and sets a push that
 * FixedUpdate reapplies every physics step. After visibilityTime seconds the renderer is hidden,
 * explosion force is applied to each recorded rigidbody and an analytics event is logged.
 * destructionTime seconds later the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Explode : MonoBehaviour
{
    public float forceMultiplier = 1000;
    public ParticleSystem fireParticle;
    public int[] collisionLayer;
    public AudioClip explosionSound;
    public float rangeOfExplosion;
    public float powerOfExplosion;
    public float visibilityTime, destructionTime;

    private bool addForce;
    private Collider[] objs;
    private Vector3 force;
    private bool exploding;
    public void FixedUpdate()
    {
        rigidbody.AddForce(force);
    }


    public void OnCollisionEnter(Collision col)
    {
        if (exploding)
            return;

        foreach (int i in collisionLayer)
        {
            if (i == col.gameObject.layer)
            {
                exploding = true;
                objs = Physics.OverlapSphere(transform.position, rangeOfExplosion);
                // The force points against the first contact's normal with length forceMultiplier;
                // it is zero until here, so FixedUpdate adds nothing before the hit.
                force = -(col.contacts[0].normal.normalized) * forceMultiplier;
                fireParticle.gameObject.SetActive(true);
                fireParticle.Play();
                MonoSingleton<GameStateManager>.Instance.PlaySound(explosionSound);
                StartCoroutine("DestroyAfterTime");
                rigidbody.AddForce(force);
                
            }

        }
    }

    IEnumerator DestroyAfterTime()
    {
        float step = visibilityTime;
        while (step > 0)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        renderer.enabled = false;
        // Colliders destroyed during the wait compare equal to null and are skipped, as are any
        // without a rigidbody.
        foreach (Collider C in objs)
        {
            if (C != null)
            {
                Rigidbody R = C.rigidbody;
                if (R == null)
                    continue;
                R.AddExplosionForce(powerOfExplosion, transform.position, rangeOfExplosion);
            }

        }
        MonoSingleton<GameStateManager>.Instance.LogAnalytics("Cylinder Exploded");
        step = destructionTime;
        while (step > 0)
        {
            step -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
