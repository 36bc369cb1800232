/*
 * Runs a scripted scene from string keys. PlaySound starts sources or swaps clips, UfoShootTo aims
 * at one of three markers and opens a one-second firing window, and ExplosionAnimation spawns
 * scaled explosions at those markers. Update keeps firing through CreateShoot inside the window,
 * and Escape loads DemoScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AttackAnim : MonoBehaviour
{
    public GameObject UfoGun;
    public GameObject EnemyBullet;
    public GameObject NormalExplosion;
    public GameObject MechParts;

    private Transform CurrentTarget;
    public GameObject Explo01;
    public GameObject Explo02;
    public GameObject Explo03;
    public AudioSource Audio;
    public AudioSource ShootAudio;
    public AudioSource BendingMetalSfx;
    public AudioSource UfoFlyByBig;
    public AudioSource UfoFlyBySmall01;
    public AudioSource UfoFlyBySmall02;
    public AudioSource UfoFlyBySmall03;
    public AudioSource UfoFlyBySmall04;

    public AudioClip UfoFlying01;
    public AudioClip InSpace;


    public void Start()
    {
        // Defaults the target to the first marker so that a shot always has a position, even
        // before any UfoShootTo call.
        CurrentTarget = Explo01.transform;
        Cursor.visible = false;
    }

    private float shootEndTime = -1.0f;
    private float ShootLength = 1.0f;
    private float nextTimeToFire = 100f;

    // Update is called once per frame
    void Update()
    {
        // Repeat fire happens only inside the window opened by UfoShootTo: within a 1 second
        // window follow-up shots come every 0.3 seconds.
        if (Time.time >= nextTimeToFire && shootEndTime > Time.time)
        {
            CreateShoot();
            nextTimeToFire = Time.time + 0.3f;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("DemoScene");

        }
    }

    public void PlaySound(string s)
    {
        // INTR and SND01 swap the clip on the shared Audio source and cut off whatever it was
        // playing; the FLY and BEND keys play their own sources.
        if (s == "INTR")
        {
            Audio.Stop();
            Audio.clip = InSpace;
            Audio.Play();
        }

        if (s == "FLYBIG")
        {

            UfoFlyByBig.Play();
        }
        if (s == "FLY01")
        {

            UfoFlyBySmall01.Play();
        }
        if (s == "FLY02")
        {

            UfoFlyBySmall02.Play();
        }
        if (s == "FLY03")
        {

            UfoFlyBySmall03.Play();
        }
        if (s == "FLY04")
        {
            UfoFlyBySmall04.Play();
        }

        if (s == "SND01")
        {
            Audio.Stop();
            Audio.clip = UfoFlying01;
            Audio.Play();
        }

        if (s == "BEND01")
        {
            BendingMetalSfx.Play();
        }

    }


    public void MoveToNextScene() {
        SceneManager.LoadScene("DemoScene");
    }

    /// <summary>
    /// Each key fires at once and ends the window one ShootLength ahead. Example: a call at t=10
    /// fires at 10, then Update fires near 10.3, 10.6 and 10.9, four shots, since 11.2 falls
    /// outside the window.
    /// </summary>
    public void UfoShootTo(string s)
    {
        if (s == "POS01")
        {
            shootEndTime = Time.time + ShootLength;
            CurrentTarget = Explo01.transform;
            CreateShoot();
        }
        if (s == "POS02")
        {
            shootEndTime = Time.time + ShootLength;
            CurrentTarget = Explo02.transform;
            CreateShoot();
        }
        if (s == "POS03")
        {
            shootEndTime = Time.time + ShootLength;
            CurrentTarget = Explo03.transform;
            CreateShoot();
        }
    }

    private void CreateShoot() {
        GameObject o = Instantiate(EnemyBullet, UfoGun.transform.position, UfoGun.transform.rotation);
        o.GetComponent<EnemyBullet>().ChangeColorToRed();
        o.transform.localScale = new Vector3(15, 15, 15);
        // Straight-line speed of 350 toward where the target is at this moment; the target is also
        // handed to the bullet.
        o.GetComponent<Rigidbody>().velocity = (CurrentTarget.position - UfoGun.transform.position).normalized * 350f;
        o.GetComponent<EnemyBullet>().SetTarget(CurrentTarget);
        nextTimeToFire = Time.time + 0.3f;
        // Stopping first restarts the shot sound even if the last one is still playing.
        ShootAudio.Stop();
        ShootAudio.Play();
    }

    public void ExplosionAnimation(string s) {

        if (s == "EXP01") {
            GameObject o = Instantiate(NormalExplosion, Explo01.transform.position,Quaternion.identity);
            o.transform.localScale = new Vector3(5, 5, 5);
        }
        if (s == "EXP02")
        {
            GameObject o = Instantiate(NormalExplosion, Explo02.transform.position, Quaternion.identity);
            o.transform.localScale = new Vector3(5, 5, 5);
        }
        if (s == "EXP03")
        {
            GameObject o = Instantiate(NormalExplosion, Explo03.transform.position, Quaternion.identity);
            o.transform.localScale = new Vector3(4, 4, 4);
        }
    }
}
