/*
 * Runs the level's opening sequence from a component that keeps itself as a single instance. Start
 * either skips the intro when a checkpoint is available, or, while isEnabled is set, shows the
 * cut-scene camera, hides the HUD and weapons, and starts two timers that Update polls. With
 * isEnabled cleared, Start instead places the player at a start point picked by the set...Position
 * flags. Skipping or finishing the intro moves the MainCamera tag to the player camera, unblocks
 * movement and mouse look, and shows the HUD again. The placement paths remove this component when
 * done, while the timed intro leaves it in place.
 */
using UnityEngine;

public class PlayerCutScene : MonoBehaviour
{
    public PlayerMove playermove;
    public MouseLook mouselook;
    public GameObject playerCanvasUI;
    public GameObject weaponContainerObj;
    public GameObject crosshairObj;
    public Camera cutSceneCamera;
    public Camera playerMainCamera;

    /// <summary>
    /// Set once the player camera has taken over, so the hand-back in Update runs a single time.
    /// </summary>
    bool isEndIntroCutScene = false;
    
    /// <summary>
    /// Time.time at which the intro ends; Start sets it 14 seconds ahead.
    /// </summary>
    float endIntroCutScene = 1;
    /// <summary>
    /// Time.time after which the spoken remark starts; Start sets it 5 seconds ahead. Example:
    /// Start at Time.time 2 gives the remark just after 7 and the end of the intro just after 16,
    /// because both checks use strict greater-than.
    /// </summary>
    float playPlayerRemark = 1;
    /// <summary>
    /// When false, Start skips the intro and uses the start-point flags below, and Update does
    /// nothing.
    /// </summary>
    public bool isEnabled = true;

    /// <summary>
    /// Start-point flags are read only when isEnabled is false. Start checks them one after another
    /// and each true flag overwrites the position, so when several are set the one checked last
    /// wins, and setBossCorridor is checked last.
    /// </summary>
    public bool setOriginalPosition;
    public bool setOutDoorPosition;
    public bool setGarageFrontPosition;
    public bool setGarageInsidePosition;
    public bool setGarageRoomInsidePosition;
    public bool setMarketParkingLotPosition;
    public bool setMarketParkingLotBehindPosition;
    public bool setMarketRoofTopPosition;

    public bool setInsideMarketRoom1Position;
    public bool setInsideMarketRoom2Position;

    public bool setCorridorFrontBuildingPosition;
    public bool setStreetFirePlacePosition;
    public bool setRoof01Position;
    public bool setRoof02Position;
    public bool setBossCorridor;
    public bool AllWeaponsAdded;

    public AudioClip PowerPointText;
    public AudioClip PcFreezee;
    AudioSource AudioPlayer;
    bool playerSoundIsOn = false;

    public PlayerMove PlayerGameObject;    

    public GameObject Garage_Door;
    public GameObject Trigger_In_Door;
    public GameObject Trigger_Garage;

    public GameObject Trigger_In_Garage;

    public GameObject Trigger_Street_01;

    /// <summary>
    /// Hands movement and mouse look back and shows the HUD, without touching cameras, weapons or
    /// the crosshair.
    /// </summary>
    public void CutSeceneEventEnd(string theValue)
    {
        playermove.UnblockPlayerMove();
        mouselook.UnblockPlayerMove();
        playerCanvasUI.SetActive(true);
    }

    public UnityEngine.Rendering.Volume GlobalVolume;
    UnityEngine.Rendering.Universal.MotionBlur motionBlur;
    UnityEngine.Rendering.Universal.ChromaticAberration chromaticAberration;

    /// <summary>
    /// Set by the first instance to wake.
    /// </summary>
    private static PlayerCutScene _instance;
    private static int g_pressed_count;
    public static PlayerCutScene Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // A second instance destroys its whole GameObject, not just this component, so Instance
        // keeps returning the first one.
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

