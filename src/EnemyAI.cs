/*
 * Drives one enemy: once triggered, it checks line of sight to the player every frame and switches
 * between standing, shooting and running toward the player through the Anim animator integer, with
 * _currentAnimation mirroring the chosen state. Shots are not fired from Update; animator events
 * arrive through Events.shootAnimation and spawn a bullet prefab aimed at the player's centre.
 * Enemies flagged IsNotMoving never run and also spawn a second bullet from PlayerBulletHole,
 * while moving ones stop their NavMeshAgent to shoot and resume it after losing sight. On death
 * the enemy unsubscribes from the animation events once, and from then on Update returns early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class EnemyAI : MonoBehaviour
{
    private Enemy enemyScript = null;
    private Transform playersTransform = null;
    private NavMeshAgent enemyNavMeshAgent = null;
    /// <summary>
    /// Holds one of the three _anim names for the current animator state; Update compares against
    /// it so that a state is entered once rather than re-set every frame.
    /// </summary>
    private string _currentAnimation = "Idle";

    public Animator EnemyAnimator = null;
    public LayerMask raycastLayerMask;

    public float nextTimeToFire = 0f;

    /// <summary>
    /// Maximum distance, in world units, of the line-of-sight ray cast by ShootRaycast.
    /// </summary>
    private float range = 200f;

    private const string _animIdle = "Idle";
    private const string _animRunning = "Running";
    private const string _animGunPlay = "Gun Play";

    // Animation State
    private const string AnimationState = "Anim";
    /// <summary>
    /// These are the values written to the animator's Anim integer; AnimShootingNew is chosen only
    /// for enemies with IsNewEnemy set.
    /// </summary>
    private const int AnimStand = 0;
    private const int AnimRunning = 1;
    private const int AnimShooting = 2;
    private const int AnimShootingNew = 3;

    private bool isTriggered = false;
    private bool isDead;
    /// <summary>
    /// These are game-time deadlines compared with Time.time: shoot_end is when aiming may turn
    /// into running, and running_end is when a run stops. Each is checked only while its matching
    /// state is active, and each is reset whenever that state is entered.
    /// </summary>
    float shoot_end = 200;
    float running_end = 200;

    /// <summary>
    /// An enemy that loses sight keeps aiming until at least SHOOT_TIME after gun play began, then
    /// runs for RUNNING_TIME: gun play entered at t=10 allows running once t&gt;11, and that run
    /// ends once t&gt;16.
    /// </summary>
    private const float SHOOT_TIME = 1f;
    private const float RUNNING_TIME = 5f;

    /// <summary>
    /// This method throws if the scene has no PlayerMove, if Events is unassigned, or if no object
    /// is tagged PlayerCenter.
    /// </summary>
    private void Start()
    {
        enemyScript = GetComponent<Enemy>();
        playersTransform = FindObjectOfType<PlayerMove>().transform;
        enemyNavMeshAgent = GetComponent<NavMeshAgent>();

        // Update removes this subscription when the enemy dies, so a dead enemy ignores later
        // animation events.
        Events.shootAnimation += shootAnimation;

        PlayerCenter = GameObject.FindGameObjectsWithTag("PlayerCenter")[0];
        _enemyVocal = GetComponent<EnemyVocal>();

        // Only moving enemies copy the agent's current path into the corner queue.
        if(!IsNotMoving)
        {
            SetupPath(enemyNavMeshAgent.path);
        }
    }

    /// <summary>
    /// Queues the path's corners in order and takes the first one as the current target through
    /// GetNextCorner, which also computes the vector MoveAlongPath steps along.
    /// </summary>
    private void SetupPath(NavMeshPath path)
    {
        _cornerQueue = new Queue<Vector3>();
        foreach (var c in path.corners)
        {
            _cornerQueue.Enqueue(c);
        }

        GetNextCorner();
        _hasPath = true;

    }

    /// <summary>
    /// Steps toward the current corner once per call. _direction is the full vector from where the
    /// enemy stood when it took the corner, so each second of calls covers 0.4 of that distance: a
    /// corner 10 units away is approached at 4 units per second, about 2.5 s in all.
    /// </summary>
    private void MoveAlongPath()
    {
        // The next corner is taken once the current one is within 1 unit (squared distance 1.0).
        if (_hasPath)
        {
            _currentDistance = (_currentDestination - transform.position).sqrMagnitude;
            if (_currentDistance > 1.0f)
            {
                transform.position += _direction * 0.4f * Time.deltaTime;
            }
            else
            {
                GetNextCorner();
            }
        }
    }

    /// <summary>
    /// The direction is recomputed from the current position at each corner; an empty queue sets
    /// _hasPath to false, which stops MoveAlongPath from stepping.
    /// </summary>
    private void GetNextCorner()
    {
        if (_cornerQueue.Count > 0)
        {
            _currentDestination = _cornerQueue.Dequeue();
            _direction = _currentDestination - transform.position;
            _hasPath = true;
        }
        else
        {
            _hasPath = false;
        }
    }

    public EnemyAnimationEvents Events;
    public GameObject ShootObjectPositon;
    public GameObject EnemyBullet;
    private GameObject PlayerCenter;
    public AudioSource Effects;

    public AudioClip ShootSound;
    public AudioClip ShootNewSound;

    /// <summary>
    /// Handles the animator's shoot event. The string set on the clip event selects the shot,
    /// "Default" or "New", and any other value fires nothing; no shot is made once the player is
    /// dead.
    /// </summary>
    private void shootAnimation(string s)
    {
        if((PlayerHealth.Instance != null) && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        if (s == "Default")
        {
            DefaultShoot();
        }

        if(s == "New")
        {
            NewShoot();
        }
    }

    /// <summary>
    /// Fires a bullet at speed 40 from the muzzle object, along the direction from the enemy's own
    /// pivot to the player's centre rather than from the muzzle.
    /// </summary>
    private void DefaultShoot()
    {
        if((PlayerHealth.Instance != null) && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        // Turning toward the player first makes the bullet spawn with the enemy's new facing as
        // its rotation.
        transform.LookAt(playersTransform);
        GameObject eb = Instantiate(EnemyBullet, ShootObjectPositon.transform.position, transform.rotation);
        eb.transform.localScale = new Vector3(1f, 1f, 1f);
        var toPlayer = PlayerCenter.transform.position - transform.position;
        
        eb.GetComponent<Rigidbody>().velocity = toPlayer.normalized * 40;

        Effects.clip = ShootSound;
        if (TimeManager.Instance.IsSlowMotion())
        {
            Effects.pitch = Random.Range(0.5f, 0.75f);
        }
        else
        {
            Effects.pitch = Random.Range(0.9f, 1.15f);
        }
        // Calling Stop before Play restarts the clip from its beginning even while the previous
        // shot is still sounding.
        Effects.Stop();
        Effects.Play();

        // Stationary enemies also spawn a second bullet at PlayerBulletHole aimed at the player's
        // centre; Fire removes it 0.4 s later, by which time a speed-40 bullet has travelled about
        // 16 units.
        if(IsNotMoving)
        {
            GameObject pb = Instantiate(PlayerBullet, PlayerBulletHole.transform.position, PlayerBulletHole.transform.rotation);
            pb.transform.localScale = new Vector3(1f, 1f, 1f);
            EnemyBulletColl bulletColl = pb.GetComponent<EnemyBulletColl>();
            var holeToPlayer = PlayerCenter.transform.position - PlayerBulletHole.transform.position;
            pb.GetComponent<Rigidbody>().velocity = holeToPlayer.normalized * 40;
            bulletColl.Fire();
        }
    }

    /// <summary>
    /// This is the variant shot: speed 20, a spark effect at the muzzle and the ShootNewSound clip.
    /// </summary>
    private void NewShoot()
    {
        if((PlayerHealth.Instance != null) && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        transform.LookAt(playersTransform);
        GameObject eb = Instantiate(EnemyNewBullet, ShootObjectPositon.transform.position, transform.rotation);
        GameObject es = Instantiate(EnemySparks, ShootObjectPositon.transform.position, ShootObjectPositon.transform.rotation);
        es.transform.rotation = Quaternion.LookRotation(new Vector3(playersTransform.transform.rotation.x, playersTransform.transform.rotation.y, playersTransform.transform.rotation.z));
        eb.transform.localScale = new Vector3(1f, 1f, 1f);
        var toPlayer = PlayerCenter.transform.position - transform.position;
        
        eb.GetComponent<Rigidbody>().velocity = toPlayer.normalized * 20;

        Effects.clip = ShootNewSound;
        Effects.pitch = Random.Range(0.8f, 1.2f);
        // During bullet time the lower pitch range replaces the 0.8–1.2 pick made just above; the
        // null check covers scenes with no PlayerInventory.
        if ((PlayerInventory.Instance != null) && PlayerInventory.Instance.BulletTimeInProgress())
        {
            Effects.pitch = Random.Range(0.3f, 0.55f);
        }
        Effects.Stop();
        Effects.Play();
    }

    /// <summary>
    /// Fires with the same aim as DefaultShoot but at speed 20, with no dead-player check and a
    /// pitch left as it was.
    /// </summary>
    private void shootAnimationNew(string s)
    {
        transform.LookAt(playersTransform);
        GameObject eb = Instantiate(EnemyBullet, ShootObjectPositon.transform.position, transform.rotation);        
        eb.transform.localScale = new Vector3(1f, 1f, 1f);        
        var toPlayer = PlayerCenter.transform.position - transform.position;

        eb.GetComponent<Rigidbody>().velocity = toPlayer.normalized * 20;

        Effects.clip = ShootSound;
        Effects.Stop();
        Effects.Play();
    }    

    /// <summary>
    /// Performs the same switch to running that Update makes after SHOOT_TIME without sight. The
    /// destination is the player's position at this moment and is not refreshed, and Update stops
    /// the agent after RUNNING_TIME if the player is still unseen.
    /// </summary>
    public void FollowPlayer()
    {
        enemyNavMeshAgent.isStopped = false;
        enemyNavMeshAgent.SetDestination(playersTransform.position);

        EnemyAnimator.SetInteger(AnimationState, AnimRunning);
        _currentAnimation = _animRunning;
        running_end = Time.time + RUNNING_TIME;
        MoveAlongPath();
    }

    public bool IsNewEnemy = false;
    private bool _hasPath = false;

    private NavMeshAgent _agent;
    private Queue<Vector3> _cornerQueue;
    private Vector3 _currentDestination;
    private Vector3 _direction;

    private float _currentDistance;

    public GameObject EnemyNewBullet;
    public GameObject EnemySparks;

    public bool IsNotMoving = false;

    public GameObject PlayerBullet;
    public GameObject PlayerBulletHole;

    private void Update()
    {
        // The isDead guard makes the death cleanup run once; stationary enemies skip stopping the
        // agent.
        if(enemyScript.IsDead())
        {
            if(!isDead)
            {                
                Events.shootAnimation -= shootAnimation;
                if(!IsNotMoving)
                {
                    enemyNavMeshAgent.isStopped = true;
                }
                
                isDead = true;
            }

            return;
        }

        // Nothing happens until TriggerEnemy sets the flag; EnemyAwareness calls it when the
        // player enters its volume.
        if(!isTriggered)
        {
            return;
        }

        var raycastResult = ShootRaycast();

        // Stationary enemies enter gun play on first sight and go back to standing as soon as
        // sight is lost. Because losing sight sets them to idle here, the run transition further
        // down never fires for them.
        if (IsNotMoving)
        {
            if (raycastResult)
            {
                if (_currentAnimation != _animGunPlay)
                {
                    EnemyAnimator.SetInteger(AnimationState, AnimShooting);
                    _currentAnimation = _animGunPlay;
                    shoot_end = Time.time + SHOOT_TIME;
                    if(!_playerFound)
                    {
                        _enemyVocal.PlayFindAndDestroy();
                        _playerFound = true;
                    }
                }
            }
            else
            {
                EnemyAnimator.SetInteger(AnimationState, AnimStand);                                                            
                _currentAnimation = _animIdle;
            }
        }

        // For moving enemies, this block starts shooting by stopping the agent and choosing the
        // new shooting animation when IsNewEnemy is set. Stationary enemies already have gun play
        // from the block above, so they skip it.
        if (raycastResult && _currentAnimation != _animGunPlay)
        {
            enemyNavMeshAgent.isStopped = true;
            if (!_playerFound)
            {
                _enemyVocal.PlayFindAndDestroy();
                _playerFound = true;
            }

            if (IsNewEnemy)
            {
                EnemyAnimator.SetInteger(AnimationState, AnimShootingNew);
            }
            else
            {
                EnemyAnimator.SetInteger(AnimationState, AnimShooting);
            }            
            _currentAnimation = _animGunPlay;
            shoot_end = Time.time + SHOOT_TIME;
        }

        // Without sight, the enemy voices target lost once per loss and keeps aiming until
        // shoot_end. It then chases the player's position at that instant, and after RUNNING_TIME
        // of running without sight it stops and stands.
        if(!raycastResult)
        {
            if(_playerFound)
            {
                _enemyVocal.PlayTargetLost();
                _playerFound = false;
            }

            if (Time.time > shoot_end && _currentAnimation == _animGunPlay)
            {
                enemyNavMeshAgent.isStopped = false;
                enemyNavMeshAgent.SetDestination(playersTransform.position);

                EnemyAnimator.SetInteger(AnimationState, AnimRunning);
                _currentAnimation = _animRunning;
                running_end = Time.time + RUNNING_TIME;
                MoveAlongPath();                
            }

            if (Time.time > running_end && _currentAnimation == _animRunning)
            {
                enemyNavMeshAgent.isStopped = true;                
                EnemyAnimator.SetInteger(AnimationState, AnimStand);
                _currentAnimation = _animIdle;                
            }
        }

        // While in gun play the enemy turns toward the player every frame, whether or not it can
        // see them.
        if (_currentAnimation == _animGunPlay)
        {            
            transform.LookAt(playersTransform);
        }
    }

    /// <summary>
    /// Reaching a collider whose object name starts with BaseDoor stops the agent at a closed door
    /// and lets it pass an open one. The door state is read only on entry, so opening the door
    /// later does not resume the agent from here.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name.StartsWith("BaseDoor"))
        {
            var door = other.GetComponent<Door>();
            if(door != null)
            {
                if(door.IsOpened)
                {
                    enemyNavMeshAgent.isStopped = false;
                }
                else
                {   
                    enemyNavMeshAgent.isStopped = true;
                }
            }
        }
    }

    /// <summary>
    /// Update waits for this flag; EnemyAI's Start does not reset it, so it still holds if the
    /// enemy is triggered before its Start runs.
    /// </summary>
    public void TriggerEnemy()
    {
        isTriggered = true;
    }

    /// <summary>
    /// Sight means the first collider on the raycastLayerMask layers, within range along the line
    /// to the player's pivot, belongs to an object named exactly PlayerModel. A closer collider on
    /// those layers, or a player more than 200 units away, counts as no sight.
    /// </summary>
    private bool ShootRaycast()
    {
        RaycastHit hit;
        var toPlayer = playersTransform.position - transform.position;
        if (Physics.Raycast(transform.position, toPlayer, out hit, range, raycastLayerMask))
        {
            if (hit.transform != null && hit.transform.gameObject != null && hit.transform.gameObject.name != null && hit.transform.gameObject.name == "PlayerModel")
            {
                return true;
            }
        }
        return false;
    }

    private bool _playerFound = false;
    private EnemyVocal _enemyVocal;
}
