/*
 * Singleton that plays boss sounds on two sources: the main one loops the engine, fading in after
 * PlayEngineStart and out after ShutDownAudio, and the additional one plays one-shots, each
 * cutting off the last.
 */
using UnityEngine;

public class BossAudio : MonoBehaviour
{
    public AudioClip EngineStartSound;
    public AudioClip EngineLoopSound;
    public AudioClip Turret1Sound;
    public AudioClip Turret2Sound;
    public AudioClip Turret3Sound;
    

    public AudioSource AudioPlayer;

    public AudioClip MoveAwaySound;
    public AudioSource AudioAdditionalPlayer;

    private static BossAudio _instance;

    public static BossAudio Instance => _instance;

    private bool isStarted = false;
    private bool shutDown = false;


    private void Awake()
    {
        if (_instance != null && _instance != this) 
            Destroy(this.gameObject);
        else 
            _instance = this;
    }

    public void PlayEngineStart()
    {
        AudioAdditionalPlayer.clip = EngineStartSound;
        AudioAdditionalPlayer.Play();

        // The engine loop starts silent, and Update fades it in while isStarted is set.
        AudioPlayer.clip = EngineLoopSound;
        AudioPlayer.Play();
        AudioPlayer.loop = true;
        AudioPlayer.volume = 0.0f;
        isStarted = true;
    }

    public void PlayMoveAway() {

        AudioAdditionalPlayer.Stop();
        AudioAdditionalPlayer.clip = MoveAwaySound;
        // Pitch is randomised on each call: 0.8 to 1.1 normally, 0.5 to 0.75 in slow motion.
        AudioAdditionalPlayer.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
        if (TimeManager.Instance.IsSlowMotion()) {
            AudioAdditionalPlayer.pitch = UnityEngine.Random.Range(0.5f, 0.75f);
        }
        AudioAdditionalPlayer.Play();
    }

    public void ShutDownAudio() {
        shutDown = true;
    }

    public void PlayShoot() {

        // Integer Random.Range excludes its upper bound, so rnd runs from 1 to 59: 1-19 picks
        // turret 1, 20-40 turret 2 and 41-59 turret 3.
        int rnd = Random.Range(1, 60);
        if (rnd >= 0 && rnd < 20) {
            AudioAdditionalPlayer.clip = Turret1Sound;
        }
        if (rnd >= 20 && rnd <= 40)
        {
            AudioAdditionalPlayer.clip = Turret2Sound;
        }
        if (rnd > 40)
        {
            AudioAdditionalPlayer.clip = Turret3Sound;
        }

        AudioAdditionalPlayer.Stop();
        AudioAdditionalPlayer.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
        if (TimeManager.Instance.IsSlowMotion())
        {
            AudioAdditionalPlayer.pitch = UnityEngine.Random.Range(0.5f, 0.75f);
        }

        AudioAdditionalPlayer.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (isStarted) {
            // Each frame closes 0.3*deltaTime of the gap to 1, so reaching 0.999 takes about
            // ln(1000)/0.3, roughly 23 seconds.
            AudioPlayer.volume = Mathf.Lerp(AudioPlayer.volume, 1, 0.3f * Time.deltaTime);
            if (AudioPlayer.volume > 0.999f) {
                AudioPlayer.volume = 1;
                isStarted = false;
            }
        }

        if (shutDown) {
            AudioPlayer.volume = Mathf.Lerp(AudioPlayer.volume, 0, 0.3f * Time.deltaTime);
            AudioAdditionalPlayer.volume = Mathf.Lerp(AudioAdditionalPlayer.volume, 0, 0.3f * Time.deltaTime);
            // Only the main source is tested; from full volume it drops below 0.129 after about
            // 6.8 seconds.
            if (AudioPlayer.volume < 0.129f) {
                AudioPlayer.volume = 0;
                AudioAdditionalPlayer.volume = 0;
                shutDown = false;
            }
        }
            
    }
}
