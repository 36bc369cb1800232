/*
 * Drives one boss railgun, which turns toward the player every frame. Once ShootTrigger opens a
 * timed shooting window, it fires bullets from whichever barrel's flash is scaled up by the
 * animation. The turret damage code calls one of the destroy methods, which spawns enlarged
 * explosion effects at that barrel and removes the whole railgun object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RailgunAI : MonoBehaviour
{
    private Transform playersTransform;
    public string Name;
    public Animator Animator;
    public GameObject LeftHole;
    public GameObject RightHole;
    public RectTransform LeftFlash;
    public RectTransform RightFlash;
    public GameObject BossBullet;
    public GameObject Explosion;
    public GameObject MechPartparticles;
    private float endAnimationTime = 10f;
    private float animationLength = 4.6f;
    private float shootIntensity = 0.1f;
    private float _nextShoot = 0.1f;
    private bool isShooting = false;

    private void Start()
    {
        playersTransform = FindObjectOfType<PlayerMove>().transform;
    }

    public void ShootTrigger()
    {
        Animator.SetTrigger("Shoot");
        BossAudio.Instance.PlayShoot();
        // A trigger at 20 s opens a window ending at 24.6 s with the first shot allowed at 20.1 s,
        // then shot checks follow roughly every tenth of a second.
        endAnimationTime = Time.time + animationLength;
        _nextShoot = Time.time + shootIntensity;

        isShooting = true;
    }

    public void DestroyLeftRailGun()
    {
        GameObject gObject = Instantiate(Explosion, LeftHole.transform.position, LeftHole.transform.rotation);
        gObject.transform.localScale = new Vector3(5, 5, 5);
        // The explosion has no parent, so its local position is its world position and this fixed
        // offset moves it away from the barrel.
        gObject.transform.localPosition += new Vector3(10, 10, 10);

        GameObject gObjectMech = Instantiate(MechPartparticles, LeftHole.transform.position, LeftHole.transform.rotation);
        gObjectMech.transform.localScale = new Vector3(5, 5, 5);

        Destroy(gameObject);
    }

    public void DestroyRightRailGun()
    {
        GameObject gObject = Instantiate(Explosion, RightHole.transform.position, RightHole.transform.rotation);
        gObject.transform.localScale = new Vector3(5, 5, 5);
        gObject.transform.localPosition += new Vector3(-30, 10, 10);

        GameObject gObjectMech = Instantiate(MechPartparticles, RightHole.transform.position, RightHole.transform.rotation);
        gObjectMech.transform.localScale = new Vector3(5, 5, 5);

        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // The window is closed before the shot check, so no shot fires on the frame that passes
        // the end time.
        if (Time.time > endAnimationTime)
        {
            isShooting = false;
        }

        if (isShooting == true && Time.time > _nextShoot)
        {
            _nextShoot = Time.time + shootIntensity;

            // A barrel fires only while its flash rect's z scale is above 0.8, so the animation's
            // flash scaling decides which barrels shoot on each tick; both can fire on the same
            // tick.
            if (LeftFlash.transform.localScale.z > 0.8f)
            {
                GameObject gObject = Instantiate(BossBullet, LeftHole.transform.position, LeftHole.transform.rotation);
                gObject.GetComponent<BossBulletScript>().Fire(playersTransform);
                _nextShoot = Time.time + shootIntensity;
            }

            if (RightFlash.transform.localScale.z > 0.8f)
            {
                GameObject gObject = Instantiate(BossBullet, RightHole.transform.position, RightHole.transform.rotation);
                gObject.GetComponent<BossBulletScript>().Fire(playersTransform);
                _nextShoot = Time.time + shootIntensity;
            }
        }

        // Aiming at a point at the railgun's own height limits the rotation to a turn around the
        // vertical axis.
        transform.LookAt(new Vector3(playersTransform.position.x, transform.position.y, playersTransform.position.z));
    }
}
