/*
 * Drives the player's first-person weapons (pistol, dual pistols, shotgun, mp4 and rpg). It plays
 * firing sounds, sets animator parameters, spawns bullet, rocket, grenade and shell prefabs, and
 * toggles muzzle-flash objects. Switching weapons takes three steps on this object's own Animator:
 * ChangeWeapon sets State 5, GoDownAnimationFinished swaps which weapon objects are active and
 * sets 10, and GoUpAnimationFinished sets 0 and raises animationEventEnd. One AudioSource serves
 * every weapon, so firing methods stop and restart it, except that the mp4 keeps a looping clip
 * alive across calls through isMp4SoundPlaying. Muzzle points and flashes are found by tag,
 * cached, and fetched again when the cache is empty or stale.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class WeaponHandler : MonoBehaviour
{
    /// <summary>
    /// Per-weapon animators that receive the "Shooting" trigger, plus the second pistol's animator,
    /// which is driven through its "DubValue" integer.
    /// </summary>
    public Animator pistolAnimator;
    public Animator pistolDubAnimator;
    public Animator shotgunAnimator;
    public Animator mp4Animator;
    public Animator rpgAnimator;

    /// <summary>
    /// Animator on this GameObject. Its "State" integer runs the switch sequence: 5 while lowering,
    /// 10 while raising, 0 when idle.
    /// </summary>
    private Animator myAnimator;

    public Animator cameraAnimator;

    /// <summary>
    /// Animator for the mp4's zoomed view. It takes "Zoom" and "SecondaryShoot", and its speed is
    /// halved during slow motion while zoomed.
    /// </summary>
    public Animator mp4MainAnimator;

    public GameObject PistolContainer;

    public GameObject PistolObject;
    public GameObject PistolObjectDub;
    public GameObject ShotgunObject;
    public GameObject Mp4Object;
    public GameObject RpgObject;

    public GameObject PistolFlash1;
    public GameObject PistolFlash2;
    public GameObject PistolDubFlash1;
    public GameObject PistolDubFlash2;


    public GameObject ShotgunFlash1;
    public GameObject ShotgunFlash2;

    /// <summary>
    /// The single AudioSource that every weapon sound goes through. Its clip, loop flag and pitch
    /// are overwritten on each use, so nothing set for one weapon carries over reliably to another.
    /// </summary>
    AudioSource AudioPlayer;

    public AudioClip PistolSound;
    public AudioClip ShotgunSound;
    public AudioClip Mp4Sound;
    public AudioClip Mp4EndSound;
    public AudioClip RpgSound;
    public AudioClip GrenadeSound;
    public AudioClip EmptyClip;

    public AudioClip PistolSlowSound;
    public AudioClip ShotgunSlowSound;
    public AudioClip Mp4SlowSound;
    public AudioClip RpgSlowSound;

    public AudioClip WeaponChange;

    public GameObject Mp4MuzzleFlashContainer;

    /// <summary>
    /// Mp4 muzzle and shell-ejection points, looked up by tag on the first mp4 shot and cached
    /// after that.
    /// </summary>
    GameObject mp4BulletHole;
    GameObject mp4EjectBulletPlace;

    public GameObject shell;
    public Transform Pistol1ShellPlace;
    public Transform Pistol2ShellPlace;

    /// <summary>
    /// Muzzle points for the pistols. Index 0 is used for the main pistol and index 1 as the second
    /// pistol's spawn position when both pistols are out.
    /// </summary>
    GameObject[] pistolBulletHoles;
    /// <summary>
    /// Mirrors the "State" integer last written to myAnimator. See the sequence described at
    /// myAnimator.
    /// </summary>
    int animationState=0;

    /// <summary>
    /// Muzzle-flash pairs for the rpg and mp4. The flash code only runs when a pair has exactly two
    /// entries; otherwise it fetches the pair again and shows no flash for that shot.
    /// </summary>
    GameObject[] rpgMuzzleFlashArray;
    GameObject[] mp4MuzzleFlashArray;
    /// <summary>
    /// Spawn point shared by rockets and grenades, found by the "RpgBulletHole" tag on first use.
    /// </summary>
    GameObject missleStartPosition;

    public GameObject RocketMissile;

    public GameObject SimpleBullet;
    public GameObject GrenadeBullet;

    public CharacterController myCC;

    bool OneHandPistolIsEnabled = false;
    bool TwoHandPistolIsEnabled = false;
    /// <summary>
    /// Counts shots in two-hand mode to alternate the pistols. A value of 1 fires the main pistol;
    /// any other value fires the second pistol and resets the counter to 0.
    /// </summary>
    short PistolShootIndex = 0;

    /// <summary>
    /// Random value in [1, 10] rolled on each shot to pick a muzzle-flash variant. Values above 5
    /// choose flash 1, which gives flash 1 about 5/9 of the time.
    /// </summary>
    float ran = 1;

    /// <summary>
    /// Weapon chosen by the last ChangeWeapon call: 1 pistol, 2 shotgun, 3 mp4, 4 rpg. It is read
    /// later by GoDownAnimationFinished.
    /// </summary>
    short currentWeaponIndex = 1;

    /// <summary>
    /// Set by Mp4Zoom and cleared by Mp4ZoomBack. It decides whether the mp4 shoot loop uses
    /// "ShootZoomLoop" or "ShootLoop", and whether slow motion changes mp4MainAnimator.speed.
    /// </summary>
    bool isMp4Zoomed = false;

    public Transform CameraTransform;

    public GameObject ShotgunVfx;
    
    GameObject shotgunBulletHole;

    public MouseLook MouseSettings;

    /// <summary>
    /// True once Mp4ShootAudioPlay has started the looping mp4 clip. Mp4ShootStop clears it, so the
    /// next burst restarts the loop instead of only changing its pitch.
    /// </summary>
    bool isMp4SoundPlaying = false;

    public Transform ShotgunShellPlace; 

    public AnimationEventHandler ShotgunAnimationEventHandler;
    //Post processing bullet time
    public Volume GlobalVolume;
    /// <summary>
    /// Set in Awake only when GlobalVolume's profile has a MotionBlur override. Mp4Zoom and
    /// Mp4ZoomBack need it to be non-null.
    /// </summary>
    MotionBlur motionBlur;

    public BulletCollHandler BulletCollisionHandler;

    /// <summary>
    /// Raised at the end of GoUpAnimationFinished, once the newly selected weapon has finished
    /// raising.
    /// </summary>
    public delegate void AnimationEventEnd();
	//Event for the end of the weapon change animation.
	public event AnimationEventEnd animationEventEnd;

    /// <summary>
    /// Aim target. Bullets take its transform or position as their end direction, and rockets and
    /// grenades fly toward its position.
    /// </summary>
    public GameObject FinalDirectionObject;
    public LayerMask raycastLayerMask;

    /// <summary>
    /// Bounds of the rpg homing cone, used against the dot product computed in CheckEnemyIsInSight.
    /// -0.82 corresponds to about 35 degrees from forward.
    /// </summary>
    private float _minSight = -0.82f;
    private float _maxSight = -1f;

    /// <summary>
    /// Runs after Awake, so the singleton and motionBlur are already set here.
    /// </summary>
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        myAnimator = GetComponent<Animator>();
        
        // FindGameObjectsWithTag returns only active objects. These arrays therefore reflect what
        // is active at startup and are fetched again later when the weapons are shown.
        rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
        mp4MuzzleFlashArray = GameObject.FindGameObjectsWithTag("Mp4MuzzleFlash");
        
        // Both pistols start hidden. Because the pistol muzzle lookup on the next line runs after
        // this, it can come back empty, which is why PistolShoot fetches it again.
        PistolObject.SetActive(false);
        PistolObjectDub.SetActive(false);
        pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
              
        // Shotgun shells are ejected when the shotgun's animation handler fires onShotgunShellOut,
        // not from ShotgunShoot itself.
        ShotgunAnimationEventHandler.onShotgunShellOut += ShotgunShellOut;
    }

    /// <summary>
    /// Shows the pistol container and the main pistol directly, without going through the switch
    /// sequence.
    /// </summary>
    public void EnablePistolWeapon()
    {
        PistolContainer.SetActive(true);
        PistolObject.SetActive(true);
    }

    private void ShotgunShellOut() 
	{
		EjectShotgunShell();
	}

    public bool FirstPistolIsEnabled()
    {
        return OneHandPistolIsEnabled;
    }
    /// <summary>
    /// Only sets the flag. In the code here, only FirstPistolIsEnabled reads it.
    /// </summary>
    public void EnableFirstPistol()
    {
        OneHandPistolIsEnabled = true;
    }

    public bool SecondaryPistolIsEnabled()
    {
        return TwoHandPistolIsEnabled;
    }
    /// <summary>
    /// Turns on two-hand mode. The next PistolShoot calls start alternating pistols, and later
    /// switches to the pistol also show the second pistol.
    /// </summary>
    public void EnableSecondaryPistol()
    {
        TwoHandPistolIsEnabled = true;
    }

    /// <summary>
    /// Sets DubValue 2 and shows the second pistol. GoDownAnimationFinished instead uses DubValue 1
    /// when re-showing it after a switch.
    /// </summary>
    public void PlaySecondaryPistolAnimation()
    {
        pistolDubAnimator.SetInteger("DubValue", 2);
        PistolObjectDub.SetActive(true);
    }

    public void PlayPistolAnimation()
    {
        pistolDubAnimator.SetInteger("DubValue", 2);
        PistolObjectDub.SetActive(true);
    }

    /// <summary>
    /// Has no slow-motion variant. Calling Stop first restarts the click even if another clip is
    /// mid-play.
    /// </summary>
    public void PlayEmptyClipSound()
    {
        AudioPlayer.clip = EmptyClip;
        AudioPlayer.Stop();
        AudioPlayer.pitch = Random.Range(0.8f,1.1f);
        AudioPlayer.Play();
    }

    //1-pistol, 2-shotgun, 3-mp4, 4-rpg
    public void ChangeWeapon(short index)
    {
        currentWeaponIndex = index;
        animationState = 5;
        AudioPlayer.clip = WeaponChange;
        AudioPlayer.Stop();
        AudioPlayer.pitch = Random.Range(0.8f,1.1f);
        // In slow motion the normal 0.8–1.1 pitch is replaced with a lower 0.3–0.55 range.
        if(TimeManager.Instance.IsSlowMotion()){
            AudioPlayer.pitch = Random.Range(0.3f, 0.55f);
        }
        AudioPlayer.Play();

        if (currentWeaponIndex == 1)
        {
            CanvasManager.Instance.SelectPistol();
        }
        if (currentWeaponIndex == 2)
        {
            CanvasManager.Instance.SelectShotgun();
        }
        if (currentWeaponIndex == 3)
        {
            CanvasManager.Instance.SelectMp4();
        }
        if (currentWeaponIndex == 4)
        {
            CanvasManager.Instance.SelectRpg();
        }

        myAnimator.SetInteger("State", animationState);
    }

    /// <summary>
    /// Middle step of the switch. It activates only the weapon chosen by currentWeaponIndex,
    /// deactivates the others, then sets State 10.
    /// </summary>
    public void GoDownAnimationFinished(string ev){
        if (currentWeaponIndex == 1)
        {
            PistolObject.SetActive(true);
            // The second pistol comes back only when two-hand mode is on. In other branches it is
            // always hidden.
            if(TwoHandPistolIsEnabled)
            {
                PistolObjectDub.SetActive(true);
                pistolDubAnimator.SetInteger("DubValue", 1);
            }
            ShotgunObject.SetActive(false);
            Mp4Object.SetActive(false);
            RpgObject.SetActive(false);
        }
        if (currentWeaponIndex == 2)
        {
            PistolObject.SetActive(false);
            PistolObjectDub.SetActive(false);
            ShotgunObject.SetActive(true);
            Mp4Object.SetActive(false);
            RpgObject.SetActive(false);
        }
        if (currentWeaponIndex == 3)
        {
            PistolObject.SetActive(false);
            PistolObjectDub.SetActive(false);
            ShotgunObject.SetActive(false);
            Mp4Object.SetActive(true);
            RpgObject.SetActive(false);

            // The mp4 and rpg muzzle flashes become findable by tag only once their weapon object
            // is active, so the arrays are refreshed right after activation.
            mp4MuzzleFlashArray = GameObject.FindGameObjectsWithTag("Mp4MuzzleFlash");
        }
        if (currentWeaponIndex == 4)
        {
            PistolObject.SetActive(false);
            PistolObjectDub.SetActive(false);
            ShotgunObject.SetActive(false);
            Mp4Object.SetActive(false);
            RpgObject.SetActive(true);

            rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
        }

        animationState = 10;
        myAnimator.SetInteger("State", animationState);
    }

    /// <summary>
    /// Final step of the switch. It returns State to 0 and notifies subscribers; the null check
    /// skips raising the event when no handler is attached.
    /// </summary>
    public void GoUpAnimationFinished(string ev){
        animationState=0;
        myAnimator.SetInteger("State", animationState);

        if (animationEventEnd != null)
		{
			animationEventEnd();
		}
    }

    /// <summary>
    /// Fires one pistol shot. When the player is dead it does nothing. Otherwise it plays the
    /// normal or slow-motion clip, then either fires the main pistol or, in two-hand mode,
    /// alternates between pistols.
    /// </summary>
    public void PistolShoot(){
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        
        // The Start-time lookup may have run while the pistols were inactive, so an empty or
        // missing array is fetched again before it is indexed.
        if (pistolBulletHoles == null)
        {
            pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
        }

        if(TimeManager.Instance.IsSlowMotion()){
            if(AudioPlayer != null)
            {
                AudioPlayer.clip = PistolSlowSound;
            }
            
        }else{
            if(AudioPlayer != null)
            {
                AudioPlayer.clip = PistolSound;
            }
        }
        if (AudioPlayer != null)
        {
            AudioPlayer.loop = false;
            AudioPlayer.Stop();
            AudioPlayer.pitch = Random.Range(0.9f,1.1f);
            AudioPlayer.Play();
        }

        // In one-hand mode this counter keeps rising and is never reset. When two-hand mode
        // begins, any value other than 1 goes to the second pistol, which resets it to 0, so
        // alternation settles after one shot. Example: shots go 1 main, 2 second (reset), 1 main.
        PistolShootIndex++;

        ran = Random.Range(1f, 10f);

        if(TwoHandPistolIsEnabled)
        {
            if (pistolBulletHoles == null || pistolBulletHoles.Length == 0)
            {
                pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
            }

            if(PistolShootIndex== 1)
            {
                pistolAnimator.SetTrigger("Shooting");

                if (ran > 5)
                {
                    PistolFlash1.SetActive(true);
                    PistolFlash2.SetActive(false);
                    // The flash keeps this object's pitch and yaw and gets a random roll of 0–360
                    // degrees, so successive flashes look different.
                    PistolFlash1.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
                }else{
                    PistolFlash1.SetActive(false);
                    PistolFlash2.SetActive(true);
                    PistolFlash2.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
                }
                // The main pistol fires from muzzle 0 using FireExt with type 1 and a value of
                // 100, then ejects a shell to the right.
                GameObject TempBullets = Instantiate(SimpleBullet, pistolBulletHoles[0].transform.position, pistolBulletHoles[0].transform.rotation);
                TempBullets.GetComponent<BulletScript>().FireExt(myCC, 1, pistolBulletHoles[0].transform, FinalDirectionObject.transform, 100);
                EjectPistolShell(false);

                return;
            }

            // The second pistol needs muzzle 1, so fewer than two found points triggers another
            // lookup before indexing.
            if(pistolBulletHoles.Length<2){
                pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
            }    

            pistolDubAnimator.SetTrigger("Shooting");

            if (ran > 5)
            {
                PistolDubFlash1.SetActive(true);
                PistolDubFlash2.SetActive(false);
                PistolDubFlash1.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
            }else{
                PistolDubFlash1.SetActive(false);
                PistolDubFlash2.SetActive(true);
                PistolDubFlash2.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
            }

            // The second pistol's bullet uses Fire toward the aim point's position rather than
            // FireExt, and its shell goes to the left.
            GameObject TempBullets1 = Instantiate(SimpleBullet, pistolBulletHoles[1].transform.position, pistolBulletHoles[0].transform.rotation);
            TempBullets1.GetComponent<BulletScript>().Fire(myCC, 1, FinalDirectionObject.transform.position);
            EjectPistolShell(true);
            PistolShootIndex = 0;
            return;
        }

        pistolAnimator.SetTrigger("Shooting");

        if (ran > 5)
        {
            PistolFlash1.SetActive(true);
            PistolFlash2.SetActive(false);
            PistolFlash1.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
        }else{
            PistolFlash1.SetActive(false);
            PistolFlash2.SetActive(true);
            PistolFlash2.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
        }

        if (pistolBulletHoles.Length == 0)
        {
            pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
        }

        // In one-hand mode, a shot with no muzzle found still plays sound, animation and flash,
        // but spawns no bullet or shell.
        if (pistolBulletHoles.Length != 0)
        {
            EjectPistolShell(false);
            GameObject TempBullets = Instantiate(SimpleBullet, pistolBulletHoles[0].transform.position, pistolBulletHoles[0].transform.rotation);
            TempBullets.GetComponent<BulletScript>().FireExt(myCC, 1, pistolBulletHoles[0].transform, FinalDirectionObject.transform, 100);
        }
    }

    /// <summary>
    /// Spawns a pistol casing at 0.8 scale with a sideways velocity of 2. isLeft picks
    /// Pistol2ShellPlace and pushes along -right; otherwise it uses Pistol1ShellPlace and pushes
    /// along +right.
    /// </summary>
    private void EjectPistolShell(bool isLeft)
    {
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        if (isLeft == true)
        {
            GameObject Tempshell = Instantiate(shell, Pistol2ShellPlace.position, Pistol2ShellPlace.rotation);
            Tempshell.GetComponent<ShellScript>().SetToPistolBullet();
            Tempshell.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            Tempshell.GetComponent<Rigidbody>().velocity = transform.right * -2;
            
        }else{
            GameObject Tempshell = Instantiate(shell, Pistol1ShellPlace.position, Pistol1ShellPlace.rotation);
            Tempshell.GetComponent<ShellScript>().SetToPistolBullet();
            Tempshell.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            Tempshell.GetComponent<Rigidbody>().velocity = transform.right * 2;
        }

    }

    /// <summary>
    /// Reached through the onShotgunShellOut subscription made in Start. It spawns a shotgun casing
    /// moving right at speed 2.
    /// </summary>
    private void EjectShotgunShell()
    {
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        GameObject Tempshell = Instantiate(shell, ShotgunShellPlace.position, ShotgunShellPlace.rotation);
            Tempshell.GetComponent<ShellScript>().SetToShotgunBullet();
            Tempshell.GetComponent<Rigidbody>().velocity = transform.right * 2;
    }

    /// <summary>
    /// Fires one shotgun blast. It triggers the animation, plays the sound with pitch 0.9–1.2,
    /// shows one of two flashes, and spawns five bullets.
    /// </summary>
    public void ShotgunShoot(){
        
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        shotgunAnimator.SetTrigger("Shooting");

        // The muzzle is cached after the first successful lookup. If no tagged object is active,
        // it stays null and the bullet spawns below need it.
        if (shotgunBulletHole == null)
        {
            GameObject[] TempBulletsArr = GameObject.FindGameObjectsWithTag("ShotgunBulletHole");
            if (TempBulletsArr != null && TempBulletsArr.Length != 0)
            {
                shotgunBulletHole = TempBulletsArr[0];
            }
        }

        if (TimeManager.Instance.IsSlowMotion())
        {
            AudioPlayer.clip = ShotgunSlowSound;
        }
        else
        {
            AudioPlayer.clip = ShotgunSound;
        }

        AudioPlayer.loop = false;
        AudioPlayer.Stop();
        AudioPlayer.pitch = Random.Range(0.9f,1.2f);
        AudioPlayer.Play();

        ran = Random.Range(1f, 10f);

        if(ran > 5){
            ShotgunFlash1.SetActive(true);
            ShotgunFlash2.SetActive(false);
            ShotgunFlash1.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
        }else{
            ShotgunFlash1.SetActive(false);
            ShotgunFlash2.SetActive(true);
            ShotgunFlash2.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f,360.0f));
        }

        // Five identical bullets are spawned from the same muzzle with the same FireExt arguments
        // (type 2). Any difference between pellets would come from BulletScript.
        GameObject tempBullets1 = Instantiate(SimpleBullet, shotgunBulletHole.transform.position, shotgunBulletHole.transform.rotation);
        tempBullets1.GetComponent<BulletScript>().FireExt(myCC, 2, shotgunBulletHole.transform, FinalDirectionObject.transform, 100);

        GameObject tempBullets2 = Instantiate(SimpleBullet, shotgunBulletHole.transform.position, shotgunBulletHole.transform.rotation);
        tempBullets2.GetComponent<BulletScript>().FireExt(myCC, 2, shotgunBulletHole.transform, FinalDirectionObject.transform, 100);

        GameObject tempBullets3 = Instantiate(SimpleBullet, shotgunBulletHole.transform.position, shotgunBulletHole.transform.rotation);
        tempBullets3.GetComponent<BulletScript>().FireExt(myCC, 2, shotgunBulletHole.transform, FinalDirectionObject.transform, 100);
        
        GameObject tempBullets4 = Instantiate(SimpleBullet, shotgunBulletHole.transform.position, shotgunBulletHole.transform.rotation);
        tempBullets4.GetComponent<BulletScript>().FireExt(myCC, 2, shotgunBulletHole.transform, FinalDirectionObject.transform, 100);

        GameObject tempBullets5 = Instantiate(SimpleBullet, shotgunBulletHole.transform.position, shotgunBulletHole.transform.rotation);
        tempBullets5.GetComponent<BulletScript>().FireExt(myCC, 2, shotgunBulletHole.transform, FinalDirectionObject.transform, 100);
    }

    /// <summary>
    /// Begins an mp4 burst. It picks the normal or slow-motion loop clip and sets the zoomed or
    /// unzoomed shoot-loop parameter to 5; the sound itself starts in Mp4ShootAudioPlay.
    /// </summary>
    public void Mp4ShootStart(){
        
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        if (TimeManager.Instance.IsSlowMotion())
        {
            AudioPlayer.clip = Mp4SlowSound;
        }
        else
        {
            AudioPlayer.clip = Mp4Sound;
        }
        
        if (isMp4Zoomed){
            mp4Animator.SetInteger("ShootZoomLoop", 5);
            return;
        }
        mp4Animator.SetInteger("ShootLoop", 5);
    }

    /// <summary>
    /// Handles one mp4 round. It keeps the clip in step with slow motion, starts the looping sound
    /// on the first round of a burst, shows a flash, and spawns a bullet and a small shell.
    /// </summary>
    public void Mp4ShootAudioPlay()
    {
        if (TimeManager.Instance.IsSlowMotion())
        {
            // If time scale changes mid-burst, the clip is swapped and restarted. While zoomed,
            // the zoom animator's speed is set to 0.5 or 1.0 to match.
            if (AudioPlayer.clip != Mp4SlowSound )
            {
                AudioPlayer.Stop();
                AudioPlayer.clip = Mp4SlowSound;
                AudioPlayer.Play();
            }
            if (isMp4Zoomed)
            {
                mp4MainAnimator.speed = 0.5f;
            }
        }
        else
        {
            if (AudioPlayer.clip != Mp4Sound )
            {
                AudioPlayer.Stop();
                AudioPlayer.clip = Mp4Sound;
                AudioPlayer.Play();
            }
            if (isMp4Zoomed)
            {
                mp4MainAnimator.speed = 1.0f;
            }
        }
        // On the first round of a burst, the clip is restarted with loop on and SecondaryShoot set
        // to 5. On later rounds only the pitch is randomized, so the loop is not restarted.
        if (isMp4SoundPlaying == false)
        {
            AudioPlayer.Stop();
            AudioPlayer.loop = true;
            AudioPlayer.Play();
            isMp4SoundPlaying = true;
            mp4MainAnimator.SetInteger("SecondaryShoot", 5);
        }

        else
        {
            AudioPlayer.pitch = Random.Range(0.9f, 1.1f);
        }

        ran = Random.Range(1f, 10f);

        if (ran > 5)
        {
            if (mp4MuzzleFlashArray.Length == 2)
            {
                mp4MuzzleFlashArray[0].SetActive(true);
                mp4MuzzleFlashArray[1].SetActive(false);
                mp4MuzzleFlashArray[0].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                mp4MuzzleFlashArray = GameObject.FindGameObjectsWithTag("Mp4MuzzleFlash");
            }
        }else{
            if (mp4MuzzleFlashArray.Length == 2)
            {
                mp4MuzzleFlashArray[0].SetActive(false);
                mp4MuzzleFlashArray[1].SetActive(true);
                mp4MuzzleFlashArray[1].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                mp4MuzzleFlashArray = GameObject.FindGameObjectsWithTag("Mp4MuzzleFlash");
            }
        }

        // Indexing [0] requires at least one active object with the tag. After the first success,
        // the point is cached.
        if (mp4BulletHole == null)
        {
            mp4BulletHole = GameObject.FindGameObjectsWithTag("Mp4BulletHole")[0];
        }

        if (mp4EjectBulletPlace == null)
        {
            mp4EjectBulletPlace = GameObject.FindGameObjectsWithTag("Mp4BulletEjectHole")[0];
        }

        if (pistolBulletHoles == null)
        {
            pistolBulletHoles = GameObject.FindGameObjectsWithTag("PistolBulletHole");
        }

        GameObject TempBullets1 = Instantiate(SimpleBullet, mp4BulletHole.transform.position, mp4BulletHole.transform.rotation);
        TempBullets1.GetComponent<BulletScript>().FireExt(myCC, 3, mp4BulletHole.transform, FinalDirectionObject.transform, 100);

        // Mp4 casings are scaled to 0.4, play no collision sound, and get a velocity of one unit
        // along this object's right.
        GameObject Tempshell = Instantiate(shell, mp4EjectBulletPlace.transform.position, mp4EjectBulletPlace.transform.rotation);
        Tempshell.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
        Tempshell.GetComponent<ShellScript>().SetToPistolBullet();
        Tempshell.GetComponent<ShellScript>().PlayCollisionSound = false;
        Tempshell.GetComponent<Rigidbody>().velocity = transform.right;
    }

    /// <summary>
    /// Fires a rocket. It homes on the enemy marked by BulletCollisionHandler only when that enemy
    /// passes the sight-cone test; otherwise it flies straight toward the aim point as type 4.
    /// </summary>
    public void RpgShoot(){
        
        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }
        if (missleStartPosition == null)
        {
            missleStartPosition = GameObject.FindGameObjectsWithTag("RpgBulletHole")[0];
        }
        rpgAnimator.SetTrigger("Shooting");
        AudioPlayer.loop = false;
        AudioPlayer.pitch = Random.Range(0.9f, 1.1f);

        // The slow-motion pitch range of 0.5–0.75 replaces the normal 0.9–1.1 and differs from the
        // grenade's 0.3–0.55.
        if (TimeManager.Instance.IsSlowMotion()){
            AudioPlayer.pitch = Random.Range(0.5f,0.75f);
        }

        AudioPlayer.clip = RpgSound;
        AudioPlayer.Stop();
        AudioPlayer.Play();

        GameObject tempBullets1 = Instantiate(RocketMissile, missleStartPosition.transform.position, missleStartPosition.transform.rotation);
        
        Transform enemyTransformFromBullet = BulletCollisionHandler.GetMarkedEnemy();

        // A marked enemy outside the cone is dropped, so the rocket falls back to straight flight.
        if(CheckEnemyIsInSight(enemyTransformFromBullet) == false){
            enemyTransformFromBullet = null;
        }

        if (enemyTransformFromBullet != null)
        {
            tempBullets1.GetComponent<BulletScript>().FireAndFollowRPG(enemyTransformFromBullet, FinalDirectionObject.transform.position);
        }
        else
        {
            tempBullets1.GetComponent<BulletScript>().Fire(myCC, 4, FinalDirectionObject.transform.position);
        }

        ran = Random.Range(1f, 10f);

        if(ran > 5){
            if (rpgMuzzleFlashArray != null && rpgMuzzleFlashArray.Length == 2)
            {
                rpgMuzzleFlashArray[0].SetActive(true);
                rpgMuzzleFlashArray[1].SetActive(false);
                rpgMuzzleFlashArray[0].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
            }
        }else{
            if (rpgMuzzleFlashArray != null && rpgMuzzleFlashArray.Length == 2)
            {
                rpgMuzzleFlashArray[0].SetActive(false);
                rpgMuzzleFlashArray[1].SetActive(true);
                rpgMuzzleFlashArray[1].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
            }
        }
    }

    /// <summary>
    /// Tests whether the enemy lies in a cone in front of this object. The vector from enemy to
    /// this object points backward when the enemy is ahead, so the dot with forward is near -1. It
    /// must be below -0.82 and strictly above -1. Example: an enemy 20 degrees off forward gives
    /// about -0.94, which passes; one at 40 degrees gives about -0.77, which fails.
    /// </summary>
    private bool CheckEnemyIsInSight(Transform enem)
    {
        if (enem == null)
        {
            return false;
        }
        float dotProduct = Vector3.Dot((transform.position - enem.position).normalized, transform.forward);
        if((dotProduct < _minSight) && (dotProduct > _maxSight))
        {
            Debug.Log("ENEMY IN DOT TRUE:" + dotProduct);
            return true;
        }
        Debug.Log("ENEMY IN DOT FALSE:" + dotProduct);
        return false;
    }

    /// <summary>
    /// Casts a ray of up to 200 units toward the enemy against raycastLayerMask. It returns true
    /// only if the first object hit has one of the four listed names; a miss or any other hit
    /// returns false.
    /// </summary>
    private bool CheckIsTargetClear(Transform enem)
    {
        if (enem == null)
        {
            return false;
        }
        RaycastHit hit;
            Vector3 direction = enem.transform.position - transform.position;
            float length = 200.0f;

            if (Physics.Raycast(transform.position, direction, out hit, length, raycastLayerMask)){
                if (hit.transform != null)
                {
                    if (hit.transform.gameObject != null)
                    {
                        if (hit.transform.gameObject.name != null)
                        {
                            if ((hit.transform.gameObject.name == "EnemyRanger") || (hit.transform.gameObject.name == "UfoEnemy") || (hit.transform.gameObject.name == "Head") || (hit.transform.gameObject.name == "Ufo (2)"))
                            {
                                Debug.Log("ENEMY TARGET IS JAMMED!!!");
                                return true;
                            }                           
                        }
                        Debug.Log("ENEMY TARGET IS NOT CLEAR:" + hit.transform.gameObject.name);
                    }
                    
                }
                else
                {
                    Debug.Log("ENEMY TARGET IS NOT CLEAR by default:" + hit.transform.gameObject.name);
                }
            }
            return false;
    }

    /// <summary>
    /// Same flow as RpgShoot from the same spawn point, but it spawns GrenadeBullet, plays the
    /// grenade sound with no homing, and uses the lower 0.3–0.55 pitch in slow motion.
    /// </summary>
    public void GrenadeShoot(){

        if (PlayerHealth.Instance.IsDead)
        {
            return;
        }

        if (missleStartPosition == null)
        {
            missleStartPosition = GameObject.FindGameObjectsWithTag("RpgBulletHole")[0];
        }

        rpgAnimator.SetTrigger("Shooting");
        AudioPlayer.loop = false;
        AudioPlayer.pitch = Random.Range(0.9f, 1.1f);

         if (TimeManager.Instance.IsSlowMotion()){
            AudioPlayer.pitch = Random.Range(0.3f,0.55f);
        }

        AudioPlayer.clip = GrenadeSound;
        AudioPlayer.Stop();
        AudioPlayer.Play();

        GameObject tempBullets1 = Instantiate(GrenadeBullet, missleStartPosition.transform.position, missleStartPosition.transform.rotation);
        tempBullets1.GetComponent<GrenadeScript>().Fire(myCC, 4, FinalDirectionObject.transform.position);

        ran = Random.Range(1f, 10f);

        if(ran > 5){
            if (rpgMuzzleFlashArray != null && rpgMuzzleFlashArray.Length == 2)
            {
                rpgMuzzleFlashArray[0].SetActive(true);
            rpgMuzzleFlashArray[1].SetActive(false);
            rpgMuzzleFlashArray[0].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
            }
            
        }else{
            if (rpgMuzzleFlashArray != null && rpgMuzzleFlashArray.Length == 2)
            {
                rpgMuzzleFlashArray[0].SetActive(false);
                rpgMuzzleFlashArray[1].SetActive(true);
                rpgMuzzleFlashArray[1].transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0.0f, 360.0f));
            }
            else
            {
                rpgMuzzleFlashArray = GameObject.FindGameObjectsWithTag("RpgMuzzleFlash");
            }
        }
    }


    //MP4 ZOOM Part
    public void Mp4Zoom()
    {
        
        cameraAnimator.SetInteger("ZoomAnim",1);
    
        mp4MainAnimator.SetInteger("Zoom", 1);

        mp4Animator.SetInteger("Zoom", 5);

        isMp4Zoomed = true;

        MouseSettings.SetSensitiveToSlow();

        mp4Animator.SetInteger("ShootLoop", 0);

        motionBlur.active = false;
    }

    /// <summary>
    /// Leaves zoom by reversing Mp4Zoom. It also clears SecondaryShoot so the zoomed firing
    /// animation stops.
    /// </summary>
    public void Mp4ZoomBack()
    {
        
        cameraAnimator.SetInteger("ZoomAnim",2);

        mp4MainAnimator.SetInteger("Zoom", 2);

        mp4MainAnimator.SetInteger("SecondaryShoot", 0);

        mp4Animator.SetInteger("Zoom", 0);

        isMp4Zoomed=false;

        MouseSettings.SetSensitiveToNormal();

        mp4Animator.SetInteger("ShootLoop", 0);

        motionBlur.active = true;
    }

    /// <summary>
    /// Reads the first clip playing on layer 0 of the zoom animator. It returns true only when that
    /// clip is "Mp4SecondaryAnimIdle", and false when no clip info is available.
    /// </summary>
    public bool IsMp4SecondaryAnimFinished()
    {
        AnimatorClipInfo[] TempClipInfo = mp4MainAnimator.GetCurrentAnimatorClipInfo(0);

        if (TempClipInfo == null)
        {
            return false;
        }
        if (TempClipInfo.Length == 0)
        {
            return false;
        }
        if (TempClipInfo[0].clip.name == "Mp4SecondaryAnimIdle")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends a burst. It stops the loop, clears isMp4SoundPlaying so the next burst restarts the
    /// loop, plays the tail clip, and resets the shoot parameter that matches the current zoom
    /// state.
    /// </summary>
    public void Mp4ShootStop()
    {
        AudioPlayer.loop = false;
        AudioPlayer.Stop();
        isMp4SoundPlaying = false;
        AudioPlayer.pitch = Random.Range(0.9f, 1.1f);
        AudioPlayer.clip = Mp4EndSound;
        AudioPlayer.Play();

        mp4MainAnimator.SetInteger("SecondaryShoot", 0);

        if (isMp4Zoomed){
            mp4Animator.SetInteger("ShootZoomLoop", 0);
            return;
        }
        mp4Animator.SetInteger("ShootLoop", 0);
    }

    /// <summary>
    /// Runs before Start. It caches the volume's MotionBlur, then applies the singleton rule.
    /// </summary>
    private void Awake()
    {

        MotionBlur tempBlur;
        if (GlobalVolume.profile.TryGet<MotionBlur>(out tempBlur)){
            motionBlur = tempBlur;
        }
        // if the _instance has been set before & is NOT this instance then destroy this instance
        if (_instance != null && _instance != this)
        {
            // A second WeaponHandler destroys its whole GameObject, so only the first instance
            // stays reachable through Instance.
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    private static WeaponHandler _instance = null;
    /// <summary>
    /// Returns the first WeaponHandler that ran Awake, or null before any has.
    /// </summary>
    public static WeaponHandler Instance
    {
        get
        {
            return _instance;
        }
    }
}
