/*
 * Drives a flying enemy that holds a slot supplied by EnemyManager, turns to face the player, and
 * fires alternating shots when a raycast sees the player's model. Start caches the transform of
 * the PlayerMove object, and every later frame reads it, so one must exist. An Animate call first
 * moves the enemy towards a target and suspends aiming and firing until it arrives. When the
 * player is beyond maxDistance, it asks for a new slot near the player at most every 1.5 seconds.
 * Trigger hits lower health, and below 1 it explodes and unregisters.
 */
using UnityEngine;

public class UfoAI : MonoBehaviour
{
    [SerializeField] private float speed = 0.03f;
    [SerializeField] private float movemet_speed = 0.0004f;
    [SerializeField] private float range = 2000f;
    [SerializeField] private float maxDistance = 41f;
    [SerializeField] private float transitionSpeed = 0.4f;
    [SerializeField] private float rangeDistanceConst = 1f;
    
    private Transform playersTransform;
    private Quaternion targetRotation;

    public GameObject Shoot1_Hole;
    public GameObject Shoot2_Hole;
    public GameObject EnemyBullet;
    public GameObject UfoObject;
    public GameObject Explosion;
    public GameObject MechParts;
    
    public LayerMask raycastLayerMask;

    private float _health = 100f;
    private float nextTimeToFire;

    private float nextPostCorrection;
    
    private bool isFirstShoot;
    
    private bool _setFirstplace;

    public bool isAnimating;

    private Vector3 pos;
    private Vector3 previousPos;
    
    private Vector3 _from;
    private Vector3 _to;

    public AudioSource MovingSource;
    public AudioSource ShootingSource;

    public AudioClip MovingSound01;
    public AudioClip MovingSound02;
    public AudioClip MovingSound03;

    private void Start()
    {
        playersTransform = FindObjectOfType<PlayerMove>().transform;
    }

    /// <summary>
    /// Snaps to from at once and overwrites speed, which Update later also uses to scale aiming and
    /// the first placement.
    /// </summary>
    public void Animate(Vector3 from, Vector3 to, float movementSpeed)
    {
        speed = movementSpeed;
        isAnimating = true;
        transform.position = from;
        _to = to;
    }
    
    /// <summary>
    /// A box test, not a distance test. Each axis must differ by less than rangeDistanceConst, so
    /// with 1 an offset of (0.9, 0.9, 0.9) counts as arrived although its length is about 1.56.
    /// </summary>
    private bool UfoAtPosition(Vector3 a, Vector3 b)
    {
        Vector3 c = a - b;
 
        return Mathf.Abs (c.x) < rangeDistanceConst && Mathf.Abs (c.y) < rangeDistanceConst && Mathf.Abs (c.z) < rangeDistanceConst;
    }

    public void DestroyUfo()
    {
        Instantiate(Explosion, transform.position, transform.rotation);
        Instantiate(MechParts, transform.position, transform.rotation);
        EnemyManager.Instance.RemoveInstanceRegistration(gameObject.transform.GetInstanceID());
        Vocal.Instance.PlayEnemyDestroyed();
        Destroy(gameObject);
    }
    
    void PlayPositionChangeSound()
    {
        MovingSource.Stop();
        // Integer Random.Range excludes the upper bound, giving 1 to 29. Ten values pick clip 1,
        // ten pick clip 2 and nine pick clip 3.
        int randomVal = Random.Range(1, 30);

        if(randomVal > 0 && randomVal <= 10)
        {
            MovingSource.clip = MovingSound01;
        }

        if(randomVal > 10 && randomVal <= 20)
        {
            MovingSource.clip = MovingSound02;
        }

        if(randomVal > 20)
        {
            MovingSource.clip = MovingSound03;
        }

        if (TimeManager.Instance.IsSlowMotion())
        {
            MovingSource.pitch = Random.Range(0.5f, 0.75f);
        }
        else
        {
            MovingSource.pitch = Random.Range(0.9f, 1.15f);
        }
        
        MovingSource.Play();

    }

    /// <summary>
    /// Asks for a slot near the current position, keyed by the transform's instance ID, and delays
    /// the first distance correction by 0.9 seconds.
    /// </summary>
    public void InitUfoPosition()
    {
        pos = EnemyManager.Instance.FindNearestPlace(gameObject.transform.GetInstanceID(), gameObject.transform.position);
        nextPostCorrection = Time.time + 0.9f;
    }
    
