/*
 * Plays one of seven pickup sound clips through a single AudioSource on the same GameObject. Awake
 * keeps the first instance as the static Instance and destroys the GameObject of any later copy.
 * Start caches the AudioSource, so the Play_ methods rely on Start having run first. Each Play_
 * method swaps the clip, stops the source and plays again, so a new pickup cuts off the previous
 * sound instead of layering over it.
 */
using UnityEngine;

public class ItemPickupSoundEffects : MonoBehaviour
{
    public AudioClip PickupAmmo;
    public AudioClip PickupArmor;
    public AudioClip PickupSmallHealth;
    public AudioClip PickupBigHealth;
    public AudioClip PickupItem;
    public AudioClip PickupKeycard;
    public AudioClip PickupWeapon;

    /// <summary>
    /// Filled in Start by GetComponent and shared by every Play_ method below.
    /// </summary>
    AudioSource AudioPlayer;


    // Singleton
    static ItemPickupSoundEffects _instance;
    public static ItemPickupSoundEffects Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A second copy destroys its whole GameObject and returns, so the first instance to wake
        // stays the one Instance returns.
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

    public void Play_Ammo()
    {
        AudioPlayer.clip = PickupAmmo;
        // Stopping before Play restarts the clip from its beginning, even when the same clip is
        // already playing.
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Armor()
    {
        AudioPlayer.clip = PickupArmor;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_SmallHealth()
    {
        AudioPlayer.clip = PickupSmallHealth;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_BigHealth()
    {
        AudioPlayer.clip = PickupBigHealth;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Item()
    {
        AudioPlayer.clip = PickupItem;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_KeyCard()
    {
        AudioPlayer.clip = PickupKeycard;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Weapon()
    {
        AudioPlayer.clip = PickupWeapon;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
}
