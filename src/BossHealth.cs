/*
 * Applies damage to the boss from its trigger, starting at 100 health and matching hits by object
 * name. While the shield is up, rockets only make a particle and sound; otherwise rockets deal 4
 * and explosion spheres 10.1. Below 1 health it runs the death sequence once.
 */
using UnityEngine;

public class BossHealth : MonoBehaviour
{

    bool IsDead;
    public GameObject ShieldSphereParticle;
    public AudioClip ShieldHit;
    private AudioSource AudioPlayer;

    // Start is called before the first frame update
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        AudioPlayer.clip = ShieldHit;

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {

        // Destroy takes effect at the end of the frame, so this guard stops later triggers in that
        // frame from rerunning the death sequence.
        if (IsDead) {
            return;
        }

        if (other.name == "Rpg_Bullet")
        {
            if (BossManagerScript.Instance.IsShieldUp())
            {
                var explo = Instantiate(ShieldSphereParticle, other.transform.position, Quaternion.identity);
                explo.transform.localScale = new Vector3(10f, 10f, 10f);
                AudioPlayer.Stop();
                AudioPlayer.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                AudioPlayer.clip = ShieldHit;
                AudioPlayer.Play();
            }
            else
            {
                // Example: 25 rocket hits take 100 exactly to 0, ten explosion spheres reach -1,
                // and nine leave 9.1.
                _health -= 4f;
                CanvasManager.Instance.UpdateBossHealth(_health);
            }
        }

        if (other.gameObject.name == "ExploSphere" && !BossManagerScript.Instance.IsShieldUp())
        {


            _health -= 10.1f;
            CanvasManager.Instance.UpdateBossHealth(_health);
        }

        if (_health < 1f && !IsDead)
        {
            IsDead = true;
            BossManagerScript.Instance.BossShipDestroyEvent();
            Vocal.Instance.PlayBossDiedDialog();

            var explo = Instantiate(Explosion, transform.position, transform.rotation);
            explo.transform.localScale = new Vector3(5, 5, 5);
            // The explosions have no parent, so these localPosition offsets move them along world
            // axes, 30 units to either side.
            explo.transform.localPosition += new Vector3(-30f,10f,10f);

            var explo2 = Instantiate(Explosion, transform.position, transform.rotation);
            explo2.transform.localScale = new Vector3(5, 5, 5);
            explo2.transform.localPosition += new Vector3(30f, 10f, 10f);

            var mechRoll = Instantiate(MechPartparticles, transform.position, transform.rotation);
            mechRoll.transform.localScale = new Vector3(5,5,5);
            
            Destroy(gameObject);
        }
    }

    private float _health = 100f;

    public GameObject Explosion;
    public GameObject MechPartparticles;

}
