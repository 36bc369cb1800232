/*
 * Runs the boss fight as a singleton. StartBossFight shows the boss and seals the door, then
 * Update drives it through a looping state machine of fixed poses, fires the two railguns in turn
 * every 10 seconds and has BossUfoRaiser release drones. The railguns report their destruction
 * here, which drops the shield that BossHealth reads through IsShieldUp. BossHealth then calls
 * BossShipDestroyEvent, after which Update only sinks the boss toward a fallen pose and starts the
 * black screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossManagerScript : MonoBehaviour
{

    public GameObject Boss;
    public RailgunAI RailgunAI1;
    public RailgunAI RailgunAI2;

    public GameObject DoorBlocker;
    public GameObject Door;
    /// <summary>
    /// World position the door blocker is moved to when the fight starts.
    /// </summary>
    private Vector3 _doorBlockerFinalPosition = new Vector3(-41.03f, 29.23f, -189.71f);

    private bool _railgun1Exists = true;
    private bool _railgun2Exists = true;

    public AudioClip BigExplosion;
    private AudioSource AudioPlayer;

    public BossUfoRaiser BossUfoRaiser;

    private bool firstRailGunShoot;

    private static BossManagerScript _instance;

    public static BossManagerScript Instance => _instance;

    /// <summary>
    /// Waypoint poses: Start parks the hidden boss at the starting pose, and each later pair is the
    /// target of one movement state.
    /// </summary>
    private Vector3 _bossStartingPosition = new Vector3(69.2f, 6.8f,-303.9f);
    private Quaternion _bossStartingRotation = new Quaternion(0, 0, 0, 1);

    private Vector3 _bossFrontPosition = new Vector3(59.3f, 78.7f,-301.3f);

    private Quaternion _bossSideRotation = new Quaternion(-0.057054307f, 0.68722713f, 0.09313f, 0.71818554f);
    private Vector3 _bossSidePosition = new Vector3(-90.4f, 78.7f,-420.1f);

    private Quaternion _bossCornerRotation = new Quaternion(0.07918709f, 0.88203806f, 0.10477349f, 0.45250514f);
    private Vector3 _bossCornerPosition = new Vector3(-221.3f, 78.7f,-331.3f);

    private Quaternion _bossBackRotation = new Quaternion(0.099795975f, 0.992572f, 0.0062589734f, 0.06929924f);
    private Vector3 _bossBackPosition = new Vector3(-206.2f, 90.6f, -246.4f);

    private Quaternion _bossTopBuildingRotation = new Quaternion(-0.099539116f, 0.9590504f, 0.06505314f, -0.25706512f);
    private Vector3 _bossTopBuildingPosition = new Vector3(-161.7f, 90.6f, -182f);

    private Quaternion _bossLeftSideRotation = new Quaternion(0.02091837f, 0.7003324f, 0.009902966f, -0.71344167f);
    private Vector3 _bossLeftSidePosition = new Vector3(-47.6f, 90.6f, -154.9f);

    private Quaternion _bossLeftSideCornerRotation = new Quaternion(-0.100130394f, 0.26594788f, 0.064600326f, -0.95659417f);
    private Vector3 _bossLeftSideCornerPosition = new Vector3(53f, 90.6f, -208.2f);
    /// <summary>
    /// Used as a per-second rate in every Lerp, so each frame covers deltaTime*0.28 of the
    /// remaining gap, which halves the distance about every 2.5 seconds. Example: the rise spans
    /// about 72 units in y, so reaching the 1-unit tolerance takes about ln(72)/0.28, roughly 15
    /// seconds.
    /// </summary>
    private float transitionSpeed = 0.28f;

    // State machine
    // 0 -> Not attacking
    // 1 -> Move Boss up from Ground to Front Position
    // 2 -> Move to Side Position
    // 3 -> Move to Corner Position
    // 4 -> Move back
    // 5 -> Move to Topbuild
    // 6 -> Move Left
    // 7 -> Move Left Corner, then continue with 2
    private int bossPositionState = 0;

    /// <summary>
    /// Time of the next railgun volley; the drone release times are also measured back from it.
    /// </summary>
    private float _nextPhaseTime = 0f;
    
    /// <summary>
    /// Per-axis tolerance, in world units, used by BossAtPosition.
    /// </summary>
    private float rangeDistanceConst = 1;

    private void Awake()
    {
        // Keeps the first instance and destroys the whole GameObject of any later duplicate.
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
        }
        else
            _instance = this;
    }

    /// <summary>
    /// The shield stays up while at least one railgun is still flagged as existing.
    /// </summary>
    public bool IsShieldUp()
    {
        return _railgun1Exists || _railgun2Exists;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Parks the boss at its ground pose and hides it; StartBossFight must come after this, or
        // the boss would be hidden again.
        Boss.transform.position = _bossStartingPosition;
        Boss.transform.rotation = _bossStartingRotation;
        Boss.SetActive(false);
        AudioPlayer = GetComponent<AudioSource>();
    }

    private float _outroTime = 0f;

    public void BossShipDestroyEvent()
    {
        // Ends the fight: Update then skips all movement and volleys, boss audio and music fade,
        // remaining drones are removed and the black screen is scheduled 5 seconds later.
        isDead = true;
        PlayBigExplosion();
        BossAudio.Instance.ShutDownAudio();
        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.FadeOut();
        }
        
        DestroyAllUfo();
        _outroTime = Time.time + 5f;
    }

    public void Railgun1Destroyed()
    {
        // Calling this again only repeats the explosion sound and the voice line.
        _railgun1Exists = false;
        PlayBigExplosion();
        Vocal.Instance.PlayTurretDestroyed();
    }
    public void Railgun2Destroyed()
    {
        _railgun2Exists = false;
        PlayBigExplosion();
        Vocal.Instance.PlayTurretDestroyed();
    }

    private void PlayBigExplosion() {
        AudioPlayer.Stop();
        AudioPlayer.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        AudioPlayer.clip = BigExplosion;
        AudioPlayer.Play();
    }

    public void StartBossFight()
    {
        // Moves the blocker and locks the door, starts the rise in state 1 with the engine sound,
        // and schedules the first volley 10 seconds out.
        Boss.SetActive(true);
        CanvasManager.Instance.ShowBossUI();
        DoorBlocker.transform.position = _doorBlockerFinalPosition;
        Door.GetComponent<Door>().strictlyClosed = true;
        BossMoveUp();

        _nextPhaseTime = Time.time + 10f;

    }

    private void BossMoveUp()
    {
        bossPositionState = 1;
        BossAudio.Instance.PlayEngineStart();
    }

    public void DestroyAllUfo() {

        // Every object tagged Enemy that carries a UfoAI is destroyed through it; tagged objects
        // without one are left alone.
        GameObject[] gameObjs = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemyGameObj in gameObjs)
        {
            UfoAI ufoAIScript = enemyGameObj.GetComponent<UfoAI>();
            if (ufoAIScript != null) {
                
                ufoAIScript.DestroyUfo();
            }
        }
    }


    bool OuroStarted = false;

    bool leftUfosReleased = false;
    bool rightUfosReleased = false;

    bool isDead = false;

    /// <summary>
    /// Volleys counted since the drone releases were last re-armed.
    /// </summary>
    private int _shootCount = 0;

    // Update is called once per frame
    void Update()
    {

        // Once dead, the boss sinks toward the fallen pose for its current state at the same
        // transitionSpeed; states 0 and 1 have none, so there it stays in place. The return blocks
        // volleys, drones and waypoint movement.
        if (isDead)
        {
        
            if (Time.time > _outroTime && !OuroStarted)
            {
                // OuroStarted lets the black screen start only once, on the first frame after
                // _outroTime.
                OuroStarted = true;
                CanvasManager.Instance.PlayBlackScreen();
            }

            if (bossPositionState == 2)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase2DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase2DeadRot, Time.deltaTime * transitionSpeed);
            }
            if (bossPositionState == 3)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase3DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase3DeadRot, Time.deltaTime * transitionSpeed);
            }
            if (bossPositionState == 4)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase4DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase4DeadRot, Time.deltaTime * transitionSpeed);
            }
            if (bossPositionState == 5)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase5DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase5DeadRot, Time.deltaTime * transitionSpeed);
            }
            if (bossPositionState == 6)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase6DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase6DeadRot, Time.deltaTime * transitionSpeed);
            }
            if (bossPositionState == 7)
            {
                Boss.transform.position = Vector3.Lerp(Boss.transform.position, phase7DeadPos, Time.deltaTime * transitionSpeed);
                Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, phase7DeadRot, Time.deltaTime * transitionSpeed);
            }

            return;
        }

        // Drones come 10/1.8 and 10/1.5 seconds into the 10-second phase before the next volley.
        // For example, with the volley due at t=100, right drones release after t=95.6 and left
        // drones after t=96.7. Releases wait until the boss has left its rise (state 2 or later).
        if (!rightUfosReleased && Time.time > _nextPhaseTime - 10f + 10f / 1.8f && bossPositionState > 1) {
            rightUfosReleased = true;
            BossUfoRaiser.CreateRightSideUfo();
        }
 
        if (!leftUfosReleased && Time.time > _nextPhaseTime - 10f + 10f / 1.5f && bossPositionState > 1)
        {
            leftUfosReleased = true;
            BossUfoRaiser.CreateLeftSideUfo();
        }

        if (Time.time > _nextPhaseTime && bossPositionState > 0) {
            // The next volley time is taken from this frame, so a late frame delays later volleys
            // instead of causing catch-up shots.
            _nextPhaseTime = Time.time + 10f;

            // The toggle starts false, so the first volley goes to railgun 1 and the next to
            // railgun 2. A destroyed railgun's turn is skipped, not handed over, so the survivor
            // fires every 20 seconds.
            firstRailGunShoot = !firstRailGunShoot;
            if (RailgunAI1 != null && firstRailGunShoot && _railgun1Exists)
            {
                RailgunAI1.ShootTrigger();
            }
            
            if (RailgunAI2 != null && !firstRailGunShoot && _railgun2Exists)
            {
                RailgunAI2.ShootTrigger();
            }

            

            _shootCount++;
            // On the fourth volley since the last reset, both drone flags are cleared so a new
            // pair can be released in the next window; between resets each side releases at most
            // once.
            if (_shootCount > 3) {
                rightUfosReleased = false;
                leftUfosReleased = false;
                _shootCount = 0;
            }

            

        }

        if (bossPositionState == 1)
        {
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossFrontPosition, Time.deltaTime * transitionSpeed);
            // During the rise the rotation is held at the starting rotation instead of being
            // lerped.
            Boss.transform.rotation = _bossStartingRotation;

            // Each arrival plays the move-away sound and hands over to the next state; state 7
            // returns to 2, so states 2 to 7 loop until death.
            if (BossAtPosition(Boss.transform.position, _bossFrontPosition))
            {
                bossPositionState = 2;
                BossAudio.Instance.PlayMoveAway();
            }
        }

        if (bossPositionState == 2)
        {
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossSidePosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossSideRotation, Time.deltaTime * transitionSpeed);
            if (BossAtPosition(Boss.transform.position, _bossSidePosition))
            {
                bossPositionState = 3;
                BossAudio.Instance.PlayMoveAway();
            }

        }

        if (bossPositionState == 3)
        {

            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossCornerPosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossCornerRotation, Time.deltaTime * transitionSpeed);
            if (BossAtPosition(Boss.transform.position, _bossCornerPosition))
            {
                bossPositionState = 4;
                BossAudio.Instance.PlayMoveAway();
            }

        }

        if (bossPositionState == 4)
        {
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossBackPosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossBackRotation, Time.deltaTime * transitionSpeed);

            if (BossAtPosition(Boss.transform.position, _bossBackPosition))
            {
                bossPositionState = 5;
                BossAudio.Instance.PlayMoveAway();
            }

        }

        if (bossPositionState == 5)
        {
            
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossTopBuildingPosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossTopBuildingRotation, Time.deltaTime * transitionSpeed);
            if (BossAtPosition(Boss.transform.position, _bossTopBuildingPosition))
            {
                bossPositionState = 6;
                BossAudio.Instance.PlayMoveAway();
            }
        }

        if (bossPositionState == 6)
        {
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossLeftSidePosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossLeftSideRotation, Time.deltaTime * transitionSpeed);
            if (BossAtPosition(Boss.transform.position, _bossLeftSidePosition))
            {
                bossPositionState = 7;
                BossAudio.Instance.PlayMoveAway();
            }
        }

        if (bossPositionState == 7)
        {
            Boss.transform.position = Vector3.Lerp(Boss.transform.position, _bossLeftSideCornerPosition, Time.deltaTime * transitionSpeed);
            Boss.transform.rotation = Quaternion.Lerp(Boss.transform.rotation, _bossLeftSideCornerRotation, Time.deltaTime * transitionSpeed);
            if (BossAtPosition(Boss.transform.position, _bossLeftSideCornerPosition))
            {
                bossPositionState = 2;
                BossAudio.Instance.PlayMoveAway();
            }
        }

    }

    /// <summary>
    /// Each axis is checked separately, so the accepted region is a cube of side 2, not a sphere.
    /// Example: an offset of (0.9, 0.9, 0.9) counts as arrived although its length is about 1.56.
    /// </summary>
    private bool BossAtPosition(Vector3 a, Vector3 b)
    {
        var diff = (a - b);
        return Mathf.Abs(diff.x) < rangeDistanceConst && Mathf.Abs(diff.y) < rangeDistanceConst &&
               Mathf.Abs(diff.z) < rangeDistanceConst;
    }



 

    /// <summary>
    /// Fallen poses for states 2 to 7, all at y = -16.4; only the dead branch of Update uses them.
    /// </summary>
    private Vector3 phase2DeadPos = new Vector3(-90.4f, -16.4f, -469.9f);
    private Quaternion phase2DeadRot = new Quaternion(-0.37912136f, 0.65376467f, -0.23140028f, 0.61262774f);

    private Vector3 phase3DeadPos = new Vector3(-263.5f, -16.4f, -412.5f);
    private Quaternion phase3DeadRot = new Quaternion(-0.25776553f, 0.8659318f, -0.1379331f, 0.40582457f);

    private Vector3 phase4DeadPos = new Vector3(-309.9f, -16.4f, -246.4f);
    private Quaternion phase4DeadRot = new Quaternion(-0.18982896f, 0.98167694f, -0.0038418937f, 0.016144095f);

    private Vector3 phase5DeadPos = new Vector3(-232.2f, -16.4f, -142.2f);
    private Quaternion phase5DeadRot = new Quaternion(-0.32391346f, 0.9053925f, 0.0051364973f, -0.27444145f);

    private Vector3 phase6DeadPos = new Vector3(-47.6f, -16.4f, -110.9f);
    private Quaternion phase6DeadRot = new Quaternion(-0.18972585f, 0.7496227f, 0.17410448f, -0.6097192f);

    private Vector3 phase7DeadPos = new Vector3(85.5f, -16.4f, -208.2f);
    private Quaternion phase7DeadRot = new Quaternion(-0.0048610214f, 0.12018563f, 0.2851873f, -0.95089436f);
}
