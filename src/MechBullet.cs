/*
 * A mech projectile that removes itself after 4 s or on its first trigger contact. Hitting an
 * object named PlayerModel or Player deals 1 damage and plays the hit vocal and screen animation;
 * any other contact only destroys the bullet.
 */
using UnityEngine;
using UnityEngine.AI;

public class MechBullet : MonoBehaviour
{
    private Transform playersTransform;
    private float _lifeTime = 4f;

    private int PlayerDamage = 1;
    private void Awake()
    {
        // The lifetime timer starts as soon as Instantiate creates the bullet.
        Destroy(gameObject, _lifeTime);
    }
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other != null && other.gameObject != null && other.gameObject.name != null)
        {
            Debug.Log("Mech bullet voll:" + other.gameObject.name);
            // PlayerModel is damaged through the PlayerHealth singleton, while Player uses the
            // PlayerHealth component on the hit object itself.
            if (other.gameObject.name == "PlayerModel")
            {
                if (PlayerHealth.Instance != null)
                {
                    PlayerHealth.Instance.DamagePlayer(PlayerDamage);
                }

                if (Vocal.Instance != null)
                {
                    Vocal.Instance.PlayerHit(false);
                }

                if (CanvasManager.Instance != null)
                {

                    CanvasManager.Instance.PlayerHitAnimation();
                }
            }

            if (other.gameObject.name == "Player")
            {
                var ph = other.gameObject.GetComponent<PlayerHealth>();
                if (ph != null)
                {
                    ph.DamagePlayer(PlayerDamage);
                }

                if (Vocal.Instance != null)
                {
                    Vocal.Instance.PlayerHit(false);
                }

                if (CanvasManager.Instance != null)
                {

                    CanvasManager.Instance.PlayerHitAnimation();
                }
            }

            // Any named contact consumes the bullet, scenery included.
            Destroy(gameObject);
        }
    }
}
