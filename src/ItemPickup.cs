/*
 * Turns a scene object into a collectible. Inspector flags decide what it is, Start shows the
 * matching model among the assigned objects, and touching it with a Player-tagged collider hands
 * the reward to the player's PlayerInventory, PlayerHealth or Gun component. The flags are not
 * exclusive: every set flag is handled, in the order written, both when choosing the visuals and
 * when granting rewards. The amount field feeds the armor, ammo and weapon grants, and code can
 * change it through SetAmount at any time before the touch. Each grant call also receives this
 * pickup's own GameObject.
 */
using UnityEngine;

/// <summary>
/// Holds no runtime state besides the inspector values, so identical prefabs differ only in which
/// flags, amount and model references they carry.
/// </summary>
public class ItemPickup : MonoBehaviour
{
    /// <summary>
    /// Health, armor and the two special-item flags belong to the same visual group as the weapon
    /// flags. Each of these nine flags, when set, shows its own model and hides the other eight.
    /// </summary>
    public bool isSmallHealth;
    public bool isBigHealth;
    public bool isArmor;
    
    /// <summary>
    /// Ammo flags control only the four Ammo* models. They never touch the weapon, health, armor or
    /// keycard models, so an ammo pickup leaves those as placed in the scene.
    /// </summary>
    public bool isPistolAmmo;
    public bool isShotgunAmmo;
    public bool isMp4Ammo;
    public bool isRpgAmmo;

    /// <summary>
    /// The healer and bullet-time flags grant items through PlayerInventory rather than
    /// PlayerHealth or Gun.
    /// </summary>
    public bool isHealerItem;
    public bool isBulletTimeItem;
    
    /// <summary>
    /// Weapon flags pass the same type strings as the ammo flags, Pistol, Shotgun, Mp4 and Rpg, but
    /// call GiveWeapon instead of GiveAmmo.
    /// </summary>
    public bool isPistol;
    public bool isShotgun;
    public bool isMp4;
    public bool isRpg;
    
    /// <summary>
    /// Keycard flags form a third, separate visual group of three models. At touch time each set
    /// flag calls its own Give*Keycard method.
    /// </summary>
    public bool isBlueKeycard;
    public bool isGreenKeycard;
    public bool isRedKeycard;
    
    /// <summary>
    /// Quantity passed to GiveArmor, GiveAmmo and GiveWeapon. Small and big health use the fixed
    /// values 15 and 50, and keycards and the two special items never read it.
    /// </summary>
    public int amount;

    /// <summary>
    /// Any of these references may be left unassigned. Every toggle in Start is null-guarded, so a
    /// prefab that carries only its own model still starts without errors.
    /// </summary>
    public GameObject PistolGameObject;
    public GameObject ShotgunGameObject;
    public GameObject Mp4GameObject;
    public GameObject RpgGameObject;
    public GameObject HealerItemGameObject;
    public GameObject BulletTimeGameObject;
    public GameObject ArmorGameObject;
    public GameObject SmallHealthGameObject;
    public GameObject BigHealthGameObject;
    /// <summary>
    /// Keycard models, toggled only by the three keycard flags.
    /// </summary>
    public GameObject BlueKeycard;
    public GameObject RedKeycard;
    public GameObject GreenKeycard;

    /// <summary>
    /// Ammo models, toggled only by the four ammo flags.
    /// </summary>
    public GameObject AmmoPistol;
    public GameObject AmmoShotgun;
    public GameObject AmmoMp4;
    public GameObject AmmoRpg;

