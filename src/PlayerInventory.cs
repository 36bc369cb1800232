/*
 * Keeps the player's three keycards and two timed consumables, a healer and a booster, and reports
 * them to the HUD through CanvasManager. Each frame Update first lets DoBulletTime and DoHealer
 * react to releases of F and E. Then, while either consumable is active, it calls
 * UpdateEverySecond once per real second, which spends one unit per tick. Bullet time switches
 * TimeManager slow motion and sets the motion blur and chromatic aberration strengths of the
 * global volume. Awake stores the first instance in the static Instance and destroys the
 * GameObject of any later one.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class PlayerInventory : MonoBehaviour
{
    public bool hasRed;
    public bool hasGreen;
    public bool hasBlue;

    private const int maxHealerAmount = 100;
    private int healerAmount = 0;

    private const int maxBoosterAmount = 100;
    private int boosterAmount = 0;

    private bool isBulletTime = false;
    private bool isHealing = false;
    public PlayerHealth PlayerHealth;
    /// <summary>
    /// Absolute unscaled time of the next drain tick, shared by the booster and the healer; the
    /// first tick can come no earlier than 2.4 seconds of real time.
    /// </summary>
    private float nextUpdate = 4f - 1.6f;
    /// <summary>
    /// The profile must hold MotionBlur and ChromaticAberration overrides, because DoBulletTime
    /// writes to both without a null check.
    /// </summary>
    public Volume GlobalVolume;

    private MotionBlur motionBlur;
    private ChromaticAberration chromaticAberration;
    private ClampedFloatParameter _chromaticAberration_intensity_default;
    private ClampedFloatParameter _chromaticAberration_intensity_speed = new ClampedFloatParameter(1f, 0f, 1f);
    private ClampedFloatParameter _motionBlur_intensity_default;
    private ClampedFloatParameter _motionBlur_intensity_speed = new ClampedFloatParameter(1f, 0f, 1f);

    private static PlayerInventory _instance;
    public static PlayerInventory Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        if (GlobalVolume.profile.TryGet(out motionBlur))
        {
            _motionBlur_intensity_default = motionBlur.intensity;
        }

        if (GlobalVolume.profile.TryGet(out chromaticAberration))
        {
            _chromaticAberration_intensity_default = chromaticAberration.intensity;
        }
    }

    void Start()
    {
        CanvasManager.Instance.ClearKeys();
    }

    void Update()
    {
        DoBulletTime();
        DoHealer();

        // Time.unscaledTime ignores Time.timeScale, so ticks stay one real second apart even while
        // slow motion is on. The next tick is rounded up to the next whole second: at 5.3 it
        // becomes 6.
        if (isBulletTime && Time.unscaledTime >= nextUpdate)
        {
            nextUpdate = Mathf.FloorToInt(Time.unscaledTime) + 1;
            UpdateEverySecond();
        }

        // Both flags share nextUpdate, and one UpdateEverySecond call drains both items, so when
        // both are active the first block serves both and this test fails until the next second.
        if (isHealing && Time.unscaledTime >= nextUpdate)
        {
            nextUpdate = Mathf.FloorToInt(Time.unscaledTime) + 1;
            UpdateEverySecond();
        }
    }

    public int GetHealerAmount()
    {
        return healerAmount;
    }

    public int GetBoosterAmount()
    {
        return boosterAmount;
    }

    public bool BulletTimeInProgress()
    {
        return isBulletTime;
    }

    // logique d'utilisation de l'object healer
    private void DoHealer()
    {
        // While dead, E is ignored, but a heal that is already running keeps draining through
        // UpdateEverySecond.
        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        if (healerAmount <= 0)
        {
            healerAmount = 0;
            return;
        }

        // GetKeyUp fires on release, so each press of E flips healing on or off once.
        if (Input.GetKeyUp(KeyCode.E))
        {
            if (!isHealing && healerAmount > 0)
            {
                isHealing = true;
                return;
            }
            else if (isHealing)
            {
                isHealing = false;
                return;
            }
        }
    }

    /// <summary>
    /// A booster at 1 drops to 0 here; on the next frame DoBulletTime sees the empty booster and
    /// ends slow motion, so a full booster of 100 lasts about 100 seconds.
    /// </summary>
    private void UpdateEverySecond()
    {
        if (isBulletTime)
        {
            boosterAmount--;

            if (boosterAmount < 0)
            {
                boosterAmount = 0;
                isBulletTime = false;
                TimeManager.Instance.StopSlowMotion();
            }

            CanvasManager.Instance.UpdateBoosterAmount(boosterAmount);
        }

        if (isHealing)
        {
            // A unit is spent and 1 health is given before the clamp: from 1, one tick leaves 0
            // with healing still on, and the next tick gives 1 more health, goes to -1, is clamped
            // to 0 and ends healing.
            healerAmount--;
            PlayerHealth.GiveHealth(1, null);

            if (healerAmount < 0)
            {
                healerAmount = 0;
                isHealing = false;
            }

            CanvasManager.Instance.UpdateHealerAmount(healerAmount);
        }
    }

    /// <summary>
    /// Checks run in priority order: death, then an empty booster, then the F release. The returns
    /// make a single F release either stop or start slow motion, never both in one frame.
    /// </summary>
    private void DoBulletTime()
    {
        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            if (isBulletTime)
            {
                isBulletTime = false;
                TimeManager.Instance.StopSlowMotion();
                motionBlur.intensity.value = 0.312f;
                chromaticAberration.intensity.value = 0.082f;
            }
            return;
        }

        if (boosterAmount <= 0 && isBulletTime)
        {
            boosterAmount = 0;
            isBulletTime = false;
            TimeManager.Instance.StopSlowMotion();
            motionBlur.intensity.value = 0.312f;
            chromaticAberration.intensity.value = 0.082f;
            return;
        }

        if (boosterAmount <= 0)
        {
            boosterAmount = 0;
            isBulletTime = false;
            return;
        }

        if (Input.GetKeyUp(KeyCode.F) && isBulletTime)
        {
            isBulletTime = false;
            TimeManager.Instance.StopSlowMotion();
            Debug.Log("Stop Slow Mo");
            // Turning slow motion off, with F, at death or with an empty booster, sets fixed effect
            // strengths.
            motionBlur.intensity.value = 0.312f;
            chromaticAberration.intensity.value = 0.082f;
            return;
        }

        if (Input.GetKeyUp(KeyCode.F) && !isBulletTime && boosterAmount > 0)
        {
            isBulletTime = true;
            TimeManager.Instance.DoSlowMotion();
            Debug.Log("Do Slow Mo");
            motionBlur.intensity.value = 0.6f;
            chromaticAberration.intensity.value = 1f;
        }
    }

    /// <summary>
    /// With a pickup object, the pickup is destroyed and the keycard sound plays; with null, the
    /// key is granted silently. The HUD is told which key by its colour name.
    /// </summary>
    public void GiveRedKeycard(GameObject pickup = null)
    {
        if (pickup != null)
        {
            Destroy(pickup);
            ItemPickupSoundEffects.Instance.Play_KeyCard();
        }
        hasRed = true;
        CanvasManager.Instance.UpdateKeys("red");
    }

    public void GiveGreenKeycard(GameObject pickup = null)
    {
        if (pickup != null)
        {
            Destroy(pickup);
            ItemPickupSoundEffects.Instance.Play_KeyCard();
        }
        hasGreen = true;
        CanvasManager.Instance.UpdateKeys("green");
    }

    public void GiveBlueKeycard(GameObject pickup = null)
    {
        if (pickup != null)
        {
            Destroy(pickup);
            ItemPickupSoundEffects.Instance.Play_KeyCard();
        }
        hasBlue = true;
        CanvasManager.Instance.UpdateKeys("blue");
    }

    /// <summary>
    /// Replaces the healer amount rather than adding to it, applies no clamp to maxHealerAmount,
    /// and shows the given value on the HUD.
    /// </summary>
    public void GiveHealerAmount(int ammount)
    {
        healerAmount = ammount;
        CanvasManager.Instance.ShowHealerItem();
        CanvasManager.Instance.UpdateHealerAmount(ammount);
    }

    public void GiveBoosterAmount(int ammount)
    {
        boosterAmount = ammount;
        CanvasManager.Instance.ShowBoosterItem();
        CanvasManager.Instance.UpdateBoosterAmount(ammount);
    }

    /// <summary>
    /// The pickup is destroyed only when it is accepted, so a refused pickup stays in place.
    /// Example: 40 becomes 140 and is clamped to 100.
    /// </summary>
    public void GiveHealerItem(GameObject pickup)
    {
        // Only an exactly full healer is refused; any other amount is topped up and clamped to
        // the maximum.
        if (healerAmount == maxHealerAmount)
        {
            // trop rempli
            return;
        }

        healerAmount += maxHealerAmount;
        if (pickup != null)
        {
            Destroy(pickup);
            ItemPickupSoundEffects.Instance.Play_Item();
        }
        if (healerAmount > maxHealerAmount)
        {
            healerAmount = maxHealerAmount;
        }
        CanvasManager.Instance.ShowHealerItem();
        // The HUD is always shown as the maximum, which matches the amount after the clamp.
        CanvasManager.Instance.UpdateHealerAmount(maxHealerAmount);
    }

    /// <summary>
    /// An exactly full booster refuses the pickup; otherwise 100 is added and clamped, so 70
    /// becomes 100.
    /// </summary>
    public void GiveBoosterItem(GameObject pickup)
    {
        if (boosterAmount == maxBoosterAmount)
        {
            // trop rempli
            return;
        }
        boosterAmount += maxBoosterAmount;
        if (pickup != null)
        {
            Destroy(pickup);
            ItemPickupSoundEffects.Instance.Play_Item();
        }
        if (boosterAmount > maxBoosterAmount)
        {
            boosterAmount = maxBoosterAmount;
        }
        CanvasManager.Instance.ShowBoosterItem();
        CanvasManager.Instance.UpdateBoosterAmount(maxBoosterAmount);
    }
}
