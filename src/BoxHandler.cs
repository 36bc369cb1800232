/*
 * Controls a breakable crate. Each side reports a broken plank through SidePartDestroyed. The
 * crate then either shatters whole on the first report, or waits until its four walls are broken,
 * and spawns the configured pickups at CenterObj. The boolean flags set in the inspector choose
 * which pickup prefab appears and its type and amount. Start must run before the crate shatters so
 * the AudioSource is cached for the break sound.
 */
using System.Timers;
using UnityEngine;

public class BoxHandler : MonoBehaviour
{
    public BoxSidehandler Top;
    public BoxSidehandler Bottom;
    public BoxSidehandler Left;
    public BoxSidehandler Right;
    public BoxSidehandler Front;
    public BoxSidehandler Back;

    /// <summary>
    /// When true, the first broken plank on any side shatters the whole crate; when false, sides
    /// are tracked separately by the name of the reporting side.
    /// </summary>
    public bool DestroyImmidiately = true;

    /// <summary>
    /// Per-side flags for the gradual mode, set from the reporting side's GameObject name; each
    /// side may report several times, once per plank.
    /// </summary>
    private bool topDestroyed = false;
    private bool bottomDestroyed = false;
    private bool leftDestroyed = false;
    private bool rightDestroyed = false;
    private bool frontDestroyed = false;
    private bool backDestroyed = false;

    private AudioSource AudioPlayer;
    public AudioClip BoxDestroyed01;
    public AudioClip BoxDestroyed02;

    public GameObject CenterObj;

    public GameObject AmmoObj;
    public GameObject WeaponObj;
    public GameObject ItemObj;

    /// <summary>
    /// Category flags are independent: with several set, CreateItem spawns one pickup per set
    /// category.
    /// </summary>
    public bool IsWeapon = false;
    public bool IsWeaponAmmo = false;
    public bool IsItem = false;

    public bool IsPistol = false;
    public bool IsShotgun = false;
    public bool IsMp4 = false;
    public bool IsRpg = false;

    public bool IsBigHealth = false;
    public bool IsSmallHealth = false;
    public bool IsArmor = false;
    public bool IsHealerItem = false;
    public bool IsSpeedItem = false;


    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }
    public void SidePartDestroyed(GameObject obj)
    {
        // DestroyAllParts unsubscribes every plank of all six sides, so no later plank event
        // reaches this method. Right and Back use the plank's default lifetime instead of 0.1
        // seconds, and Bottom keeps its fragments for 11.
        if (DestroyImmidiately)
        {
            Top.DestroyAllParts(0.1f);
            Bottom.DestroyAllParts(11f);
            Left.DestroyAllParts(0.1f);
            Right.DestroyAllParts();
            Front.DestroyAllParts(0.1f);
            Back.DestroyAllParts();
            CreateItem();
            // The crate object goes away 11 seconds after the break, matching Bottom's fragment
            // lifetime.
            GameObject.Destroy(gameObject, 11f);
            PlayDestroyWoodSound();
        } 
        else
        {
            // Names must match the side GameObject names exactly; any other name sets no flag.
            if (obj.name == "TopSide")
            {
                topDestroyed = true;
            }
            if (obj.name == "BackSide")
            {
                backDestroyed = true;
            }
            if (obj.name == "FrontSide")
            {
                frontDestroyed = true;
            }
            if (obj.name == "LeftSide")
            {
                leftDestroyed = true;
            }
            if (obj.name == "RightSide")
            {
                rightDestroyed = true;
            }
            if (obj.name == "BottomSide")
            {
                bottomDestroyed = true;
            }

            // The drop appears once back, front, left and right have all broken; top and bottom
            // are never checked here. Top is cleared after the drop, so later planks drop nothing.
            if (backDestroyed && frontDestroyed && leftDestroyed && rightDestroyed && Top != null)
            {
                CreateItem();
                Top.DestroyAllParts(0.1f);
                Top = null;
            }
        }
    }

    private void CreateItem()
    {
        if (IsWeapon)
        {
            // Within one category, each matching type flag calls SetAmount, so with two set the
            // last one's amount wins; e.g. IsPistol and IsRpg set both flags and end with an
            // amount of 20 instead of 50.
            ItemPickup obj = GameObject.Instantiate(WeaponObj, CenterObj.transform.position, CenterObj.transform.rotation).GetComponent<ItemPickup>();

            if(IsPistol)
            {
                obj.isPistol = true;
                obj.SetAmount(50);
            }

            if (IsShotgun)
            {
                obj.isShotgun = true;
                obj.SetAmount(20);
            }

            if (IsMp4)
            {
                obj.isMp4 = true;
                obj.SetAmount(100);
            }

            if (IsRpg)
            {
                obj.isRpg = true;
                obj.SetAmount(20);
            }
        }

        // Ammo reuses the weapon type flags, so a crate with both IsWeapon and IsWeaponAmmo drops
        // the weapon and its ammo side by side.
        if (IsWeaponAmmo)
        {
            ItemPickup obj = GameObject.Instantiate(AmmoObj, CenterObj.transform.position, CenterObj.transform.rotation).GetComponent<ItemPickup>();

            if (IsPistol)
            {
                obj.isPistolAmmo = true;
                obj.SetAmount(50);
            }

            if (IsShotgun)
            {
                obj.isShotgunAmmo = true;
                obj.SetAmount(20);
            }

            if (IsMp4)
            {
                obj.isMp4Ammo = true;
                obj.SetAmount(100);
            }

            if (IsRpg)
            {
                obj.isRpgAmmo = true;
                obj.SetAmount(20);
            }
        }

        if (IsItem)
        {
            ItemPickup obj = GameObject.Instantiate(ItemObj, CenterObj.transform.position, CenterObj.transform.rotation).GetComponent<ItemPickup>();

            if (IsBigHealth)
            {
                obj.isBigHealth = true;
                obj.SetAmount(100);
            }

            if (IsSmallHealth)
            {
                obj.isSmallHealth = true;
                obj.SetAmount(50);
            }

            if (IsArmor)
            {
                obj.isArmor = true;
                obj.SetAmount(50);
            }

            if (IsHealerItem)
            {
                obj.isHealerItem = true;
                obj.SetAmount(100);
            }

            if (IsSpeedItem)
            {
                // IsSpeedItem maps to the pickup's bullet-time flag.
                obj.isBulletTimeItem = true;
                obj.SetAmount(100);
            }
        }
    }

    private void PlayDestroyWoodSound()
    {
        // Integer Random.Range excludes the upper bound, so values run 1 to 39: 1–20 picks the
        // first clip and 21–39 the second.
        int randNum = Random.Range(1, 40);

        if (randNum > 0 && randNum <= 20)
        {
            AudioPlayer.clip = BoxDestroyed01;
        }
        if (randNum > 20 && randNum <= 40)
        {
            AudioPlayer.clip = BoxDestroyed02;
        }

        // Normal pitch is 0.7–1.1; slow motion replaces it with a lower 0.5–0.65 range.
        AudioPlayer.pitch = Random.Range(0.7f, 1.1f);

        if (TimeManager.Instance.IsSlowMotion())
        {
            AudioPlayer.pitch = Random.Range(0.5f, 0.65f);
        }

        // Stopping first restarts the clip even if a previous break sound is still playing.
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
}
