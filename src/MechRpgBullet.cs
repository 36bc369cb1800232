/*
 * A rocket projectile that explodes on contact with most objects and otherwise removes itself 100
 * s after Start. Fire launches it with an impulse toward a point, while MechRocketHandler sets its
 * velocity directly instead. Trigger handling skips open base doors, always explodes on layer 11,
 * and on other layers ignores a long list of names of projectiles, mechs, pickups and doors.
 */
using UnityEngine;

public class MechRpgBullet : MonoBehaviour
{
    private bool isActive = false;

    private Rigidbody _rb;

    public GameObject NormalExplosion;
    public GameObject ToonExplosion;
    public GameObject Spark;
    private float _lifeTime = 1f;
    private float _endLife = 100f;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // MechRocketHandler launches the rocket without Fire, so its 100 s lifetime starts here.
        _endLife = Time.time + 100f;
        isActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive && Time.time >= _endLife)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Treats fw as a world position: the body turns to look at it and is pushed along its new
    /// forward by an impulse of 30.
    /// </summary>
    public void Fire(Vector3 fw)
    {
        _lifeTime = 100f;
        var force = 30f;

        Vector3 direction;

        // Near zero means a length under 1e-5; the rocket is then pushed backward along its
        // current forward.
        if (IsCloseToZero(fw))
        {
            _rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
        }
        else
        {

            _rb.transform.LookAt(fw);


            direction = _rb.transform.forward;

            _rb.AddForce(direction * force, ForceMode.Impulse);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Disable rocket explisive effect on open base door trigger
        if (other.gameObject.name.StartsWith("BaseDoor"))
        {
            // A closed door, or a BaseDoor object without a Door component, falls through; it
            // still explodes the rocket on layer 11, while the name list below excludes it.
            Door door = other.GetComponent<Door>();

            if(door != null && door.IsOpened)
            {
                // Trigger was base door open area
                return;
            }
        }

        // Layer 11 always detonates, even for names on the exclusion list below.
        if (other.gameObject.layer == 11)
        {

            Instantiate(NormalExplosion, this.transform.position, Quaternion.identity);

            Instantiate(ToonExplosion, this.transform.position, Quaternion.identity);
            Destroy(gameObject);
            return;
        }

        // The exclusions keep projectiles, mechs, explosion spheres, pickups and door triggers
        // from setting off the rocket.
        if (other.gameObject.name != "Rpg_Bullet" && other.gameObject.name != "Mechwarrior" &&
                   other.gameObject.name != "Mechwarrior (1)" && other.gameObject.name != "Mechwarrior (2)" && other.gameObject.name != "Mechwarrior (3)" &&
                   other.gameObject.name != "Mechwarrior (4)" && other.gameObject.name != "Bullet" && other.gameObject.name != "Flame" &&
                  !other.gameObject.name.StartsWith("Flame") && !other.gameObject.name.StartsWith("Rpg_Bullet") && !other.gameObject.name.StartsWith("EnemyBullet") &&
                  !other.gameObject.name.StartsWith("ExploSphere") && !other.gameObject.name.StartsWith("ShotgunExploSphere") && !other.gameObject.name.StartsWith("Gun") &&
                  !other.gameObject.name.StartsWith("WeaponItem") && !other.gameObject.name.StartsWith("ItemPickup") && !other.gameObject.name.StartsWith("KeyCards") &&
                  !other.gameObject.name.StartsWith("Ammos") && !other.gameObject.name.StartsWith("BaseDoor") && other.gameObject.name != "GarageTrigger" &&
                  other.gameObject.name != "Gun" && other.gameObject.name != "BaseDoor (1)" && other.gameObject.name != "BaseDoor (2)" &&
                  other.gameObject.name != "BaseDoor (3)" && other.gameObject.name != "BaseDoor (4)" && other.gameObject.name != "BaseDoor (5)" &&
                  other.gameObject.name != "ExploSphere" && !other.gameObject.name.Contains("WeaponItem") && !other.gameObject.name.Contains("Bullet(") && !other.gameObject.name.Contains("EnemyBullet"))
        {


            Instantiate(NormalExplosion, this.transform.position, Quaternion.identity);

            Instantiate(ToonExplosion, this.transform.position, Quaternion.identity);
            // Destroy is deferred to the end of the frame, so the log below still runs.
            Destroy(gameObject);
        }

        // Reached for every contact except open doors and layer 11.
        Debug.Log("MECH RPG DESTROYED AT: " + other.gameObject.name);
    }

    /// <summary>
    /// Comparing squared length avoids a square root; 1e-10 squared means a length under 1e-5.
    /// </summary>
    bool IsCloseToZero(Vector3 vec, float sqrEpsilon = 1e-10f)
        => vec.sqrMagnitude < sqrEpsilon;
}