    /// <summary>
    /// Clears isEnabled and every start-point flag; AllWeaponsAdded is left as it is.
    /// </summary>
    private void DisableAllCutScene()
    {
        isEnabled = false;
        setOriginalPosition = false;
        setOutDoorPosition = false;
        setGarageFrontPosition = false;
        setGarageInsidePosition = false;
        setGarageRoomInsidePosition = false;
        setMarketParkingLotPosition = false;
        setMarketParkingLotBehindPosition = false;
        setMarketRoofTopPosition = false;
        setInsideMarketRoom1Position = false;
        setInsideMarketRoom2Position = false;
        setCorridorFrontBuildingPosition = false;
        setStreetFirePlacePosition = false;
        setRoof01Position = false;
        setRoof02Position = false;
        setBossCorridor = false;
    }

    /// <summary>
    /// Ends the intro at once. Swapping the MainCamera tag as well as the enabled state makes
    /// Camera.main resolve to the player camera. Destroy(this) removes only this component, and
    /// Unity defers it to the end of the frame, so a caller such as Start still finishes its own
    /// code after the call.
    /// </summary>
    private void SkipIntro()
    {
        isEnabled = false;
        cutSceneCamera.gameObject.tag = "Untagged";
        cutSceneCamera.enabled = false;
        playerMainCamera.gameObject.tag = "MainCamera";
        playerMainCamera.enabled = true;
        isEndIntroCutScene = true;
        playermove.UnblockPlayerMove();
        mouselook.UnblockPlayerMove();
        playerCanvasUI.SetActive(true);
        weaponContainerObj.SetActive(true);
        crosshairObj.SetActive(true);
        // The weapon Animator gets State 40 here and in Update when the weapons appear, and 50 in
        // Start while they are hidden.
        weaponContainerObj.GetComponent<Animator>().SetInteger("State", 40);
        Destroy(this);
    }

