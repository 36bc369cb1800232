/*
 * Pushes every rigidbody within radius away from this object's position, once, in Start when it is
 * spawned.
 */
using UnityEngine;

public class ExplosionArea : MonoBehaviour
{
    public float radius = 5.0f;
    public float power = 800.0f;

    // Use this for initialization
    void Start() {
        Vector3 explosionPos = transform.position;
            Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
            foreach (Collider hit in colliders)
            {//kolejno zaznaczone obiekty
                Rigidbody rigb = hit.GetComponent<Rigidbody>();
                if (rigb != null)
                {
                    // The force fades with distance to zero at radius. An upwards modifier of 3
                    // also lifts the objects.
                    rigb.AddExplosionForce(power, explosionPos, radius, 3.0f);
                }
            }
        
    }
    
}