    private void Update()
    {
        if (PauseMenu.IsPaused)
        {
            return;
        }
        
        if (isAnimating)
        {
            // Each frame closes the fraction Time.deltaTime * 0.4 of the remaining gap, about
            // 0.0067 at 60 fps. The object only approaches the target, so the box test is what
            // ends the animation.
            transform.position = Vector3.Lerp(transform.position, _to, Time.deltaTime * transitionSpeed);
            if (UfoAtPosition(transform.position, _to))
            {
                isAnimating = false;
            }
            
            return;
        }

        if (!_setFirstplace)
        {
            pos = EnemyManager.Instance.FindNearestPlace(gameObject.transform.GetInstanceID(), transform.position);
            // previousPos starts as the zero vector, so a slot returned at the world origin leaves
            // the flag unset and the query repeats next frame.
            if (pos != previousPos)
            {
                transform.position = Vector3.Slerp(transform.position, pos, speed * Time.time);
                _setFirstplace = true;
                previousPos = pos;
            }
        }

        Quaternion lookRotation = Quaternion.LookRotation((playersTransform.position - transform.position).normalized);
        lookRotation.z = 0;
        // The Slerp factor grows with Time.time and is clamped at 1. With speed 0.03 it is 0.3 at
        // ten seconds, and from about 33 seconds on the rotation snaps fully each frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, speed * Time.time);

        float distanceToPlayer = Vector3.Distance(playersTransform.position, transform.position);

        // Vector3.Slerp treats both positions as vectors from the world origin and blends their
        // direction and length. With 0.0004, the factor reaches 1 only after 2500 seconds.
        transform.position = Vector3.Slerp(transform.position, pos, movemet_speed * Time.time);

        if (distanceToPlayer > maxDistance && Time.time >= nextPostCorrection)
        {
            pos = EnemyManager.Instance.FindNearestPlace(gameObject.transform.GetInstanceID(), playersTransform.position);
            nextPostCorrection = Time.time + 1.5f;
            PlayPositionChangeSound();
        }

        RaycastHit hit;

        Vector3 forwardVector = playersTransform.position - transform.position;
        if (Physics.Raycast(transform.position, forwardVector, out hit, range, raycastLayerMask))
        {
            // Fires only when the first hit on the mask has PlayerModel in its name, so cover
            // between the two blocks shots. At most one shot goes out every 0.8 seconds.
            if (hit.transform != null && hit.transform.gameObject != null && hit.transform.gameObject.name != null && hit.transform.gameObject.name.Contains("PlayerModel") && Time.time >= nextTimeToFire)
            {
                shootAnimation();
                nextTimeToFire = Time.time + 0.8f;
            }    
        }
    }

    private void shootAnimation()
    {
        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return;
        }
        
        // Toggled before use, so the first shot leaves from Shoot1_Hole and later shots alternate
        // between the two holes.
        isFirstShoot = !isFirstShoot;
        GameObject shootHole = Shoot1_Hole;
        
        if (!isFirstShoot)
        {
            shootHole = Shoot2_Hole;
        }
        
        GameObject bullet = Instantiate(EnemyBullet, shootHole.transform.position, transform.rotation);
        bullet.GetComponent<EnemyBullet>().ChangeColorToRed();
        bullet.transform.localScale = new Vector3(1, 1, 0.1f);
        bullet.GetComponent<Rigidbody>().velocity = (playersTransform.transform.position - shootHole.transform.position).normalized * 50f;
        
        if (TimeManager.Instance.IsSlowMotion())
        {
            ShootingSource.pitch = Random.Range(0.5f, 0.75f);
        }
        else
        {
            ShootingSource.pitch = Random.Range(0.9f, 1.15f);
        }        
        ShootingSource.Stop();
        ShootingSource.Play();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Rpg_Bullet")
        {
            // The three checks are separate if blocks, so one collider can match more than one.
            // Starting from 100, nine hits of 10.1 leave 9.1 and the tenth gives -1.0, so ten hits
            // kill, while ExploSphere kills at once.
            _health -= 10.1f;
        }

        if (other.gameObject.name == "ExploSphere")
        {
            _health = -10.1f;
        }

        if (other.gameObject.layer == 6)
        {
            _health -= 10.1f;
            
            Destroy(other.gameObject); 
        }
        
        // Unlike DestroyUfo, this death path spawns the parts at 0.8 scale and plays no vocal
        // line.
        if (_health < 1f)
        {
            Instantiate(Explosion, transform.position, transform.rotation);
            GameObject mechParts = Instantiate(MechParts, transform.position, transform.rotation);
            mechParts.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            EnemyManager.Instance.RemoveInstanceRegistration(gameObject.transform.GetInstanceID());
            Destroy(gameObject);    
        }
    }
}
