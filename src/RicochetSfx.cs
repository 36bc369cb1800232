/*
 * Plays a random ricochet clip at a random pitch from one AudioSource, using the same
 * first-instance singleton and Start-time AudioSource lookup as the pickup sound player.
 */
using UnityEngine;

public class RicochetSfx : MonoBehaviour
{
    public AudioClip Audio_1;
    public AudioClip Audio_2;
    public AudioClip Audio_3;
    public AudioClip Audio_4;
    public AudioClip Audio_5;
    public AudioClip Audio_6;

    AudioSource AudioPlayer;


    // Singleton
    static RicochetSfx _instance;
    public static RicochetSfx Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
    }
    // Use this for initialization
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    public void PlayAudio()
    {
        // The integer Random.Range excludes its maximum, so the roll is 1..99 and 40 of the 99
        // values go on to play.
        int ran = Random.Range(1, 100);
        if (ran > 40) // 40%
        {
            return;
        }

        // Rolls 1..119: bands of 20 map to clips one through five, and 101..119 (19 values) maps
        // to Audio_6.
        ran = Random.Range(1, 120);
        if (ran > 0 && ran <= 20)
        {
            AudioPlayer.clip = Audio_1;
        }

        if (ran > 20 && ran <= 40)
        {
            AudioPlayer.clip = Audio_2;
        }

        if (ran > 40 && ran <= 60)
        {
            AudioPlayer.clip = Audio_3;
        }

        if (ran > 60 && ran <= 80)
        {
            AudioPlayer.clip = Audio_4;
        }

        if (ran > 80 && ran <= 100)
        {
            AudioPlayer.clip = Audio_5;
        }

        if (ran > 100)
        {
            AudioPlayer.clip = Audio_6;
        }

        // The normal pitch range is 0.6 to 1.2; during bullet time the line below replaces it with
        // a lower range.
        AudioPlayer.pitch = Random.Range(0.6f, 1.2f);

        // This call reaches PlayerInventory.Instance with no null check, unlike SimpleAudioPlayer.
        if (PlayerInventory.Instance.BulletTimeInProgress() == true)
        {
            AudioPlayer.pitch = Random.Range(0.3f, 0.55f);
        }
        AudioPlayer.Stop();

        AudioPlayer.Play();

    }
}