    void Start()
    {
        Cursor.visible = false;
        // Weapons are given before the checkpoint check, so they are also given when a checkpoint
        // is restored.
        if(AllWeaponsAdded && CheckpointManager.Instance != null)
        {
            CheckpointManager.Instance.GiveAllWeapons();
        }

        // With a checkpoint available, the intro is skipped and CheckpointManager places the
        // player, so nothing below runs.
        if (CheckpointManager.Instance != null && CheckpointManager.Instance.CheckpointIsAvailable())
        {
            SkipIntro();
            CheckpointManager.Instance.InitPlayer();
            return;
        }

        // Default start point, set before either branch; the intro branch sets it again and the
        // else branch may overwrite it from a flag.
        this.PlayerGameObject.transform.position = new Vector3(-1f, 0.93f, -14.1f);


        if (isEnabled)
        {
            // The AudioSource is fetched only in this branch, and Update plays the remark through
            // it.
            AudioPlayer = GetComponent<AudioSource>();
            endIntroCutScene = Time.time + 14;
            playerCanvasUI.SetActive(false);
            weaponContainerObj.GetComponent<Animator>().SetInteger("State", 50);
            weaponContainerObj.SetActive(false);
            crosshairObj.SetActive(false);
            cutSceneCamera.enabled = true;
            playerMainCamera.enabled = false;

            // Stop before Play restarts the clip from its beginning even if the source was already
            // playing.
            AudioPlayer.clip = PcFreezee;
            AudioPlayer.Stop();
            AudioPlayer.Play();
            playPlayerRemark = Time.time + 5;
            setOriginalPosition = true;
            this.PlayerGameObject.transform.position = new Vector3(-1f, 0.93f, -14.1f);
        }
        else
        {
            SkipIntro();
            // Moves the first object tagged Player, not PlayerGameObject.
            GameObject player = GameObject.FindGameObjectsWithTag("Player")[0];
            if (setOriginalPosition)
            {
                player.transform.position = new Vector3(-1f, 0.93f, -14.1f);
            }
            
            if (setOutDoorPosition)
            {
                player.transform.position = new Vector3(-1f, 1.93f, -30.56f);
            }
            if (setGarageFrontPosition)
            {                
                player.transform.position = new Vector3(-43.21f, 1.32f, -73.66f);
            }
            // This start point also switches off the garage door and two trigger objects before
            // moving the player.
            if (setGarageInsidePosition)
            {
                Garage_Door.SetActive(false);
                Trigger_In_Door.SetActive(false);
                Trigger_Garage.SetActive(false);
                player.transform.position = new Vector3(-40.90487f, 1.080004f, -102.56794f);
            }
            if (setGarageRoomInsidePosition)
            {                
                player.transform.position = new Vector3(-30.4f, 1.76f, -112.91f);
            }
            if (setMarketParkingLotPosition)
            {                
                player.transform.position = new Vector3(-72.81f, 1.31f, -40f);
            }
            if (setMarketParkingLotBehindPosition)
            {
                player.transform.position = new Vector3(-125.84f, 1.46f, -39.4f);
            }
            if (setInsideMarketRoom1Position)
            {                
                player.transform.position = new Vector3(-95.98f, 0.93f, -95.58f);
            }
            if (setInsideMarketRoom2Position)
            {                
                player.transform.position = new Vector3(-95.98f, 0.93f, -75.96f);
            }
            if(setMarketRoofTopPosition)
            {
                player.transform.position = new Vector3(-109.94f, 13.45f, -65.74f);
            }
            if(setCorridorFrontBuildingPosition)
            {
                player.transform.position = new Vector3(-95.98f, 0.93f, -132.31f);
            }
            if(setStreetFirePlacePosition)
            {
                player.transform.position = new Vector3(-62.8f, 0.93f, -167.9f);
            }
            if(setRoof01Position)
            {
                player.transform.position = new Vector3(-123.11f, 31.71f, -141.82f);
            }
            if(setRoof02Position)
            {
                player.transform.position = new Vector3(-158.8f, 31.71f, -270.9f);
            }
            // The boss-corridor start also grants weapons with ammo and sets the health state
            // through the Gun and PlayerHealth singletons, which must exist when Start runs.
            if (setBossCorridor)
            {
                Gun.Instance.GiveWeapon("Rpg", 50);
                Gun.Instance.GiveWeapon("Mp4", 300);
                PlayerHealth.Instance.SetState(100, 100);
                player.transform.position = new Vector3(-54.694077f, 28.25254f, -188.86488f);
            }
            Destroy(this);
        }

    }
    
    void Update()
    {
        // Nothing is timed unless the intro branch of Start ran.
        if(!isEnabled)
        {
            return;
        }


        // playerSoundIsOn makes the remark play once; swapping the clip cuts off PcFreezee if it
        // is still playing.
        if(!playerSoundIsOn && (Time.time > playPlayerRemark))
        {
            playerSoundIsOn = true;
            AudioPlayer.clip = PowerPointText;
            AudioPlayer.Stop();
            AudioPlayer.Play();
        }

        // This hand-back mirrors SkipIntro but also clears the pause flag and starts in-game music
        // when a MusicHandler exists. The component stays alive afterwards; with
        // isEndIntroCutScene and playerSoundIsOn set, later frames do nothing past these checks.
        if (!isEndIntroCutScene && (Time.time > endIntroCutScene))
        {
            PauseMenu.IsPaused = false;            
            cutSceneCamera.gameObject.tag = "Untagged";
            cutSceneCamera.enabled = false;
            playerMainCamera.gameObject.tag = "MainCamera";
            playerMainCamera.enabled = true;
            isEndIntroCutScene = true;
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayInGameMusic();
            }
            playermove.UnblockPlayerMove();
            mouselook.UnblockPlayerMove();
            playerCanvasUI.SetActive(true);
            weaponContainerObj.SetActive(true);
            crosshairObj.SetActive(true);
            weaponContainerObj.GetComponent<Animator>().SetInteger("State", 40);
        }
    }
}
