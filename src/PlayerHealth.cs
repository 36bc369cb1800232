/*
 * Keeps the player's health and armor and applies damage to armor before health. When health
 * reaches zero it runs the death sequence once, across CanvasManager, PlayerMove and PauseMenu.
 * Pickups add points up to the cap and, when a pickup object is passed, destroy it and play the
 * pickup animation, sound and vocal. Every change ends in UpdateHud, so the HUD always shows the
 * current values; this needs CanvasManager.Instance to be set before Start.
 */
using UnityEngine;

/// <summary>
/// The player's health and armor, each from 0 to 100. Armor takes damage first; at zero health the
/// player dies, the dead screen shows and the pause menu opens 3 s later.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    private const int maxHealth = 100;
    private const int maxArmor = 100;

    private int health = 100;
    private int armor = 0;

    /// <summary>
    /// The first instance to wake stays; a later one destroys its whole object.
    /// </summary>
    private static PlayerHealth _instance;
    public static PlayerHealth Instance
    {
        get { return _instance; }
    }

    public bool IsDead { get; private set; }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
    }

    void Start()
    {
        UpdateHud();
    }

    public int GetHealth()
    {
        return health;
    }

    public int GetArmor()
    {
        return armor;
    }

    /// <summary>
    /// Writes both values as given, with no clamping and no change to IsDead.
    /// </summary>
    public void SetState(int health, int armor)
    {
        this.health = health;
        this.armor = armor;
        UpdateHud();
    }

    public void DamagePlayer(int damage)
    {
        if (IsDead)
        {
            return;
        }

        // Armor soaks up as much of the hit as it holds. With armor 30 and damage 50, armor drops
        // to 0 and health loses 20; with armor 80, armor drops to 30 and health is untouched.
        int absorbed = armor < damage ? armor : damage;
        armor -= absorbed;
        health -= damage - absorbed;

        // Health is clamped to 0, and IsDead makes later hits return early, so this runs only
        // once.
        if (health <= 0)
        {
            health = 0;
            IsDead = true;
            CanvasManager.Instance.ShowDeadScreen();
            GetComponent<PlayerMove>().Dead();
            GetComponent<PlayerMove>().DisableMove();
            PauseMenu.Instance.TriggerPauseGame();
        }

        UpdateHud();
    }

    /// <summary>
    /// A pickup is taken only below full health, as Gun.GiveAmmo does; a null pickup (the healer)
    /// only adds the points.
    /// </summary>
    public void GiveHealth(int amount, GameObject pickup)
    {
        if (IsDead || health >= maxHealth)
        {
            return;
        }

        // Capped at 100: health 80 plus 50 gives 100.
        health = health + amount > maxHealth ? maxHealth : health + amount;
        if (pickup != null)
        {
            Destroy(pickup);
            CanvasManager.Instance.ItemPickupAnimation();
            // An amount of 50 or more plays the big health sound; anything less plays the small
            // one.
            if (amount >= 50)
            {
                ItemPickupSoundEffects.Instance.Play_BigHealth();
            }
            else
            {
                ItemPickupSoundEffects.Instance.Play_SmallHealth();
            }
            Vocal.Instance.PlayItemPickupVocal();
        }

        UpdateHud();
    }

    /// <summary>
    /// Works like GiveHealth, capped at 100 armor, with its own sound.
    /// </summary>
    public void GiveArmor(int amount, GameObject pickup)
    {
        if (IsDead || armor >= maxArmor)
        {
            return;
        }

        armor = armor + amount > maxArmor ? maxArmor : armor + amount;
        if (pickup != null)
        {
            Destroy(pickup);
            CanvasManager.Instance.ItemPickupAnimation();
            ItemPickupSoundEffects.Instance.Play_Armor();
            Vocal.Instance.PlayItemPickupVocal();
        }

        UpdateHud();
    }

    private void UpdateHud()
    {
        CanvasManager.Instance.UpdateHealth(health);
        CanvasManager.Instance.UpdateArmor(armor);
    }
}