    /// <summary>
    /// Runs once, the first time the object is active. The groups are independent if blocks, so
    /// when two flags of one group are set, the later block wins. For example, isPistolAmmo and
    /// isRpgAmmo together end with only AmmoRpg visible. A group with no flag set keeps its models
    /// as they were.
    /// </summary>
    private void Start()
    {
        // First of four ammo blocks. Each turns on its own ammo model and turns off the other
        // three.
        if (isPistolAmmo)
        {
            if (AmmoPistol != null)
            {
                AmmoPistol.SetActive(true);    
            }
            
            if (AmmoShotgun != null)
            {
                AmmoShotgun.SetActive(false);
            }
            
            if (AmmoMp4 != null)
            {
                AmmoMp4.SetActive(false);
            }
            
            if (AmmoRpg != null)
            {
                AmmoRpg.SetActive(false);
            }
        }

        // Runs after the pistol-ammo block, so it overrides that block if both flags are set.
        if (isShotgunAmmo)
        {
            if (AmmoPistol != null)
            {
                AmmoPistol.SetActive(false);
            }
            
            if (AmmoShotgun != null)
            {
                AmmoShotgun.SetActive(true);
            }
            
            if (AmmoMp4 != null)
            {
                AmmoMp4.SetActive(false);
            }
            
            if (AmmoRpg != null)
            {
                AmmoRpg.SetActive(false);
            }
        }

        // Same pattern for the Mp4 ammo model.
        if (isMp4Ammo)
        {
            if (AmmoPistol != null)
            {
                AmmoPistol.SetActive(false);
            }
            
            if (AmmoShotgun != null)
            {
                AmmoShotgun.SetActive(false);
            }
            
            if (AmmoMp4 != null)
            {
                AmmoMp4.SetActive(true);
            }
            
            if (AmmoRpg != null)
            {
                AmmoRpg.SetActive(false);
            }
        }
        
        // The last ammo block, so isRpgAmmo decides the ammo visuals whenever it is set, whatever
        // other ammo flag is also true.
        if (isRpgAmmo)
        {
            if (AmmoPistol != null)
            {
                AmmoPistol.SetActive(false);
            }
            
            if (AmmoShotgun != null)
            {
                AmmoShotgun.SetActive(false);
            }
            
            if (AmmoMp4 != null)
            {
                AmmoMp4.SetActive(false);
            }
            
            if (AmmoRpg != null)
            {
                AmmoRpg.SetActive(true);
            }
        }

        // Keycard group, checked blue, red, then green. A later set flag overrides an earlier one,
        // so blue plus green ends with only GreenKeycard shown.
        if (isBlueKeycard)
        {
            if (BlueKeycard != null)
            {
                BlueKeycard.SetActive(true);
            }
            
            if (RedKeycard != null)
            {
                RedKeycard.SetActive(false);
            }
            
            if (GreenKeycard != null)
            {
                GreenKeycard.SetActive(false);
            }
        }

        // Shows the red card and hides blue and green. It is overridden only by isGreenKeycard.
        if (isRedKeycard)
        {
            if (BlueKeycard != null)
            {
                BlueKeycard.SetActive(false);
            }
            
            if (RedKeycard != null)
            {
                RedKeycard.SetActive(true);
            }
            
            if (GreenKeycard != null)
            {
                GreenKeycard.SetActive(false);
            }
        }
        
        // Last keycard block, so green wins over any other keycard flag.
        if (isGreenKeycard)
        {
            if (BlueKeycard != null)
            {
                BlueKeycard.SetActive(false);
            }
            
            if (RedKeycard != null)
            {
                RedKeycard.SetActive(false);
            }
            
            if (GreenKeycard != null)
            {
                GreenKeycard.SetActive(true);
            }
        }
        
        // Start of the nine-block weapon and item group, running pistol, shotgun, Mp4, Rpg, small
        // health, big health, armor, healer, then bullet time. A set flag shows its model and
        // hides the other eight, so only the last set flag in this order decides the final
        // visuals.
        if (isPistol)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(true);    
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Shows the shotgun model. It overrides isPistol if both are set.
        if (isShotgun)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(true);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Shows the Mp4 model and hides the rest of the group.
        if (isMp4)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(true);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Shows the Rpg model. It is the last weapon block, but any health, armor or special-item
        // flag below it still overrides it.
        if (isRpg)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(true);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Health and armor reuse the same nine-model group as the weapons, so a small-health flag
        // after a weapon flag leaves only SmallHealthGameObject visible.
        if (isSmallHealth)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(true);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Shows the big-health model and overrides isSmallHealth.
        if (isBigHealth)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(true);
            }
        }
        
        // Shows the armor model. This block does not read amount; only the grant on touch does.
        if (isArmor)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(true);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // Shows the healer model. Only the bullet-time block can override it.
        if (isHealerItem)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(true);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(false);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
        
        // The last block of the whole method, so isBulletTimeItem decides the visible model of
        // this group whenever it is set.
        if (isBulletTimeItem)
        {
            if (PistolGameObject != null)
            {
                PistolGameObject.SetActive(false);
            }
            
            if (ShotgunGameObject != null)
            {
                ShotgunGameObject.SetActive(false);
            }
            
            if (Mp4GameObject != null)
            {
                Mp4GameObject.SetActive(false);
            }
            
            if (RpgGameObject != null)
            {
                RpgGameObject.SetActive(false);
            }
            
            if (HealerItemGameObject != null)
            {
                HealerItemGameObject.SetActive(false);
            }
            
            if (BulletTimeGameObject != null)
            {
                BulletTimeGameObject.SetActive(true);
            }
            
            if (ArmorGameObject != null)
            {
                ArmorGameObject.SetActive(false);
            }
            
            if (SmallHealthGameObject != null)
            {
                SmallHealthGameObject.SetActive(false);
            }
            
            if (BigHealthGameObject != null)
            {
                BigHealthGameObject.SetActive(false);
            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Accepts any int, zero and negatives included, and stores it as is. OnTriggerEnter reads
    /// amount only when the player touches the pickup, so a value set after Start is still the one
    /// granted.
    /// </summary>
    public void SetAmount(int am)
    {
        amount = am;
    }

    /// <summary>
    /// Fires when another collider enters this object's trigger. Only a collider whose GameObject
    /// has the Player tag counts. Every flag is then checked in turn, so a pickup with several
    /// flags grants all of them in one touch: keycards first, then the special items, health,
    /// armor, ammo and weapons last.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Inventory and health look-ups use GetComponent on the collider's own GameObject. The
            // Player tag must therefore sit on the object that carries PlayerInventory or
            // PlayerHealth; otherwise GetComponent returns null and the call throws.
            if (isRedKeycard)
            {
                other.GetComponent<PlayerInventory>().GiveRedKeycard(gameObject);
            }
            
            if (isGreenKeycard)
            {
                other.GetComponent<PlayerInventory>().GiveGreenKeycard(gameObject);
            }
            
            if (isBlueKeycard)
            {
                other.GetComponent<PlayerInventory>().GiveBlueKeycard(gameObject);
            }

            // The healer item goes to the inventory rather than healing here; no amount is passed.
            if (isHealerItem)
            {
                other.GetComponent<PlayerInventory>().GiveHealerItem(gameObject);
            }

            // The bullet-time flag maps to GiveBoosterItem.
            if (isBulletTimeItem)
            {
                other.GetComponent<PlayerInventory>().GiveBoosterItem(gameObject);
            }
            
            // A fixed 15 points, independent of amount.
            if (isSmallHealth)
            {
                other.GetComponent<PlayerHealth>().GiveHealth(15, gameObject); 
            }
            
            // A fixed 50 points, independent of amount.
            if (isBigHealth)
            {
                other.GetComponent<PlayerHealth>().GiveHealth(50, gameObject); 
            }
            
            // Armor is the only PlayerHealth grant that uses amount. An armor pickup whose amount
            // is left at 0 passes 0.
            if (isArmor)
            {
                other.GetComponent<PlayerHealth>().GiveArmor(amount, gameObject);
            }
            
            // GetComponentInChildren checks the collider's object first and then its children, so
            // Gun may sit on a child such as a held weapon. The string picks the ammo type and
            // amount is the quantity.
            if (isPistolAmmo)
            {
                other.GetComponentInChildren<Gun>().GiveAmmo("Pistol", amount, gameObject);    
            }
            
            // Shotgun ammo, with the same lookup and amount rule as the pistol case.
            if (isShotgunAmmo)
            {
                other.GetComponentInChildren<Gun>().GiveAmmo("Shotgun", amount, gameObject);    
            }
            
            // Mp4 ammo. The type string must match the name Gun expects for this weapon.
            if (isMp4Ammo)
            {
                other.GetComponentInChildren<Gun>().GiveAmmo("Mp4", amount, gameObject);    
            }
            
            // Rpg ammo, the last ammo grant.
            if (isRpgAmmo)
            {
                other.GetComponentInChildren<Gun>().GiveAmmo("Rpg", amount, gameObject);    
            }
            
            // Weapon grants pass amount as well, in the same position as the ammo grants, and also
            // look up Gun through children.
            if (isPistol)
            {
                other.GetComponentInChildren<Gun>().GiveWeapon("Pistol", amount, gameObject);    
            }
            
            // Grants the shotgun with this pickup's amount.
            if (isShotgun)
            {
                other.GetComponentInChildren<Gun>().GiveWeapon("Shotgun", amount, gameObject);    
            }
            
            // Grants the Mp4 with this pickup's amount.
            if (isMp4)
            {
                other.GetComponentInChildren<Gun>().GiveWeapon("Mp4", amount, gameObject);    
            }
            
            // The last check in the method, so a pickup that is both ammo and a weapon grants the
            // ammo first.
            if (isRpg)
            {
                other.GetComponentInChildren<Gun>().GiveWeapon("Rpg", amount, gameObject);    
            }
        }
    }
}
