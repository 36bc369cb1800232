/*
 * Controls one crate plank, which starts whole with its fragment pieces hidden. When hit by an
 * object on layer 6 or told to break, it swaps the whole mesh for its fragments and schedules its
 * own removal. The bool overload, used for hits, can play a break sound and raises
 * onWoodDestroyEvent so the crate side learns of the break. The float overload only breaks the
 * plank with a given fragment lifetime.
 */
using UnityEngine;

public class WoodHandler : MonoBehaviour
{
    public GameObject BoxMain;
    public GameObject BoxPart01;
    public GameObject BoxPart02;
    public GameObject BoxPart03;

    private AudioSource AudioPlayer;
    public AudioClip WoodThin01;
    public AudioClip WoodThin02;

    /// <summary>
    /// Default fragment lifetime in seconds for the bool overload.
    /// </summary>
    private float _woodLifeTime = 6;

    public delegate void WoodDestroyEvent(GameObject obj);
    public event WoodDestroyEvent onWoodDestroyEvent;

    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();

        // Only the intact mesh shows until the plank breaks.
        if (BoxMain != null)
        {
            BoxMain.SetActive(true);
        }
        if (BoxPart01 != null)
        {
            BoxPart01.SetActive(false);
        }
        if (BoxPart02 != null)
        {
            BoxPart02.SetActive(false);
        }
        if (BoxPart03 != null)
        {
            BoxPart03.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Bullet layer is 6
        if (other.gameObject.layer == 6)
        {
            DestroyWood(true);
        }
    }

    public void DestroyWood(bool playSound = false)
    {
        Destroy(BoxMain);
        // The plank lasts 2 seconds past its fragments' lifetime, 8 seconds with the default of 6.
        Destroy(gameObject, _woodLifeTime + 2);

        if (BoxPart01 != null)
        {
            BoxPart01.SetActive(true);
            // Each fragment is expected to carry LifeTimeFromEnabled; it is activated before being
            // handed the lifetime.
            BoxPart01.GetComponent<LifeTimeFromEnabled>().ActivatePart(_woodLifeTime);
        }
        if (BoxPart02 != null)
        {
            BoxPart02.SetActive(true);
            BoxPart02.GetComponent<LifeTimeFromEnabled>().ActivatePart(_woodLifeTime);
        }
        if (BoxPart03 != null)
        {
            BoxPart03.SetActive(true);
            BoxPart03.GetComponent<LifeTimeFromEnabled>().ActivatePart(_woodLifeTime);
        }

        if (playSound)
        {
            PlayDestroyWoodSound();
        }

        // The event fires after the fragments are shown and passes this plank, so the listener can
        // unsubscribe from it.
        if(onWoodDestroyEvent != null)
        {
            onWoodDestroyEvent(gameObject);
        }
    }

    /// <summary>
    /// Raises no event and plays no sound, so breaking planks this way never reports back to the
    /// crate.
    /// </summary>
    public void DestroyWood(float lifetime)
    {
        Destroy(BoxMain);
        Destroy(gameObject, lifetime + 2);

        if (BoxPart01 != null)
        {
            BoxPart01.SetActive(true);
            BoxPart01.GetComponent<LifeTimeFromEnabled>().ActivatePart(lifetime);
        }
        if (BoxPart02 != null)
        {
            BoxPart02.SetActive(true);
            BoxPart02.GetComponent<LifeTimeFromEnabled>().ActivatePart(lifetime);
        }
        if (BoxPart03 != null)
        {
            BoxPart03.SetActive(true);
            BoxPart03.GetComponent<LifeTimeFromEnabled>().ActivatePart(lifetime);
        }
    }

    private void PlayDestroyWoodSound()
    {
        // Values run 1–39: 1–20 picks WoodThin01, 21–39 WoodThin02.
        int randNum = Random.Range(1, 40);

        if (randNum > 0 && randNum <= 20)
        {
            AudioPlayer.clip = WoodThin01;
        }
        if (randNum > 20 && randNum <= 40)
        {
            AudioPlayer.clip = WoodThin02;
        }

        AudioPlayer.pitch = Random.Range(0.7f, 1.1f);

        // Slow motion overrides the 0.7–1.1 pitch with 0.5–0.65.
        if (TimeManager.Instance.IsSlowMotion())
        {
            AudioPlayer.pitch = Random.Range(0.5f, 0.65f);
        }

        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
}
