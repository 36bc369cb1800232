/*
 * Manages one enemy's health, death and dismemberment. Start caches every collider and rigidbody
 * under the enemy and freezes them so the animator drives the rig. TakeDamage lowers the health,
 * and Update turns a non-positive value into a one-time death that hands the rig to physics as a
 * ragdoll. An explosion trigger skips the ragdoll entirely: it scatters separate body-part prefabs
 * with random impulses and destroys the enemy.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public GameObject gunHitEffect;
    public GameObject muzzleObject1;
    public GameObject muzzleObject2;
    public GameObject pointLight;
    public GameObject BloodEffect;
    public Animator EnemyAnimator;
    private bool isDead;
    public GameObject BodyPart;
    public GameObject HeadPart;
    public GameObject RightArmPart;
    public GameObject LeftArmPart;
    public GameObject BootPart;
    public GameObject LegPart;
    public GameObject FleshPart;
    public GameObject SplashSoundSFX;
    private EnemyVocal _enemyVocal;
    private Collider[] rigColliders;
    private Rigidbody[] rigRigidbodies;
    public float enemyHealth = 10f;

    public bool IsNewEnemy = false;
    public SkinnedMeshRenderer EnemyMeshRenderer;
    public Material EnemyNewMaterial;
    public Light PointLightObj;
    public SpriteRenderer SpriteRenderer01;
    public SpriteRenderer SpriteRenderer02;

    private void Start()
    {
        // These arrays include this object and all children, and they must be filled before
        // StopRagdoll iterates them; StartRagdoll later acts on the same sets.
        rigColliders = GetComponentsInChildren<Collider>();
        rigRigidbodies = GetComponentsInChildren<Rigidbody>();
        _enemyVocal = GetComponent<EnemyVocal>();
        StopRagdoll();

        // When the flag is set, all four references below must be assigned, because each is
        // written without a null check.
        if (IsNewEnemy)
        {
            EnemyMeshRenderer.material = EnemyNewMaterial;
            PointLightObj.color        = new Color32(70, 59, 20, 100);
            SpriteRenderer01.color     = new Color32(255, 255, 255, 255);
            SpriteRenderer02.color     = new Color32(255, 255, 255, 255);
        }
    }

    public bool IsDead()
    {
        return isDead;
    }

    private void StopRagdoll()
    {
        // The collider on the object named "EnemyRanger" stays on while alive and is the only one
        // turned off in StartRagdoll, so the limb colliders take over only after death.
        foreach (var rigCollider in rigColliders)
        {
            if (rigCollider.gameObject.name != "EnemyRanger")
            {
                rigCollider.enabled = false;
            }
        }

        foreach (var rigRigidbody in rigRigidbodies)
        {
            rigRigidbody.isKinematic = true;
        }
    }

    private void InstantiateBodyPart(GameObject obj, Vector3 pos)
    {
        // The offset is added to the enemy's local position, which matches world space only when
        // the enemy has no parent, and the piece keeps the enemy's rotation.
        GameObject bodyPart = Instantiate(obj, transform.localPosition + pos, transform.rotation);

        float addTorqueValue = UnityEngine.Random.Range(0.1f, 6f);

        Rigidbody rbBody = bodyPart.GetComponent<Rigidbody>();

        // Prefabs without a Rigidbody are spawned in place with no push.
        if (rbBody != null)
        {
            // Each axis gets 0.1 to 1.0, and the vector is scaled by 5 plus the random value, so a
            // multiplier of 7 and axes (0.5, 0.2, 0.9) give an impulse of (3.5, 1.4, 6.3); the
            // spin is a fixed 360 on every axis.
            rbBody.AddForce(new Vector3(UnityEngine.Random.Range(0.1f, 1.0f), UnityEngine.Random.Range(0.1f, 1.0f), UnityEngine.Random.Range(0.1f, 1.0f)) * (5 + addTorqueValue), ForceMode.Impulse);
            rbBody.AddTorque(new Vector3(360, 360, 360), ForceMode.Impulse);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Prefix matching also accepts instance names carrying a "(Clone)" suffix.
        if (other.gameObject.name.StartsWith("ExploSphere") || other.gameObject.name.StartsWith("ShotgunExploSphere") || other.gameObject.name == "ExploSphere" || other.gameObject.name == "ShotgunExploSphere")
        {
            Vocal.Instance.PlayEnemyDestroyed();
            InstantiateBodyPart(HeadPart,     new Vector3(0.031f,  -0.177f, 0.176f));
            InstantiateBodyPart(BodyPart,     new Vector3(0,       -0.669f, 0f));
            InstantiateBodyPart(SplashSoundSFX, new Vector3(0,       -0.669f, 0f));
            InstantiateBodyPart(BootPart,     new Vector3(0.278f,  -2.053f, -0.011f));
            InstantiateBodyPart(BootPart,     new Vector3(-0.299f, -2.053f, -0.011f));
            InstantiateBodyPart(RightArmPart, new Vector3(0.167f,  -0.411f, 0f));
            InstantiateBodyPart(LeftArmPart,  new Vector3(-0.265f, -0.466f, 0.152f));
            InstantiateBodyPart(LegPart,      new Vector3(0.224f,  -1.346f, 0f));
            InstantiateBodyPart(LegPart,      new Vector3(-0.197f, -1.346f, 0f));
            InstantiateBodyPart(FleshPart,    new Vector3(0,       -0.891f, 0f));
            InstantiateBodyPart(FleshPart,    new Vector3(0,       -0.891f, 0f));
            InstantiateBodyPart(FleshPart,    new Vector3(0,       -0.891f, 0f));
            InstantiateBodyPart(FleshPart,    new Vector3(0,       -0.891f, 0f));
            // Destroying the enemy here means no ragdoll or Update death follows an explosion
            // kill.
            Destroy(gameObject);
        }
    }

    private void StartRagdoll()
    {
        // The animator is turned off first so it stops posing the bones once the rigidbodies
        // become non-kinematic.
        EnemyAnimator.enabled = false;
        muzzleObject1.SetActive(false);
        muzzleObject2.SetActive(false);
        pointLight.SetActive(false);

        foreach (var rigRigidbody in rigRigidbodies)
        {
            rigRigidbody.isKinematic = false;
        }

        foreach (var rigCollider in rigColliders)
        {
            if (rigCollider.gameObject.name == "EnemyRanger")
            {
                rigCollider.enabled = false;
            }
            else
            {
                rigCollider.enabled = true;
            }
        }
    }

    private void Update()
    {
        // Death is checked per frame rather than inside TakeDamage, so several hits in one frame
        // can push the health below zero before it is caught; the flag makes the ragdoll switch
        // happen once.
        if (enemyHealth <= 0.0f && isDead == false)
        {
            isDead = true;
            _enemyVocal.PlayEnemyHit();
            StartRagdoll();
            Vocal.Instance.PlayEnemyDestroyed();
        }
    }

    public void TakeDamage(float damage)
    {
        // After death, further hits are ignored, so no more sound, blood or health loss.
        if (isDead)
        {
            return;
        }

        enemyHealth -= damage;
        _enemyVocal.PlayEnemyHit();
    }

    public void TakeDamage(float damage, Vector3 hitPoint)
    {
        if (isDead)
        {
            return;
        }

        Instantiate(BloodEffect, hitPoint, Quaternion.identity);
        _enemyVocal.PlayEnemyHit();
        enemyHealth -= damage;
        _enemyVocal.PlayEnemyHit();
    }
}
