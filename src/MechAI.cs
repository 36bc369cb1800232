/*
 * Runs a mech enemy that stands idle until a raycast reaches the player, then fires from its arms
 * while turning toward them; once sight is lost it walks toward the player for up to 45 s with a
 * looping voice, then stops again. Update moves between these states through isTriggered,
 * isShooting and isWalking, while Shoot and StopShoot alternate gun and rocket volleys paced by
 * nextTimeToFire. Gun bullets are spawned in shootAnimation, which Events raises with an event
 * name. Health falls through TakeDamage or trigger contacts, and below 1 the mech explodes, leaves
 * parts and deregisters from EnemyManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class MechAI : MonoBehaviour
{
    private Transform playersTransform;
    private GameObject playerCenter;
    [SerializeField]
    public NavMeshAgent enemyNavMeshAgent;

    private float speed = 0.47f;

    /// <summary>
    /// Maximum raycast distance, in world units, used by PlayerInRange.
    /// </summary>
    private float range = 200f;

    private float _health = 100f;

    public GameObject UpperBody;
    public GameObject LeftArm;
    public GameObject RightArm;

    public GameObject ShootPos;

    public GameObject Rocket_Left_1;
    public GameObject Rocket_Left_2;
    public GameObject Rocket_Left_3;
    public GameObject Rocket_Left_4;

    public GameObject Rocket_Right_1;
    public GameObject Rocket_Right_2;
    public GameObject Rocket_Right_3;
    public GameObject Rocket_Right_4;

    public GameObject Fire_Left_Pos;
    public GameObject Fire_Right_Pos;

    public GameObject Flash_Gun_Left_Obj;
    public GameObject Flash_Gun_Right_Obj;

    public GameObject Flash_Rocket_Left_Obj;
    public GameObject Flash_Rocket_Right_Obj;

    public LayerMask raycastLayerMask;


    Animator LegAnimator;
    public Animator GunAnimator;
    public Animator RocketAnimator;

    /// <summary>
    /// Refreshed to now + SHOOT_TIME on every frame the player is visible, so the shooting block in
    /// Update keeps running for up to 1 s after sight is lost, as long as isShooting stays set.
    /// </summary>
    private float shoot_end = 200f;

    /// <summary>
    /// Set to now + WALKING_TIME when a walk starts.
    /// </summary>
    private float walking_end = 200f;

    /// <summary>
    /// Earliest time the next volley may start or the running one may stop; every start and stop
    /// pushes it forward.
    /// </summary>
    private float nextTimeToFire = 0f;

    private bool _hasPath;

    private NavMeshAgent _agent;
    private Queue<Vector3> _cornerQueue;
    private Vector3 _currentDestination;
    private Vector3 _direction;
    private float _currentDistance;


    private const float SHOOT_TIME = 1f;
    private const float WALKING_TIME = 45f;

    private bool isShooting = false;
    private bool isWalking = false;

    /// <summary>
    /// Set while the player is visible so that the first frame without sight starts exactly one
    /// walk.
    /// </summary>
    private bool isTriggered = false;

    public AudioSource MechTalking;
    public AudioSource MechWalking;
    public AudioSource MechShooting;

    /// <summary>
    /// Makes the first volley after spawn a gun volley, never rockets.
    /// </summary>
    private bool isFirstShoot = true;

    /// <summary>
    /// True while the gun loop sound plays; gates the pitch adjustment at the end of Update.
    /// </summary>
    private bool _gunShootStarted = false;
    /// <summary>
    /// Records which weapon the running volley uses so StopShoot calls the matching stop.
    /// </summary>
    private bool IsRocketShooting = false;
    /// <summary>
    /// True between a volley's start and its stop; Shoot starts nothing while it is set.
    /// </summary>
    private bool IsStillShooting = false;

    public GameObject MechBullet;

    public EnemyAnimationEvents Events;

    public GameObject Explosion;
    public GameObject MechParts;

    void Start()
    {
        playersTransform = FindObjectOfType<PlayerMove>().transform;

        GameObject[] playerCenters = GameObject.FindGameObjectsWithTag("PlayerCenter");
        if (playerCenters.Length > 0)
        {
            playerCenter = playerCenters[0];
        }

        LegAnimator = GetComponent<Animator>();
        LegAnimator.SetBool("Walking", false);
        // The mech starts idle; movement is enabled only when a walk begins in Update.
        enemyNavMeshAgent.isStopped = true;

        Flash_Gun_Left_Obj.SetActive(false);
        Flash_Gun_Right_Obj.SetActive(false);
        Flash_Rocket_Left_Obj.SetActive(false);
        Flash_Rocket_Right_Obj.SetActive(false);

        SetupPath(enemyNavMeshAgent.path);

        // Gun bullets are spawned only through this subscription.
        Events.shootAnimation += shootAnimation;
    }

    /// <summary>
    /// Fires one bullet from the matching arm for MechRightArmShoot or MechLeftArmShoot and ignores
    /// any other name. Player references are looked up again if they are missing, and without them
    /// nothing is fired.
    /// </summary>
    private void shootAnimation(string s)
    {
        if (playersTransform == null)
        {
            playersTransform = FindObjectOfType<PlayerMove>().transform;
        }
        if (playerCenter == null)
        {
            GameObject[] playerCenters = GameObject.FindGameObjectsWithTag("PlayerCenter");
            if (playerCenters.Length > 0)
            {
                playerCenter = playerCenters[0];
            }
        }

        if (playersTransform == null) return;
        if (playerCenter == null) return;

        if (s == "MechRightArmShoot")
        {
            var bullet = Instantiate(MechBullet, Fire_Right_Pos.transform.position, this.transform.rotation);
            Rigidbody bulletRb = bullet.GetComponent<Rigidbody>();

            // Aims 0.7 units above the player's center object; normalizing keeps bullet speed at
            // 50 whatever the distance.
            Vector3 fw = (new Vector3(0f, 0.7f, 0f) + playerCenter.transform.position - Fire_Right_Pos.transform.position);

            bulletRb.velocity = fw.normalized * 50f;
        }

        if (s == "MechLeftArmShoot")
        {
            var bullet = Instantiate(MechBullet, Fire_Left_Pos.transform.position, this.transform.rotation);
            Rigidbody bulletRb = bullet.GetComponent<Rigidbody>();

            Vector3 fw = (new Vector3(0f, 0.7f, 0f) + playerCenter.transform.position - Fire_Left_Pos.transform.position);

            bulletRb.velocity = fw.normalized * 50f;


        }
    }

    /// <summary>
    /// Copies the agent's current path corners into the queue that MoveAlongPath consumes.
    /// </summary>
    private void SetupPath(NavMeshPath path)
    {
        _cornerQueue = new Queue<Vector3>();

        foreach (var corner in path.corners)
        {
            _cornerQueue.Enqueue(corner);
        }
        GetNextCorner();
        _hasPath = true;

    }

    private void MoveAlongPath()
    {
        if (_hasPath)
        {

            // The next corner is taken once the current one is within 1 unit.
            _currentDistance = (_currentDestination - this.transform.position).sqrMagnitude;

            if (_currentDistance > 1)
            {
                // Step length follows from the unnormalized _direction set in GetNextCorner, as in
                // KillerAI's path follower.
                this.transform.position += _direction * 0.4f * Time.deltaTime;
            }
            else
            {
                GetNextCorner();
            }
        }
    }

    /// <summary>
    /// Damage entry for other scripts; unlike the trigger path, a kill here also plays the
    /// enemy-destroyed vocal.
    /// </summary>
    internal void TakeDamage(float v)
    {
        _health -= v;
        if (_health < 1)
        {
            Instantiate(Explosion, this.transform.position, this.transform.rotation);

            // Parts are scaled 2x here, against 0.8x for the KillerAI wreck.
            Instantiate(MechParts, this.transform.position, this.transform.rotation).transform.localScale = new Vector3(2f, 2f, 2f);

            EnemyManager.Instance.RemoveInstanceRegistration(gameObject.transform.GetInstanceID());

            Vocal.Instance.PlayEnemyDestroyed();
            Destroy(gameObject);
        }
    }

    private void GetNextCorner()
    {
        if (_cornerQueue.Count > 0)
        {
            _currentDestination = _cornerQueue.Dequeue();
            // Unnormalized offset from the current position; MoveAlongPath scales it by 0.4 per
            // second.
            _direction = _currentDestination - this.transform.position;
            _hasPath = true;
        }
        else
        {
            _hasPath = false;
        }
    }

    void Update()
    {
        if (!this.gameObject.activeSelf) return;

        // Line of sight, not distance, decides engagement; see PlayerInRange.
        if (PlayerInRange())
        {
            if (LegAnimator == null)
            {
                LegAnimator = GetComponent<Animator>();
            }
            LegAnimator.SetBool("Walking", false);
            shoot_end = Time.time + SHOOT_TIME;

            isTriggered = true;

            isShooting = true;

            MechTalking.loop = false;
            // The walking voice is cut while engaging.
            MechTalking.Stop();
        }
        else
        {
            // Runs once per loss of sight, because isTriggered is cleared here and set again only
            // when the player is seen.
            if (isTriggered)
            {
                MechTalking.Play();
                MechTalking.loop = true;


                LegAnimator.SetBool("Walking", true);
                isWalking = true;
                isTriggered = false;

                walking_end = Time.time + WALKING_TIME;

                enemyNavMeshAgent.isStopped = false;

            }
            // Called on every frame without sight, but it only acts once a volley is running and
            // its nextTimeToFire has passed.
            StopShoot();
        }

        // A walk that times out returns the mech to idle, and it stays idle until the player is
        // seen and then lost again.
        if (isWalking && Time.time > walking_end)
        {
            isWalking = false;
            LegAnimator.SetBool("Walking", false);

            MechTalking.loop = false;
            MechTalking.Stop();


            enemyNavMeshAgent.isStopped = true;
        }

        // Keeps the agent stopped while shooting, as GunShootStart and RocketGunShootStart do.
        if (isShooting && shoot_end > Time.time)
        {
            RotateToPlayer();
            Shoot();
            enemyNavMeshAgent.isStopped = true;
        }
        // This block runs after the shooting block, so when both flags are set the agent ends the
        // frame unstopped.
        if (isWalking)
        {
            LegAnimator.SetBool("Walking", true);

            MoveAlongPath();
            RotateToPlayer();

            enemyNavMeshAgent.SetDestination(playersTransform.position);
            enemyNavMeshAgent.isStopped = false;
        }

        // Make sfx pitch slower for slow motion
        if(_gunShootStarted && PlayerInventory.Instance != null)
        {
            // Checked every frame, so the pitch follows bullet time starting or ending in the
            // middle of a volley.
            if(PlayerInventory.Instance.BulletTimeInProgress())
            {
                MechShooting.pitch = 0.55f;
            }
            else
            {
                MechShooting.pitch = 1.0f;
            }
        }
    }

    private void Shoot()
    {
        // No volley starts against a missing or dead player.
        if (PlayerHealth.Instance == null) return;
        if (PlayerHealth.Instance.IsDead) return;

        // A new volley needs the previous one stopped and its cooldown elapsed.
        if (!IsStillShooting && Time.time >= nextTimeToFire)
        {
            if (isFirstShoot)
            {
                IsRocketShooting = false;
                GunShootStart();
                IsStillShooting = true;

                isFirstShoot = false;
                return;
            }

            // The integer Random.Range excludes 20, so the roll is 1 to 19 and 12 to 19 pick
            // rockets: 8 chances in 19, about 42%.
            if (Random.Range(1, 20) > 11)
            {
                IsRocketShooting = true;

                RocketGunShootStart();
            }
            else
            {
                IsRocketShooting = false;
                GunShootStart();
            }
            IsStillShooting = true;
        }
    }

    private void StopShoot()
    {
        // A volley lasts at least as long as its start cooldown: 0.8 s for the gun, 1.2 s for
        // rockets.
        if (IsStillShooting && Time.time >= nextTimeToFire)
        {
            if (!IsRocketShooting)
            {
                GunShootStop();
            }
            else
            {
                RocketGunShootStop();
            }
            IsStillShooting = false;
        }
    }

    private void GunShootStart()
    {
        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        GunAnimator.SetInteger("Shoot", 1);
        // Minimum gun volley length before StopShoot may end it.
        nextTimeToFire = Time.time + 0.8f;

        MechShooting.loop = true;
        MechShooting.Play();

        enemyNavMeshAgent.isStopped = true;
        _gunShootStarted = true;
    }

    private void GunShootStop()
    {
        GunAnimator.SetInteger("Shoot", 0);
        // Pause after a gun volley before Shoot may start another.
        nextTimeToFire = Time.time + 1f;
        // Clearing isShooting ends the shooting block in Update until the player is seen again.
        isShooting = false;

        MechShooting.loop = false;
        MechShooting.Stop();
        _gunShootStarted = false;

    }

    private void RocketGunShootStart()
    {
        if(PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return;
        }
        // Only the rocket animator is switched; MechShooting is not started here.
        RocketAnimator.SetInteger("Shoot", 1);
        nextTimeToFire = Time.time + 1.2f;

        enemyNavMeshAgent.isStopped = true;
    }

    private void RocketGunShootStop()
    {
        RocketAnimator.SetInteger("Shoot", 0);
        nextTimeToFire = Time.time + 1.1f;

        MechShooting.Stop();
    }

    /// <summary>
    /// Turns the upper body and the shoot point toward the player, each blended from the mech
    /// root's rotation.
    /// </summary>
    private void RotateToPlayer()
    {

        var lookRot = Quaternion.LookRotation((playersTransform.position - UpperBody.transform.position).normalized);

        lookRot.x = 0;
        lookRot.z = 0;
        UpperBody.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRot, speed * Time.time);

        var lookRot2 = Quaternion.LookRotation((playersTransform.position - ShootPos.transform.position).normalized);
        ShootPos.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRot2, speed * Time.time);
    }

    private bool PlayerInRange()
    {
        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return false;
        }

        RaycastHit hit;

        // The cast starts at the mech's root, not at ShootPos.
        var toPlayer = playersTransform.position - this.transform.position;



        // Scene-view debug line only; it does not affect the result.
        Debug.DrawRay(ShootPos.transform.position, this.transform.forward, Color.green);

        // The first collider in raycastLayerMask along the line decides, so any masked object
        // between mech and player blocks sight; beyond 200 units nothing is hit.
        if (Physics.Raycast(this.transform.position, toPlayer, out hit, range, raycastLayerMask))
        {
            // Only an object named exactly PlayerModel counts as the player.
            if (hit.transform != null && hit.transform.gameObject != null && hit.transform.gameObject.name != null && hit.transform.gameObject.name == "PlayerModel")
            {
                return true;
            }
        }


        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        // From 100 health, 25 rocket hits of 4.1 are fatal, while 24 leave 1.6.
        if (other.name == "Rpg_Bullet")
        {
            _health -= 4.1f;
            Destroy(other.gameObject);
        }

        // StartsWith already covers both exact names; each hit costs 0.9, so about 111 bullets are
        // needed from full health.
        if (other.name == "Bullet" || other.name == "Bullet(Clone)" || other.name.StartsWith("Bullet"))
        {
            _health -= 0.9f;
            Destroy(other.gameObject);
        }


        // Not destroyed here, unlike bullets and rockets.
        if (other.gameObject.name == "ExploSphere")
        {
            _health -= 10.1f;
        }


        if (_health < 1)
        {
            Instantiate(Explosion, this.transform.position, this.transform.rotation);

            Instantiate(MechParts, this.transform.position, this.transform.rotation).transform.localScale = new Vector3(2f, 2f, 2f);

            EnemyManager.Instance.RemoveInstanceRegistration(gameObject.transform.GetInstanceID());

            Destroy(gameObject);
        }

    }
}
