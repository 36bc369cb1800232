/*
 * Keeps player progress in static fields that persist across scene loads. SaveCheckpoint takes a
 * snapshot of health, armor, the four weapon slots, keys and inventory counts from PlayerHealth,
 * Gun and PlayerInventory. InitPlayer puts that snapshot back and rebuilds the level around the
 * saved checkpoint. InitValues refills the defaults but does nothing once a save has set
 * _checkpointEnabled, so SetDefault clears that flag first to get a real reset. InitPlayer needs
 * the player, Gun, WeaponHandler and the tagged scene objects to exist before it runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckpointManager : MonoBehaviour
{
    /// <summary>
    /// Set by SaveCheckpoint and cleared by SetDefault. While it is true, InitValues returns at
    /// once and the saved snapshot survives the resets in Start.
    /// </summary>
    private static bool _checkpointEnabled = false;
    private static bool _initPlayer = false;
    /// <summary>
    /// Checks elsewhere use &gt;=, so they depend on the order in which the checkpoints are
    /// declared in the enum. None means nothing is saved.
    /// </summary>
    private static Checkpoints _currentCheckpoint = Checkpoints.None;
    /// <summary>
    /// Four slots once InitValues has run: 0 Pistol, 1 Shotgun, 2 Mp4, 3 Rpg. SaveCheckpoint
    /// replaces them with copies of Gun slots 0 to 3. PrintCurrentState, GiveAllWeapons and
    /// InitPlayer index all four.
    /// </summary>
    private static Weapon[] _weapons;
    //Health
    private static int _health = 100;
    private static int _armor = 0;
    //Keys
    private static bool _hasRedKey;
    private static bool _hasGreenKey;
    private static bool _hasBlueKey;

    //Inventory
    private static int _healerAmount = 0;
    private static int _boosterAmount = 0;
    
    //Weapons
    private static bool _hasDoublePistol;
    private static CheckpointManager _instance;

    public static CheckpointManager Instance
    {
        get { return _instance; }
    }

    public static Checkpoints GetCurrentCheckPoint
    {
        get { return _currentCheckpoint; }
    }

    /// <summary>
    /// InitValues runs here so that _weapons is filled before any save, log or restore indexes it.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(this.gameObject); // sobrevive entre cenas

        InitValues();
    }
    
    /// <summary>
    /// Builds one log entry for the given action label. The checkpoint label starts as _01_Start
    /// and is overwritten by a matching if, so None also prints as _01_Start. All four _weapons
    /// entries must be non-null.
    /// </summary>
    private void PrintCurrentState(string act)
    {
        string tempName = "_01_Start";
        if (_currentCheckpoint == Checkpoints._02_Street)
        {
            tempName = "_02_Street";
        }

        if (_currentCheckpoint == Checkpoints._03_InsideGarage)
        {
            tempName = "_03_InsideGarage";
        }
        if (_currentCheckpoint == Checkpoints._04_InsideHiddenRoom)
        {
            tempName = "_04_InsideHiddenRoom";
        }
        if (_currentCheckpoint == Checkpoints._05_InsideMarket)
        {
            tempName = "_05_InsideMarket";
        }
        if (_currentCheckpoint == Checkpoints._06_RoofTop)
        {
            tempName = "_06_RoofTop";
        }
        if (_currentCheckpoint == Checkpoints._07_EndGameCorridor)
        {
            tempName = "_07_EndGameCorridor";
        }
        Debug.Log(
            "*****"+act+"*****\n" +
            "" + tempName + " \n" +
            (_weapons[0].ToString()) +
            (_weapons[1].ToString()) +
            (_weapons[2].ToString()) +
            (_weapons[3].ToString()) +
            string.Format("HEALTH:{0} \n", _health) +
            string.Format("ARMOR:{0} \n", _armor) +
            string.Format("Has Double Pistol:{0} \n", _hasDoublePistol) +
            string.Format("Has Blue Key:{0} \n", _hasBlueKey) +
            string.Format("Has Red Key:{0} \n", _hasRedKey) +
            string.Format("Healer Amount:{0} \n", _healerAmount) +
            string.Format("Booster Amount:{0} \n", _boosterAmount) +
            string.Format("Checkpoint Enabled:{0}", _checkpointEnabled)
        );
    }
    /// <summary>
    /// Clears the checkpoint and resets the progress fields for a new game.
    /// </summary>
    public void SetDefault()
    {
        _currentCheckpoint = Checkpoints.None;
        // This flag is cleared before InitValues runs. In the other order InitValues would return
        // early and the saved values would remain.
        _checkpointEnabled = false;
        InitValues();
    }

    /// <summary>
    /// Resets the four weapons to zero ammo and unavailable, drops every key, sets health to 100
    /// and armor to 0, and zeroes the inventory counts. It returns immediately while a checkpoint
    /// is enabled, which is how saved progress survives scene loads. _currentCheckpoint and
    /// _hasDoublePistol are not touched here.
    /// </summary>
    private void InitValues()
    {
        if (_checkpointEnabled)
        {
            return;
        }

        // These constructor MaxAmmo values are what GiveAllWeapons hands out until a save replaces
        // the slots.
        _weapons = new Weapon[4];
        _weapons[0] = new Weapon("Pistol", 100, false);
        _weapons[1] = new Weapon("Shotgun", 50, false);
        _weapons[2] = new Weapon("Mp4", 300, false);
        _weapons[3] = new Weapon("Rpg", 50, false);

        _weapons[0].Ammo = 0;
        _weapons[1].Ammo = 0;
        _weapons[2].Ammo = 0;
        _weapons[3].Ammo = 0;

        _hasRedKey = false;
        _hasGreenKey = false;
        _hasBlueKey = false;

        _health = 100;
        _armor = 0;

        _healerAmount = 0;
        _boosterAmount = 0;

        _checkpointEnabled = false;
    }

    /// <summary>
    /// Start runs once for this component. Because the object is kept with DontDestroyOnLoad, these
    /// checks apply only to the scene where the surviving instance was created. Any scene other
    /// than DemoScene calls InitValues, which already covers Outro and Menu, and Menu also clears
    /// the checkpoint. Each InitValues call still does nothing while _checkpointEnabled is true.
    /// </summary>
    public void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        if (scene.name == "Outro")
        {
            InitValues();
        }

        if (scene.name == "Menu")
        {
            _currentCheckpoint = Checkpoints.None;
            InitValues();
        }
        
        if (scene.name != "DemoScene")
        {
            InitValues();
        }

        // MenuAnimation sets isFromMenu when the menu intro ends. Coming from the menu drops the
        // checkpoint, so CheckpointIsAvailable then returns false.
        if (MusicHandler.Instance != null)
        {
            if (MusicHandler.Instance.isFromMenu)
            {
                _currentCheckpoint = Checkpoints.None;
                InitValues();
            }
        }
    }
    /// <summary>
    /// True for any saved checkpoint except None, including _01_Start.
    /// </summary>
    public bool CheckpointIsAvailable()
    {
        if (_currentCheckpoint != Checkpoints.None) return true;
        return false;
    }
    
    /// <summary>
    /// Gives each of the four slots its MaxAmmo, plus 100 healers and 100 boosters. Before any
    /// save, that is Pistol 100, Shotgun 50, Mp4 300 and Rpg 50. The snapshot itself is not
    /// changed.
    /// </summary>
    public void GiveAllWeapons()
    {
        Gun.Instance.GiveWeapon(_weapons[0].Name, _weapons[0].MaxAmmo);
        Gun.Instance.GiveWeapon(_weapons[1].Name, _weapons[1].MaxAmmo);
        Gun.Instance.GiveWeapon(_weapons[2].Name, _weapons[2].MaxAmmo);
        Gun.Instance.GiveWeapon(_weapons[3].Name, _weapons[3].MaxAmmo);
        
        PlayerInventory.Instance.GiveHealerAmount(100);
        PlayerInventory.Instance.GiveBoosterAmount(100);
    }
    
    /// <summary>
    /// Puts the snapshot into a freshly loaded scene. Scene cleanup runs first: passed checkpoints,
    /// cleared encounters and key cards already held. Then it restores health, keys, inventory,
    /// weapons, position and the selected weapon, with the double pistol last.
    /// </summary>
    public void InitPlayer()
    {
        PrintCurrentState("Reload Checkpoint");
        DisableCheckpointTriggers();
        DisableEnemyTriggers();
        DisableKeyCards();

        PlayerHealth.Instance.SetState(_health, _armor);
        
        if (_hasRedKey)
        {
            PlayerInventory.Instance.GiveRedKeycard();
        }
        if (_hasGreenKey)
        {
            PlayerInventory.Instance.GiveGreenKeycard();
        }
        if (_hasBlueKey)
        {
            PlayerInventory.Instance.GiveBlueKeycard();
        }

        if (_healerAmount > 0)
        {
            PlayerInventory.Instance.GiveHealerAmount(_healerAmount);
        }
        
        if (_boosterAmount > 0)
        {
            PlayerInventory.Instance.GiveBoosterAmount(_boosterAmount);
        }
        
        // Ends as the 1-based number of the highest slot that is available and has ammo, or -1 if
        // there is none. Example: a Pistol with 12 rounds and an available Shotgun with 0 gives 1;
        // giving the Mp4 30 rounds makes it 3. Slots that are not available are never given to
        // Gun.
        short lastWeaponIndex = -1;
        if (_weapons[0].IsAvailable)
        {
            Gun.Instance.GiveWeapon(_weapons[0].Name, _weapons[0].Ammo);
            if (_weapons[0].Ammo > 0)
            {
                lastWeaponIndex = 1;
            }
        }
        if (_weapons[1].IsAvailable)
        {
            Gun.Instance.GiveWeapon(_weapons[1].Name, _weapons[1].Ammo);
            if (_weapons[1].Ammo > 0)
            {
                lastWeaponIndex = 2;
            }
        }

        if (_weapons[2].IsAvailable)
        {
            Gun.Instance.GiveWeapon(_weapons[2].Name, _weapons[2].Ammo);
            if (_weapons[2].Ammo > 0)
            {
                lastWeaponIndex = 3;
            }
        }
        if (_weapons[3].IsAvailable)
        {
            Gun.Instance.GiveWeapon(_weapons[3].Name, _weapons[3].Ammo);
            if (_weapons[3].Ammo > 0)
            {
                lastWeaponIndex = 4;
            }
        }
        
        // Takes the first object tagged Player. The array index throws if there is none, so the
        // player must already be in the scene.
        GameObject playerObj = GameObject.FindGameObjectsWithTag("Player")[0];
        // Each checkpoint moves the player to a fixed spawn point. Street, garage, market, rooftop
        // and corridor also start the in-game music when a MusicHandler exists; the start
        // checkpoint does not.
        if (_currentCheckpoint == Checkpoints._01_Start)
        {
            if (playerObj != null)
            {
                playerObj.transform.position = new Vector3(-1f, 1.93f, -30.56f);
            }
        }
        if (_currentCheckpoint == Checkpoints._02_Street)
        {
            if (playerObj != null)
            {
                playerObj.transform.position = new Vector3(-26.26f, 1.731f, -71.3f);
                
                if (MusicHandler.Instance != null)
                {
                    MusicHandler.Instance.PlayInGameMusic();
                }
            }
        }
        
        if (_currentCheckpoint == Checkpoints._03_InsideGarage)
        {
            playerObj.transform.position = new Vector3(-40.90487f, 1.080004f, -102.56794f);
            
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayInGameMusic();
            }
        }

        if (_currentCheckpoint == Checkpoints._05_InsideMarket)
        {
            playerObj.transform.position = new Vector3(-98.05f, 2.7f, -95.33f);
            
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayInGameMusic();
            }
        }
        
        if (_currentCheckpoint == Checkpoints._06_RoofTop)
        {
            playerObj.transform.position = new Vector3(-123.33f, 29.8f, -130.06f);
            
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayInGameMusic();
            }
        }
        
        if (_currentCheckpoint == Checkpoints._07_EndGameCorridor)
        {
            playerObj.transform.position = new Vector3(-54.694077f, 28.25254f, -188.86488f);
            
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayInGameMusic();
            }
        }
        
        // The 1-based index is passed as counted above. At -1, neither WeaponHandler nor Gun is
        // told to switch.
        if (lastWeaponIndex == 1)
        {
            WeaponHandler.Instance.ChangeWeapon(1);
            Gun.Instance.SetWeaponIndex(1);
        }
        else if (lastWeaponIndex > 1)
        {
            Gun.Instance.SetWeaponIndex(lastWeaponIndex);
            WeaponHandler.Instance.ChangeWeapon(lastWeaponIndex);
        }

        //Double Pistol Restore - Gun shows the second pistol only while the pistol is held
        if (_hasDoublePistol)
        {
            Gun.Instance.GiveWeapon(_weapons[0].Name, 0);
        }
    }

    /// <summary>
    /// Activates the first object tagged EnemyTriggers whose TriggerEnemyEnabler has the given
    /// name, calls ActivateEnemies on it and stops searching. Objects without that component are
    /// skipped.
    /// </summary>
    void EnableEnemies(string name)
    {
        GameObject[] enemyTriggers = GameObject.FindGameObjectsWithTag("EnemyTriggers");
        foreach (GameObject element in enemyTriggers)
        {
            TriggerEnemyEnabler enemyEnabler = element.gameObject.GetComponent<TriggerEnemyEnabler>();
            if (enemyEnabler != null)
            {
                if (enemyEnabler.name == name)
                {
                    enemyEnabler.gameObject.SetActive(true);
                    enemyEnabler.ActivateEnemies();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the object's name matches, so callers can pass every tagged object and let
    /// this method filter by name. A match has its enemies turned off through TriggerEnemyEnabler
    /// and EnemyAwareness, whichever it carries, and is then deactivated.
    /// </summary>
    void DisableObject(GameObject trigger, string name)
    {
        if (trigger.gameObject.name == name)
        {
            TriggerEnemyEnabler enemyEnabler = trigger.gameObject.GetComponent<TriggerEnemyEnabler>();
            if (enemyEnabler != null)
            {
                enemyEnabler.DisableEnemies();
            }
            EnemyAwareness awareness = trigger.gameObject.GetComponent<EnemyAwareness>();
            if (awareness != null)
            {
                awareness.DisableEnemies();
            }
            trigger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates the Blue_KeyCard and Red_KeyCard pickups that the restored player already holds,
    /// so they cannot be collected again.
    /// </summary>
    void DisableKeyCards()
    {
        GameObject[] keyCards = GameObject.FindGameObjectsWithTag("KeyCard");
        foreach (GameObject element in keyCards)
        {
            if (_hasBlueKey)
            {
                DisableObject(element, "Blue_KeyCard");
            }
            if (_hasRedKey)
            {
                DisableObject(element, "Red_KeyCard");
            }
        }
       
    }
    /// <summary>
    /// Each later checkpoint turns off every encounter before it. The market checkpoint and those
    /// after it also fire the mech door trigger so that area is in its opened state.
    /// </summary>
    void DisableEnemyTriggers()
    {
        // Every tagged object is checked against each name for the current checkpoint.
        // DisableObject ignores the ones whose name does not match.
        GameObject[] enemyTriggers = GameObject.FindGameObjectsWithTag("EnemyTriggers");
        if (enemyTriggers != null)
        {
            foreach (GameObject element in enemyTriggers)
            {
                if (_currentCheckpoint == Checkpoints._02_Street)
                {
                    DisableObject(element, "EnemyTrigger_1");
                }

                if (_currentCheckpoint == Checkpoints._03_InsideGarage || _currentCheckpoint == Checkpoints._04_InsideHiddenRoom)
                {
                    DisableObject(element, "EnemyTrigger_1");
                    DisableObject(element, "GarageTrigger");
                    DisableObject(element, "Garage_Doors");
                }

                // The >= test covers the market and every checkpoint declared after it.
                // Trigger_Mech_Door must carry a TriggerAnotherTrigger component.
                if (_currentCheckpoint >= Checkpoints._05_InsideMarket)
                {
                    DisableObject(element, "EnemyTrigger_1");
                    DisableObject(element, "GarageTrigger");
                    DisableObject(element, "Garage_Doors");
                    if (element.gameObject.name == "Trigger_Mech_Door")
                    {
                        element.gameObject.GetComponent<TriggerAnotherTrigger>().ActivateTrigger();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides checkpoint triggers already passed so they cannot save again. Only the first three
    /// checkpoint triggers are named here; every later checkpoint hides all three.
    /// </summary>
    void DisableCheckpointTriggers()
    {
        // With None, no branch matches and nothing is hidden. Example: a saved _05_InsideMarket
        // passes the >= test and hides Checkpoint_01_Door, Checkpoint_02_Street and
        // Checkpoint_03_InsideGarage.
        GameObject[] checkPoints = GameObject.FindGameObjectsWithTag("CheckpointTriggers");
        if (checkPoints != null)
        {
            foreach (GameObject element in checkPoints)
            {
                if (_currentCheckpoint == Checkpoints._01_Start)
                {
                    if (element.gameObject.name == "Checkpoint_01_Door")
                    {
                        element.gameObject.SetActive(false);
                    }
                }

                if (_currentCheckpoint == Checkpoints._02_Street)
                {
                    if (element.gameObject.name == "Checkpoint_01_Door")
                    {
                        element.gameObject.SetActive(false);
                    }
                    if (element.gameObject.name == "Checkpoint_02_Street")
                    {
                        element.gameObject.SetActive(false);
                    }
                }
                
                if (_currentCheckpoint >= Checkpoints._03_InsideGarage)
                {
                    if (element.gameObject.name == "Checkpoint_01_Door")
                    {
                        element.gameObject.SetActive(false);
                    }
                    if (element.gameObject.name == "Checkpoint_02_Street")
                    {
                        element.gameObject.SetActive(false);
                    }
                    if (element.gameObject.name == "Checkpoint_03_InsideGarage")
                    {
                        element.gameObject.SetActive(false);
                    }
                }
            }
        }
       
    }

    /// <summary>
    /// Copies the live player state into the static fields and marks the checkpoint enabled, so
    /// later InitValues calls keep it.
    /// </summary>
    public void SaveCheckpoint(Checkpoints chk)
    {
        _currentCheckpoint = chk;
        _checkpointEnabled = true;
        
        //Player Health Save 
        _health = PlayerHealth.Instance.GetHealth();
        _armor = PlayerHealth.Instance.GetArmor();
        
        //Weapons
        _weapons[0] = CopyWeapon(Gun.Instance.GetWeaponByIndex(0));
        _weapons[1] = CopyWeapon(Gun.Instance.GetWeaponByIndex(1));
        _weapons[2] = CopyWeapon(Gun.Instance.GetWeaponByIndex(2));
        _weapons[3] = CopyWeapon(Gun.Instance.GetWeaponByIndex(3));
        
        //inventory
        _hasRedKey = PlayerInventory.Instance.hasRed;
        _hasBlueKey = PlayerInventory.Instance.hasBlue;
        _hasGreenKey = PlayerInventory.Instance.hasGreen;
        _hasDoublePistol = Gun.Instance.HasDoublePistol();
        
        
        _healerAmount = PlayerInventory.Instance.GetHealerAmount();
        _boosterAmount = PlayerInventory.Instance.GetBoosterAmount();
        
        // Reaching the garage checkpoint counts as holding the blue key, and the market checkpoint
        // as holding the red key, whatever the inventory reported.
        if (chk == Checkpoints._03_InsideGarage)
        {
            _hasBlueKey = true;
        }
        
        if (chk == Checkpoints._05_InsideMarket)
        {
            _hasRedKey = true;
        }

        PrintCurrentState("Save Checkpoint");
    }

    /// <summary>
    /// Copies Name, MaxAmmo, IsAvailable and Ammo. IsShooting is not copied, so the copy starts
    /// with it false.
    /// </summary>
    private Weapon CopyWeapon(Weapon weapon)
    {
        return new Weapon(weapon.Name, weapon.MaxAmmo, weapon.IsAvailable)
        {
            Ammo = weapon.Ammo
        };
    }

}
