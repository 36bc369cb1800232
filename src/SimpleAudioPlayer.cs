/*
 * Plays one of up to five clips at a random pitch. Each entry point counts the assigned slots,
 * rolls 1..count*20-1 and maps bands of 20 to slots in order. Start plays a clip at once when
 * PlayAtStart is set. PlayRandomAudio and RunAudio fetch the AudioSource and count again before
 * playing, so they work even if called before Start.
 */
using UnityEngine;

public class SimpleAudioPlayer : MonoBehaviour
{
    public AudioClip Audio_1;
    public AudioClip Audio_2;
    public AudioClip Audio_3;
    public AudioClip Audio_4;
    public AudioClip Audio_5;

    AudioSource AudioPlayer;
    int audioCount;
    /// <summary>
    /// When false, Start only counts the clips and caches the AudioSource.
    /// </summary>
    public bool PlayAtStart = true;
    // Use this for initialization
    void Start()
    {

        AudioPlayer = GetComponent<AudioSource>();
        audioCount = 0;
        if (Audio_1 != null)
        {
            audioCount++;
        }

        if (Audio_2 != null)
        {
            audioCount++;
        }

        if (Audio_3 != null)
        {
            audioCount++;
        }

        if (Audio_4 != null)
        {
            audioCount++;
        }
        if (Audio_5 != null)
        {
            audioCount++;
        }

        // Example: with three clips the roll is 1..59, giving Audio_1 for 1..20, Audio_2 for
        // 21..40 and Audio_3 for 41..59. The count sets only the range; bands map to slot
        // positions, so with only Audio_1 and Audio_3 set, the roll picks Audio_1 or Audio_2.
        int ran = UnityEngine.Random.Range(1, audioCount * 20);
        if (PlayAtStart)
        {
            PlayAudio(ran);
        }
    }

    /// <summary>
    /// Looks up the AudioSource again before counting, so this works before Start has run.
    /// </summary>
    public void PlayRandomAudio()
    {
        AudioPlayer = GetComponent<AudioSource>();
        audioCount = 0;
        if (Audio_1 != null)
        {
            audioCount++;
        }

        if (Audio_2 != null)
        {
            audioCount++;
        }

        if (Audio_3 != null)
        {
            audioCount++;
        }

        if (Audio_4 != null)
        {
            audioCount++;
        }
        if (Audio_5 != null)
        {
            audioCount++;
        }

        int ran = UnityEngine.Random.Range(1, audioCount * 20);
        PlayAudio(ran);
    }

    private void PlayAudio(int ran)
    {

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

        // The last band is open-ended: 81 and above, which is 81..99 when all five slots are set.
        if (ran > 80)
        {
            AudioPlayer.clip = Audio_5;
        }

        AudioPlayer.pitch = UnityEngine.Random.Range(0.6f, 1.2f);

        // Checks for a missing PlayerInventory first, so the player also works in scenes without
        // one.
        if (PlayerInventory.Instance != null && PlayerInventory.Instance.BulletTimeInProgress() == true)
        {
            AudioPlayer.pitch = UnityEngine.Random.Range(0.3f, 0.55f);
        }

        AudioPlayer.Stop();
        AudioPlayer.Play(); 
    }

    /// <summary>
    /// Same path as PlayRandomAudio; the string argument does not affect which clip plays.
    /// </summary>
    public void RunAudio(string s)
    {
        AudioPlayer = GetComponent<AudioSource>();
        audioCount = 0;
        if (Audio_1 != null)
        {
            audioCount++;
        }

        if (Audio_2 != null)
        {
            audioCount++;
        }

        if (Audio_3 != null)
        {
            audioCount++;
        }

        if (Audio_4 != null)
        {
            audioCount++;
        }
        if (Audio_5 != null)
        {
            audioCount++;
        }
        int ran = UnityEngine.Random.Range(1, audioCount * 20);
        PlayAudio(ran);
    }
}
