/*
 * Boss projectile that lives 3 seconds: Fire aims and launches it, and its first trigger contact
 * either hurts the player by 1 or spawns a spark and ricochet sound, destroying the bullet in both
 * cases.
 */
using UnityEngine;

public class BossBulletScript : MonoBehaviour
{

    private Rigidbody _rb;
    private float _lifeTime = 3f;
    public GameObject Spark;

    private void Awake()
    {
        Destroy(gameObject, _lifeTime);
    }

    // Start is called before the first frame update
    private void Start()
    {
        if (_rb == null)
        {
            _rb = GetComponent<Rigidbody>();
        }
    }

    
    public void Fire(Transform playerTransform)
    {
        // Fetched here as well as in Start because Fire can run right after Instantiate, before
        // Start has run.
        if (_rb == null)
        {
            _rb = GetComponent<Rigidbody>();
        }

        _rb.transform.LookAt(playerTransform);
        var dir = _rb.transform.forward;
        _rb.AddForce(dir * 160, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerHealth>().DamagePlayer(1);
            Vocal.Instance.PlayerHit(false);
            CanvasManager.Instance.PlayerHitAnimation();
            Destroy(this.gameObject);
        }
        else
        {
            Instantiate(Spark, transform.position, Quaternion.identity);
            RicochetSfx.Instance.PlayAudio();
            Destroy(this.gameObject);
        }

    }
}
