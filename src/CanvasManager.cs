/*
 * Drives the player's on-screen display. It covers health, armor and per-weapon ammo counters,
 * owned-weapon and selected-weapon icons, key icons, healer and booster counters, boss and turret
 * health bars, and full-screen hurt, pickup, death and blackout effects. Awake keeps a single
 * instance, and the static Instance property exposes it so other scripts can push values into the
 * display. Start then resets the display to its opening state: no weapon icons, pistol
 * highlighted, items and boss bar hidden. Weapons, ammo counters and keys are chosen by exact,
 * case-sensitive string matches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    public TextMeshProUGUI health;
    public TextMeshProUGUI armor;
    public TextMeshProUGUI ammo;
    public TextMeshProUGUI pistolAmmo;
    public TextMeshProUGUI shotgunAmmo;
    public TextMeshProUGUI mp4Ammo;
    public TextMeshProUGUI rpgAmmo;
    public GameObject pistolImage;
    public GameObject pistolSecondImage;
    public GameObject shotgunImage;
    public GameObject mp4Image;
    public GameObject rpgImage;
    public GameObject redKey;
    public GameObject blueKey;
    public GameObject greenKey;
    public GameObject deadScreenEffect;
    public GameObject bloodyScreenEffect;
    public GameObject itemPickupScreenEffect;

    public GameObject pistolSelectedImageObject;
    public GameObject shotgunSelectedImageObject;
    public GameObject mp4SelectedImageObject;
    public GameObject rpgSelectedImageObject;

    public TextMeshProUGUI boosterAmount;
    public GameObject boosterAmountGameObject;
    public GameObject boosterGameObject;

    public TextMeshProUGUI healerAmount;
    public GameObject healerGameObject;
    public GameObject healerAmountGameObject;

    /// <summary>
    /// Returns whichever object passed the Awake check, and is null before any Awake has run.
    /// </summary>
    public static CanvasManager Instance
    {
        get { return _instance; }
    }

    private static CanvasManager _instance;

    /// <summary>
    /// Cached in Start; ItemPickupAnimation and PlayerHitAnimation use these, so they need Start to
    /// have run first.
    /// </summary>
    private Animator _animatorItemPickup;
    private Animator _animatorPlayerHurt;

    public GameObject BossUI; 
    public Slider BossSlider;
    public GameObject Boss_FillArea;
    
    public Slider Turret_1_Slider;
    public GameObject Turret_1_FillArea;
    
    public Slider Turret_2_Slider;
    public GameObject Turret_2_FillArea;

    public GameObject Ammo;
    public GameObject Health;
    public GameObject Armor;
    public GameObject Background;
    public GameObject KeyIndicator;
    public GameObject WeaponSelectedCanvas;
    public GameObject WeaponIndicator;
    public GameObject InventoryIndicator;
    public Animator Blackout;
    public PlayerMove PlayerMove;

    public void Start()
    {
        _animatorItemPickup = itemPickupScreenEffect.GetComponent<Animator>();
        _animatorPlayerHurt = bloodyScreenEffect.GetComponent<Animator>();

        deadScreenEffect.SetActive(false);
        pistolImage.SetActive(false);
        pistolSecondImage.SetActive(false);
        shotgunImage.SetActive(false);
        mp4Image.SetActive(false);
        rpgImage.SetActive(false);

        // The pistol counter keeps its scene text, while the other weapon counters stay blank
        // until UpdateAmmo reports for that weapon.
        shotgunAmmo.text = "";
        mp4Ammo.text = "";
        rpgAmmo.text = "";

        // Same highlight state that SelectPistol produces.
        pistolSelectedImageObject.SetActive(true);
        shotgunSelectedImageObject.SetActive(false);
        mp4SelectedImageObject.SetActive(false);
        rpgSelectedImageObject.SetActive(false);
        
        HideBoosterItem();
        HideHealerItem();

        BossUI.SetActive(false);
    }

    private void Awake()
    {
        // The first instance wins. A later duplicate destroys its whole GameObject, and the return
        // stops it from overwriting _instance.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    public void PlayBlackScreen()
    {
        // Sets the "AnimIn" bool and freezes player movement; nothing in this class resets either
        // one.
        Blackout.SetBool("AnimIn", true);
        PlayerMove.DisableMove();
    }

    public void ShowBossUI()
    {
        BossUI.SetActive(true);
    }

    public void ShowDeadScreen()
    {
        // Hides every display group, including the boss bar. HideDeadScreen only turns the effect
        // off again, so these groups stay hidden.
        deadScreenEffect.SetActive(true);
        Ammo.SetActive(false);
        Health.SetActive(false);
        Armor.SetActive(false);
        Background.SetActive(false);
        KeyIndicator.SetActive(false);
        WeaponSelectedCanvas.SetActive(false);
        WeaponIndicator.SetActive(false);
        InventoryIndicator.SetActive(false);
        BossUI.SetActive(false);
    }

    public void HideDeadScreen()
    {
        deadScreenEffect.SetActive(false);
    }

    public void UpdateBossHealth(float health)
    {
        // Maps health on a 0 to 100 scale to a slider fraction. For example, 45 becomes 0.45.
        float myHealth = health / 100;

        // At or below 0.001 the slider value is left unchanged and the fill area is hidden
        // instead. Nothing here turns the fill back on if health later rises.
        if (health < 0.001)
        {
            Boss_FillArea.SetActive(false);
        }
        else
        {
            BossSlider.value = myHealth;
        }
    }

    /// <summary>
    /// Same scaling and zero rule as UpdateBossHealth, applied to the first turret's bar.
    /// </summary>
    public void Update_Turret_1_Health(float health)
    {
        float myHealth = health / 100;

        if (health < 0.001)
        {
            Turret_1_FillArea.SetActive(false);
        }
        else
        {
            Turret_1_Slider.value = myHealth;
        }
    }
    
    /// <summary>
    /// Same scaling and zero rule as UpdateBossHealth, applied to the second turret's bar.
    /// </summary>
    public void Update_Turret_2_Health(float health)
    {
        float myHealth = health / 100;

        if (health < 0.001)
        {
            Turret_2_FillArea.SetActive(false);
        }
        else
        {
            Turret_2_Slider.value = myHealth;
        }
    }

    /// <summary>
    /// Icon and counter are shown together, and HideHealerItem hides them together.
    /// </summary>
    public void ShowHealerItem()
    {
        healerAmountGameObject.SetActive(true);
        healerGameObject.SetActive(true);
    }

    /// <summary>
    /// Only changes the text; the counter stays invisible until ShowHealerItem is called.
    /// </summary>
    public void UpdateHealerAmount(int amount)
    {
        healerAmount.text = amount.ToString();
    }

    public void HideHealerItem()
    {
        healerAmountGameObject.SetActive(false);
        healerGameObject.SetActive(false);
    }

    /// <summary>
    /// Only changes the text; ShowBoosterItem must be called for it to appear.
    /// </summary>
    public void UpdateBoosterAmount(int amount)
    {
        boosterAmount.text = amount.ToString();
    }

    public void ShowBoosterItem()
    {
        boosterAmountGameObject.SetActive(true);
        boosterGameObject.SetActive(true);
    }

    public void HideBoosterItem()
    {
        boosterAmountGameObject.SetActive(false);
        boosterGameObject.SetActive(false);
    }

    /// <summary>
    /// Each Select method leaves exactly one of the four highlight objects active.
    /// </summary>
    public void SelectPistol()
    {
        pistolSelectedImageObject.SetActive(true);
        shotgunSelectedImageObject.SetActive(false);
        mp4SelectedImageObject.SetActive(false);
        rpgSelectedImageObject.SetActive(false);
    }

    public void SelectShotgun()
    {
        pistolSelectedImageObject.SetActive(false);
        shotgunSelectedImageObject.SetActive(true);
        mp4SelectedImageObject.SetActive(false);
        rpgSelectedImageObject.SetActive(false);
    }

    public void SelectMp4()
    {
        pistolSelectedImageObject.SetActive(false);
        shotgunSelectedImageObject.SetActive(false);
        mp4SelectedImageObject.SetActive(true);
        rpgSelectedImageObject.SetActive(false);
    }

    public void SelectRpg()
    {
        pistolSelectedImageObject.SetActive(false);
        shotgunSelectedImageObject.SetActive(false);
        mp4SelectedImageObject.SetActive(false);
        rpgSelectedImageObject.SetActive(true);
    }

    public void UpdateHealth(int healthValue)
    {
        health.text = healthValue.ToString();
    }

    public void UpdateArmor(int armorValue)
    {
        armor.text = armorValue.ToString();
    }

    /// <summary>
    /// Writes the general ammo counter, which is separate from the per-weapon counters set by the
    /// two-argument overload.
    /// </summary>
    public void UpdateAmmo(int ammoValue)
    {
        ammo.text = ammoValue.ToString();
    }

    /// <summary>
    /// Only activates icons, so owned weapons accumulate. Unmatched names do nothing, and no method
    /// here hides an icon again after Start.
    /// </summary>
    public void ShowWeapon(string weaponName)
    {
        if (weaponName == "Pistol1")
            pistolImage.SetActive(true);
        if (weaponName == "Pistol2")
            pistolSecondImage.SetActive(true);
        if (weaponName == "Shotgun")
            shotgunImage.SetActive(true);
        if (weaponName == "Mp4")
            mp4Image.SetActive(true);
        if (weaponName == "Rpg")
            rpgImage.SetActive(true);
    }

    /// <summary>
    /// The pistol counter matches "Pistol", unlike the "Pistol1" and "Pistol2" names in ShowWeapon.
    /// For example, UpdateAmmo(12, "Shotgun") sets the shotgun counter to "12", and an unmatched
    /// name changes nothing.
    /// </summary>
    public void UpdateAmmo(int ammoValue, string weaponName)
    {
        if (weaponName == "Pistol")
            pistolAmmo.text = ammoValue.ToString();
        if (weaponName == "Shotgun")
            shotgunAmmo.text = ammoValue.ToString();
        if (weaponName == "Mp4")
            mp4Ammo.text = ammoValue.ToString();
        if (weaponName == "Rpg")
            rpgAmmo.text = ammoValue.ToString();
    }

    /// <summary>
    /// Expects lower-case colour names. Keys stay lit until ClearKeys turns all three off.
    /// </summary>
    public void UpdateKeys(string keyColor)
    {
        if (keyColor == "red")
            redKey.SetActive(true);
        if (keyColor == "blue")
            blueKey.SetActive(true);
        if (keyColor == "green")
            greenKey.SetActive(true);
    }

    public void ClearKeys()
    {
        redKey.SetActive(false);
        blueKey.SetActive(false);
        greenKey.SetActive(false);
    }

    /// <summary>
    /// Fires the "Effect" trigger once per call on the pickup overlay's animator.
    /// </summary>
    public void ItemPickupAnimation()
    {
        _animatorItemPickup.SetTrigger("Effect");
    }

    /// <summary>
    /// Fires the "Effect" trigger once per call on the blood overlay's animator.
    /// </summary>
    public void PlayerHitAnimation()
    {
        _animatorPlayerHurt.SetTrigger("Effect");
    }
}
