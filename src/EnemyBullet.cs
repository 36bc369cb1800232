/*
 * An enemy projectile that lasts at most four seconds, re-sets its rotation from the player's
 * rotation every frame, and is destroyed on touching most scene objects. Touching the object named
 * Player applies PlayerDamage and plays the hit voice line and HUD animation. Contacts with
 * enemies, other projectiles, pickups and the listed triggers are ignored, so the bullet passes
 * through them.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;


public class EnemyBullet : MonoBehaviour
{
    /// <summary>
    /// Seconds until the timed destruction scheduled in Awake removes the bullet, whether or not it
    /// hit anything.
    /// </summary>
    private float _lifeTime = 4;
    private Transform playersTransform = null;
    public GameObject LightObject = null;
    public GameObject BulletObject = null;
    public ParticleSystem ParticleSystem = null;
    public int PlayerDamage = 2;
    
    void Awake()
    {
        Destroy(gameObject, _lifeTime);
    }

    void Start()
    {
        PlayerMove player = FindObjectOfType<PlayerMove>();
        if (player != null)
        {
            playersTransform = player.transform;
        }
    }

    private bool _followSpecificObject = false;
    private Transform _specificObject;

    public void SetTarget(Transform specificObject)
    {
        _specificObject = specificObject;
        _followSpecificObject = true;
    }

    private void Update()
    {
        if (playersTransform != null)
        {
            transform.rotation = Quaternion.LookRotation(new Vector3(playersTransform.transform.rotation.x, playersTransform.transform.rotation.y, playersTransform.transform.rotation.z));
        }
    }    

    /// <summary>
    /// Recolours the light, mesh material, emission and particle start colour. It does nothing when
    /// LightObject is unassigned; otherwise it expects BulletObject and ParticleSystem to be set as
    /// well.
    /// </summary>
    public void ChangeColorToRed()
    {
        if(LightObject != null)
        {
            LightObject.GetComponent<Light>().color = Color.red;

            Renderer rend = BulletObject.GetComponent<MeshRenderer>();
            rend.material.color = new Color(255f, 0f, 0f, 1.0f);
            rend.material.SetColor("_EmissionColor", new Color(255f, 0f, 0f, 1.0f));

            var col = ParticleSystem.main;
            col.startColor = new Color(255f, 0, 0, 1f);

            
        }
    }
    

    private void OnTriggerEnter(Collider other)
    {
        if(other == null || other.gameObject == null)
        {
            return;
        }

        // This check destroys the bullet but does not return. Destroy takes effect at the end of
        // the frame, so the name filter below still runs and can still damage the player.
        if (other.gameObject.layer == 11)
        {
            Destroy(this.gameObject);
        }

        // Names are tested both exactly and by prefix or substring because instantiated copies
        // carry a (Clone) suffix; for example, "EnemyBullet(Clone)" is caught by its prefix.
        if (other.gameObject.name != null && !other.gameObject.name.Contains("Enemy") && other.gameObject.name != "Rpg_Bullet" && 
            other.gameObject.name != "Bullet" && other.gameObject.name != "Flame" 
            && other.gameObject.name != "PlayerModel"
            && !other.gameObject.name.StartsWith("Flame")
            && !other.gameObject.name.StartsWith("W_Trigger")
            && !other.gameObject.name.StartsWith("Rpg_Bullet")
            && !other.gameObject.name.StartsWith("EnemyBullet")
            && !other.gameObject.name.StartsWith("ExploSphere")
            && !other.gameObject.name.StartsWith("ShotgunExploSphere")
            && !other.gameObject.name.StartsWith("Gun")
            && !other.gameObject.name.StartsWith("WeaponItem")
            && !other.gameObject.name.StartsWith("ItemPickup")
            && !other.gameObject.name.StartsWith("KeyCards")
            && !other.gameObject.name.StartsWith("Ammos")
            && other.gameObject.name != "GarageTrigger" 
            && other.gameObject.name != "Gun" 
            && other.gameObject.name != "ExploSphere"
            && !other.gameObject.name.Contains("WeaponItem")
            && !other.gameObject.name.Contains("Bullet(")
            && !other.gameObject.name.Contains("EnemyBullet"))
        {
            // Because PlayerModel is excluded above, damage comes only through the object named
            // Player, which must carry a PlayerHealth component.
            if(other.gameObject.name == "Player")
            {
                other.gameObject.GetComponent<PlayerHealth>().DamagePlayer(PlayerDamage);
                Vocal.Instance.PlayerHit(false);
                CanvasManager.Instance.PlayerHitAnimation();
            }
            Destroy(this.gameObject);
        }        

    }
}
