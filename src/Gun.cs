/*
 * Turns mouse buttons, the scroll wheel and number keys into weapon switches, shots and ammo
 * changes for four weapon slots, once per unpaused frame while the player is alive. The Weapons
 * table holds each slot's ammo and availability; WeaponIndex is 1-based, so slot n lives at
 * Weapons[n - 1]. A switch starts in Update through WeaponHandler.ChangeWeapon and sets
 * isAnimating, and only animationEventEnd, subscribed to WeaponHandler's event, copies nextWeapon
 * into WeaponIndex; a two-second timer clears isAnimating if that event has not come. Each shot
 * moves the shared nextTimeToFire cooldown forward, subtracts ammo and pushes the new count to
 * CanvasManager. Shotgun, RPG and grenade shots also share the static
 * AnimationEventHandler.IsAnimationRunning lock. GiveAmmo and GiveWeapon are the entry points for
 * pickups.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{

    /// <summary>
    /// range and verticalRange size the BoxCollider trigger in Start: depth range, height
    /// verticalRange, centred half of range ahead, so with range 20 the box spans z 0 to 20.
    /// </summary>
    public float range = 20f;
    public float verticalRange = 20f;

    /// <summary>
    /// Earliest Time.time at which a shot is accepted; one value for all weapons, so a switch does
    /// not reset a running cooldown.
    /// </summary>
    public float nextTimeToFire;
    public float nextCurrentTime;
    public float pistolFireRate = 1f;
    /// <summary>
    /// Shots per second; 1f / shotgunFireRate is the cooldown, so 2 gives 0.5 s. Shotgun, RPG and
    /// grenade shots use it, while pistol and Mp4 cooldowns come from TimeManager.
    /// </summary>
    public float shotgunFireRate = 2f;
    public float mp4FireRate = 1f;

    public float bigDamage = 2f;
    public float smallDamage = 0.5f;

    /// <summary>
    /// True while the Mp4 burst loop is running; it pins CheckWeaponSelection to 3 and blocks the
    /// zoom toggle until UnFire clears it.
    /// </summary>
    bool mp4IsShooting = false;
    /// <summary>
    /// While true, Update returns before any input is read, so there is no firing, zooming or new
    /// switch during a weapon change.
    /// </summary>
    bool isAnimating = false;
    bool SecondaryShoot;
    /// <summary>
    /// True while the Mp4 is zoomed in; Update zooms back out before a switch may go ahead.
    /// </summary>
    bool Mp4Secondary;
    float waitTime;
    BoxCollider gunTrigger;

    public GameObject Camera;
    public GameObject myBullet;
    public GameObject chrosshairPosition;
    public CharacterController characterController;
    public Animator PistolAnimator;

    public LayerMask raycastLayerMask;
    public LayerMask enemyLayerMask;

    public short WeaponIndex = 1;//PISTOL 1, SHOTGUN 2, MP4 3, RPG 4
    /// <summary>
    /// The slot asked for this frame, recomputed on every Update; animationEventEnd reads it when
    /// the switch animation ends.
    /// </summary>
    short nextWeapon = 1;
    Weapon[] Weapons;

    AudioSource AudioPlayer;
    public AudioClip PistolUpSound;
    public AudioClip PistolDownSound;

    public GameObject PistolContainer;
    public GameObject ShotgunContainer;
    public GameObject Mp4Container;
    public GameObject RpgContainer;

    bool _hasDoublePistol;

    public float gunShootRadius = 20f;

    /// <summary>
    /// Timeout for a switch: _updateAnimationTime is set to two seconds after ChangeWeapon is
    /// called.
    /// </summary>
    bool _updateAnimation;
    float _updateAnimationTime;


    static Gun _instance;
    /// <summary>
    /// Returns the first Gun that ran Awake; a later one destroys its own GameObject.
    /// </summary>
    public static Gun Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {

        if (_instance != null && _instance != this)

        {

            Destroy(this.gameObject);

        }

        else

        {

            _instance = this;

        }

        // Slot order matches WeaponIndex minus one. Every slot starts with zero ammo and
        // unavailable, so nothing fires until GiveWeapon or GiveAmmo adds ammo.
        Weapons = new Weapon[4];
        Weapons[0] = new Weapon("Pistol", 100, false);
        Weapons[1] = new Weapon("Shotgun", 50, false);
        Weapons[2] = new Weapon("Mp4", 300, false);
        Weapons[3] = new Weapon("Rpg", 50, false);
        Weapons[0].Ammo = 0;
        Weapons[1].Ammo = 0;
        Weapons[2].Ammo = 0;
        Weapons[3].Ammo = 0;
    }

    public bool HasDoublePistol()
    {
        return this._hasDoublePistol;
    }

    /// <summary>
    /// Takes a 0-based array index, unlike WeaponIndex, which starts at 1.
    /// </summary>
    public Weapon GetWeaponByIndex(int index)
    {
        return this.Weapons[index];
    }

    /// <summary>
    /// Sets the slot directly, with no switch animation and no ammo display refresh.
    /// </summary>
    public void SetWeaponIndex(short index)
    {
        WeaponIndex = index;
    }

    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        gunTrigger = GetComponent<BoxCollider>();
        // Example: range 20 and verticalRange 20 give size (1, 20, 20) and center (0, 0, 10).
        gunTrigger.size = new Vector3(1, verticalRange, range);
        gunTrigger.center = new Vector3(0, 0, range * 0.5f);
        CanvasManager.Instance.UpdateAmmo(Weapons[0].Ammo);
        // Clears the static lock shared with shotgun, RPG and grenade shots, so the first such
        // shot is accepted.
        AnimationEventHandler.IsAnimationRunning = false;
    }

    void Update()
    {
        if (PauseMenu.IsPaused) {
            return;
        }

        if (PlayerHealth.Instance != null && PlayerHealth.Instance.IsDead)
        {
            return;
        }

        nextCurrentTime = Time.time;

        // Fallback: two seconds after a switch started, input is unblocked even if
        // animationEventEnd has not run; WeaponIndex keeps its old value in that case.
        if (_updateAnimation && _updateAnimationTime < Time.time)
        {
            _updateAnimation = false;
            isAnimating = false;
        }

        if (isAnimating)
        {
            return;
        }

        nextWeapon = CheckWeaponSelection();

        if (WeaponIndex == 1)
        {
            // Right click on the pistol toggles its rotated stance; waitTime allows one toggle per
            // 0.5 s. Stop before Play restarts the clip if it is still sounding.
            if (Input.GetMouseButtonDown(1) && Time.time > waitTime)
            {
                waitTime = Time.time + 0.5f;
                SecondaryShoot = !SecondaryShoot;
                if (SecondaryShoot)
                {
                    PistolAnimator.SetInteger("Rotate", 1);
                    AudioPlayer.clip = PistolUpSound;
                    AudioPlayer.Stop();
                    AudioPlayer.Play();
                }
                else
                {
                    PistolAnimator.SetInteger("Rotate", 0);
                    AudioPlayer.clip = PistolDownSound;
                    AudioPlayer.Stop();
                    AudioPlayer.Play();
                }
            }
        }

        // Dry fire: a left click with an empty current weapon plays the empty-clip sound. It is
        // paced by the pistol rate whatever the weapon, and it is silent until the pistol has been
        // granted.
        if (Input.GetMouseButtonDown(0) && GetCurrentAmmo() == 0)
        {
            if (Time.time >= nextTimeToFire)
            {
                nextTimeToFire = Time.time + TimeManager.Instance.GetPistolRate();
                if (this.Weapons[0].IsAvailable) {
                    WeaponHandler.Instance.PlayEmptyClipSound();
                }
            }
        }

        // Exit MP4 zoom when switching weapons
        if (nextWeapon != WeaponIndex && Mp4Secondary)
        {
            // Zooming back needs the zoom-in animation to have finished; until then the early
            // return also skips firing for this frame.
            if (WeaponHandler.Instance.IsMp4SecondaryAnimFinished())
            {
                WeaponHandler.Instance.Mp4ZoomBack();
                Mp4Secondary = false;
            }
            else
            {
                // If still animating, skip weapon switching this frame
                return;
            }
        }

        if (WeaponIndex == 3)
        {
            // Zoom toggles only when no burst is running: zooming in waits for the zoom-back flag,
            // zooming out waits for the zoom-in animation.
            if (Input.GetMouseButtonDown(1) && !mp4IsShooting)
            {
                if (Mp4Secondary)
                {
                    if (WeaponHandler.Instance.IsMp4SecondaryAnimFinished())
                    {
                        WeaponHandler.Instance.Mp4ZoomBack();
                        Mp4Secondary = false;
                    }
                }
                else
                {
                    if (AnimationEventHandler.IsMp4ZoomBackFinished)
                    {
                        WeaponHandler.Instance.Mp4Zoom();
                        Mp4Secondary = true;
                    }
                }
            }
        }

        // Starts a switch only to an available slot. The handler subscribed here removes itself in
        // animationEventEnd. The ammo counter shows the target slot at once, e.g. nextWeapon 2
        // reads Weapons[1], while WeaponIndex changes later.
        if (nextWeapon != WeaponIndex && !isAnimating && NextWeaponIsAvailable(nextWeapon))
        {
            isAnimating = true;
            _updateAnimation = true;
            _updateAnimationTime = Time.time + 2;
            WeaponHandler.Instance.animationEventEnd += animationEventEnd;
            WeaponHandler.Instance.ChangeWeapon(nextWeapon);
            CanvasManager.Instance.UpdateAmmo(this.Weapons[nextWeapon - 1].Ammo);
        }

        // The RPG's right button fires a grenade and shares nextTimeToFire with its primary shot.
        if (WeaponIndex == 4)
        {

            if (GetCurrentAmmo() > 0 && Input.GetMouseButtonDown(1))
            {
                if (Time.time >= nextTimeToFire)
                {
                    isAnimating = false;
                    GrenadeFire();
                }
            }

        }

        // Fire has no Mp4 branch, so on the Mp4 the press frame does not move the cooldown, and
        // the held-button block below fires the first round in the same frame.
        if (GetCurrentAmmo() > 0 && Input.GetMouseButtonDown(0))
        {
            if (Time.time >= nextTimeToFire)
            {
                isAnimating = false;
                Fire();
            }
        }

        // FireContinuous acts only on the Mp4, so holding the button with another weapon does
        // nothing here.
        if (GetCurrentAmmo() > 0 && Input.GetMouseButton(0))
        {
            if (Time.time >= nextTimeToFire)
            {
                isAnimating = false;
                FireContinuous();
            }
        }

        // Releasing the left button ends a running Mp4 burst.
        if (Input.GetMouseButtonUp(0))
        {
            UnFire();
        }

    }

    bool NextWeaponIsAvailable(short nextWeapon)
    {
        return this.Weapons[nextWeapon - 1].IsAvailable;
    }

    int GetCurrentAmmo()
    {
        return this.Weapons[WeaponIndex - 1].Ammo;
    }

    /// <summary>
    /// Has no lower bound of its own; every caller first checks that the current ammo is above
    /// zero.
    /// </summary>
    void SubstractCurrentAmmo()
    {
        this.Weapons[WeaponIndex - 1].Ammo -= 1;
    }

    /// <summary>
    /// Commits the switch and unsubscribes itself, so the handler runs once per switch. It also
    /// clears the static shot lock.
    /// </summary>
    void animationEventEnd()
    {
        WeaponIndex = nextWeapon;
        isAnimating = false;
        AnimationEventHandler.IsAnimationRunning = false;
        WeaponHandler.Instance.animationEventEnd -= animationEventEnd;
    }

    /// <summary>
    /// Priority: an Mp4 burst pins slot 3, then scroll up, scroll down, then keys 1 to 4; with no
    /// input the current slot comes back and no switch starts. Keys are not checked for
    /// availability here; Update does that.
    /// </summary>
    short CheckWeaponSelection()
    {

        if (mp4IsShooting)
        {
            return 3;
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // scroll up
        {
            return GetNextAvailableWeapon();
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0f) // scroll down
        {
            return GetPreviousAvailableWeapon();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            return 1;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            return 2;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            return 3;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            return 4;
        }

        return this.WeaponIndex;
    }

    /// <summary>
    /// Steps down with wraparound and picks the first slot that is available and has ammo, e.g.
    /// from 3 it tries 2, then 1, then 4. From 4 the pistol is picked on availability alone.
    /// </summary>
    short GetPreviousAvailableWeapon()
    {
        if (WeaponIndex == 1)
        {
            if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
            else if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
            else if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
        }

        if (WeaponIndex == 2)
        {
            if (Weapons[0].IsAvailable && Weapons[0].Ammo > 0)
            {
                return 1;
            }
            else if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
            else if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
        }

        if (WeaponIndex == 3)
        {
            if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
            else if (Weapons[0].IsAvailable && Weapons[0].Ammo > 0)
            {
                return 1;
            }
            else if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
        }

        if (WeaponIndex == 4)
        {
            if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
            else if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
            else if (Weapons[0].IsAvailable)
            {
                return 1;
            }
        }

        // Reached when no candidate qualifies; from slot 1 this equals WeaponIndex, so Update
        // starts no switch.
        return 1;
    }

    /// <summary>
    /// Steps up with wraparound under the same rule, e.g. from 2 with an empty Mp4 and an RPG that
    /// is available with 3 rockets, it returns 4.
    /// </summary>
    short GetNextAvailableWeapon()
    {
        if (WeaponIndex == 1)
        {
            if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
            else if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
            else if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
        }

        if (WeaponIndex == 2)
        {
            if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
            else if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
            else if (Weapons[0].IsAvailable && Weapons[0].Ammo > 0)
            {
                return 1;
            }
        }

        if (WeaponIndex == 3)
        {
            if (Weapons[3].IsAvailable && Weapons[3].Ammo > 0)
            {
                return 4;
            }
            else if (Weapons[0].IsAvailable && Weapons[0].Ammo > 0)
            {
                return 1;
            }
            else if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
        }

        if (WeaponIndex == 4)
        {
            if (Weapons[0].IsAvailable && Weapons[0].Ammo > 0)
            {
                return 1;
            }
            else if (Weapons[1].IsAvailable && Weapons[1].Ammo > 0)
            {
                return 2;
            }
            else if (Weapons[2].IsAvailable && Weapons[2].Ammo > 0)
            {
                return 3;
            }
        }

        return 1;
    }

    /// <summary>
    /// Fires one Mp4 round per call while the button is held. Adding Time.deltaTime makes the gap
    /// at least one frame longer than the rate: a rate of 0.1 at 60 fps gives about 0.117 s.
    /// </summary>
    void FireContinuous()
    {
        if (WeaponIndex == 3 && Weapons[2].Ammo > 0)
        {
            nextTimeToFire = Time.time + Time.deltaTime + TimeManager.Instance.GetMp4Rate();
            // The burst start is sent only once, on the first round; later rounds only play the
            // shot audio.
            if (!mp4IsShooting)
            {
                WeaponHandler.Instance.Mp4ShootStart();
                mp4IsShooting = true;
                Debug.Log("Shooting continueius enabled:" + mp4IsShooting);
            }
            SubstractCurrentAmmo();
            // The first call updates the main counter and the second the Mp4's own counter.
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo(), "Mp4");
            WeaponHandler.Instance.Mp4ShootAudioPlay();

            // Ends the burst on the last round; after that Update stops calling here, and the loop
            // would otherwise run until the button is released.
            if (Weapons[2].Ammo == 0)
            {
                UnFire();
            }
        }
    }

    /// <summary>
    /// name picks the slot. Ammo is added only when below the maximum and then clamped, e.g.
    /// MaxAmmo 50, ammo 45, amount 10 gives 55, then 50. A full slot leaves the pickup in the
    /// world.
    /// </summary>
    public void GiveAmmo(string name, int amount, GameObject pickup)
    {

        int ammo = 0;
        int maxAmmo = 0;
        // Defaults to slot 1, so an unmatched name is compared against the pistol slot below.
        short index = 1;
        Weapon weapon = null;
        if (name == "Pistol")
        {
            ammo = Weapons[0].Ammo;
            maxAmmo = Weapons[0].MaxAmmo;
            weapon = Weapons[0];
        }
        if (name == "Shotgun")
        {
            ammo = Weapons[1].Ammo;
            maxAmmo = Weapons[1].MaxAmmo;
            index = 2;
            weapon = Weapons[1];
        }
        if (name == "Mp4")
        {
            ammo = Weapons[2].Ammo;
            maxAmmo = Weapons[2].MaxAmmo;
            index = 3;
            weapon = Weapons[2];
        }
        if (name == "Rpg")
        {
            ammo = Weapons[3].Ammo;
            maxAmmo = Weapons[3].MaxAmmo;
            index = 4;
            weapon = Weapons[3];
        }

        if (ammo < maxAmmo)
        {
            ammo += amount;
            Destroy(pickup);
            CanvasManager.Instance.ItemPickupAnimation();
            ItemPickupSoundEffects.Instance.Play_Ammo();
            Vocal.Instance.PlayItemPickupVocal();
            weapon.Ammo = ammo;
        }

        if (ammo > maxAmmo)
        {
            ammo = maxAmmo;
            weapon.Ammo = ammo;
        }

        // The main counter is refreshed only when the slot is the held one; the per-weapon counter
        // always is.
        if (index == WeaponIndex)
        {
            CanvasManager.Instance.UpdateAmmo(ammo);
        }

        CanvasManager.Instance.UpdateAmmo(ammo, name);
    }

    /// <summary>
    /// Uses the same add-and-clamp as GiveAmmo, but also marks the slot available and shows it in
    /// the UI even when no ammo was added. pickup is optional.
    /// </summary>
    public void GiveWeapon(string name, int amount, GameObject pickup = null)
    {
        int ammo = 0;
        int maxAmmo = 0;

        if (name == "Pistol")
        {
            ammo = Weapons[0].Ammo;
            maxAmmo = Weapons[0].MaxAmmo;
        }
        if (name == "Shotgun")
        {
            ammo = Weapons[1].Ammo;
            maxAmmo = Weapons[1].MaxAmmo;
        }
        if (name == "Mp4")
        {
            ammo = Weapons[2].Ammo;
            maxAmmo = Weapons[2].MaxAmmo;
        }
        if (name == "Rpg")
        {
            ammo = Weapons[3].Ammo;
            maxAmmo = Weapons[3].MaxAmmo;
        }

        if (ammo < maxAmmo)
        {
            ammo += amount;
            // pickup may be null when a weapon is granted without a world object; ammo is still
            // added. A pickup taken here is cleared, so the pistol branches below skip it.
            if (pickup != null)
            {
                Destroy(pickup);
                CanvasManager.Instance.ItemPickupAnimation();
                ItemPickupSoundEffects.Instance.Play_Weapon();
                Vocal.Instance.PlayItemPickupVocal();
                pickup = null;
            }

        }

        if (ammo > maxAmmo)
        {
            ammo = maxAmmo;
        }

        // Pistol pickups go through three stages: the first pistol, a second pistol that sets
        // _hasDoublePistol, then ammo only.
        if (name == "Pistol")
        {
            if (!WeaponHandler.Instance.FirstPistolIsEnabled())
            {
                WeaponHandler.Instance.EnableFirstPistol();
                // pickup is still set only when ammo was already full; the new pistol still
                // consumes the pickup then.
                if (ammo == maxAmmo && pickup != null)
                {
                    Destroy(pickup);
                    CanvasManager.Instance.ItemPickupAnimation();
                    ItemPickupSoundEffects.Instance.Play_Weapon();
                    Vocal.Instance.PlayItemPickupVocal();
                }
                // The first pistol becomes the held weapon and the method returns early, so
                // "Pistol2" is not shown; the main counter is refreshed here.
                WeaponIndex = 1;
                Weapons[0].Ammo = ammo;
                Weapons[0].IsAvailable = true;
                CanvasManager.Instance.UpdateAmmo(ammo, "Pistol");
                CanvasManager.Instance.ShowWeapon("Pistol1");
                WeaponHandler.Instance.EnablePistolWeapon();
                WeaponHandler.Instance.EnableFirstPistol();
                // WeaponIndex is set directly and no animationEventEnd is subscribed, so the
                // pistol is active without waiting for the switch event.
                WeaponHandler.Instance.ChangeWeapon(1);
                CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
                return;
            }
            else if (!WeaponHandler.Instance.SecondaryPistolIsEnabled())
            {
                WeaponHandler.Instance.EnableSecondaryPistol();
                _hasDoublePistol = true;
                if (ammo == maxAmmo && pickup != null)
                {
                    Destroy(pickup);
                    CanvasManager.Instance.ItemPickupAnimation();
                    ItemPickupSoundEffects.Instance.Play_Weapon();
                    Vocal.Instance.PlayItemPickupVocal();
                }

                if (WeaponIndex == 1)
                {
                    WeaponHandler.Instance.PlaySecondaryPistolAnimation();
                }
            }
            // Reached for the second and any later pistol pickup; a later one only updates ammo
            // and the display.
            Weapons[0].Ammo = ammo;
            Weapons[0].IsAvailable = true;
            CanvasManager.Instance.UpdateAmmo(ammo, "Pistol");
            CanvasManager.Instance.ShowWeapon("Pistol2");
        }

        if (name == "Shotgun")
        {
            Weapons[1].Ammo = ammo;
            Weapons[1].IsAvailable = true;
            CanvasManager.Instance.UpdateAmmo(ammo, "Shotgun");
            CanvasManager.Instance.ShowWeapon("Shotgun");
        }
        if (name == "Mp4")
        {
            Weapons[2].Ammo = ammo;
            Weapons[2].IsAvailable = true;
            CanvasManager.Instance.UpdateAmmo(ammo, "Mp4");
            CanvasManager.Instance.ShowWeapon("Mp4");
        }
        if (name == "Rpg")
        {
            Weapons[3].Ammo = ammo;
            Weapons[3].IsAvailable = true;
            CanvasManager.Instance.UpdateAmmo(ammo, "Rpg");
            CanvasManager.Instance.ShowWeapon("Rpg");
        }

        // Refreshes the main counter for the held slot, which may differ from the granted one.
        CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
    }

    /// <summary>
    /// Acts only during an Mp4 burst; other weapons have nothing to stop.
    /// </summary>
    void UnFire()
    {
        if (WeaponIndex == 3 && mp4IsShooting)
        {
            WeaponHandler.Instance.Mp4ShootStop();
            mp4IsShooting = false;
            Debug.Log("Shooting continueius disabled:" + mp4IsShooting);
        }
    }

    /// <summary>
    /// Casts up to 100 units from the crosshair object along the camera's forward, limited by
    /// raycastLayerMask, and reacts by name substring: an EnemyRanger takes 1 damage and is
    /// alerted, and Glass gets a myBullet instance at the hit point.
    /// </summary>
    void ShootRaycast()
    {
        Debug.DrawRay(Camera.transform.position, Camera.transform.forward, Color.green);
        RaycastHit hit;
        if (Physics.Raycast(chrosshairPosition.transform.position, Camera.transform.forward, out hit, 100, raycastLayerMask))
        {
            if (hit.transform != null)
            {
                if (hit.transform.gameObject != null && hit.transform.gameObject.name != null)
                {
                    if (hit.transform.gameObject.name.Contains("EnemyRanger"))
                    {
                        Debug.Log("Enemy Bullet Collison:" + hit.transform.gameObject.name);
                        hit.transform.gameObject.GetComponent<Enemy>().TakeDamage(1, hit.point);
                        hit.transform.gameObject.GetComponent<EnemyAI>().TriggerEnemy();
                    }

                    if (hit.transform.gameObject.name.Contains("Glass"))
                    {
                        GameObject bullethole = Instantiate(myBullet, hit.point, hit.transform.rotation);
                        BulletScript bulletScript = bullethole.transform.GetChild(0).GetComponent<BulletScript>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// While the shared lock is set, the call does nothing and no ammo is spent; otherwise it sets
    /// the lock, fires and spends one round.
    /// </summary>
    void GrenadeFire()
    {
        if (AnimationEventHandler.IsAnimationRunning)
        {

        }
        else
        {
            nextTimeToFire = Time.time + 1f / shotgunFireRate;
            WeaponHandler.Instance.GrenadeShoot();
            AnimationEventHandler.IsAnimationRunning = true;
            SubstractCurrentAmmo();
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo(), "Rpg");
        }

    }

    /// <summary>
    /// Makes WeaponIndex match whichever weapon container is active in the hierarchy. If several
    /// are, the later checks win: RPG over Mp4 over shotgun over pistol. With none active, it stays
    /// unchanged.
    /// </summary>
    void CheckWeaponsState()
    {
        if (this.PistolContainer != null && this.PistolContainer.activeInHierarchy)
        {
            if (this.WeaponIndex != 1)
            {
                this.WeaponIndex = 1;
            }
        }

        if (this.ShotgunContainer != null && this.ShotgunContainer.activeInHierarchy)
        {
            if (this.WeaponIndex != 2)
            {
                this.WeaponIndex = 2;
            }
        }

        if (this.Mp4Container != null && this.Mp4Container.activeInHierarchy)
        {
            if (this.WeaponIndex != 3)
            {
                this.WeaponIndex = 3;
            }
        }

        if (this.RpgContainer != null && this.RpgContainer.activeInHierarchy)
        {
            if (this.WeaponIndex != 4)
            {
                this.WeaponIndex = 4;
            }
        }
    }

    /// <summary>
    /// Single-shot fire for the pistol, shotgun and RPG. The pistol is paced only by
    /// nextTimeToFire, while shotgun and RPG shots also need the shared animation lock to be clear.
    /// </summary>
    void Fire()
    {
        CheckWeaponsState();

        if (WeaponIndex == 1)
        {
            nextTimeToFire = Time.time + TimeManager.Instance.GetPistolRate();

            WeaponHandler.Instance.PistolShoot();

            SubstractCurrentAmmo();
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
            CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo(), "Pistol");
        }

        if (WeaponIndex == 2)
        {
            if (AnimationEventHandler.IsAnimationRunning)
            {

            }
            else
            {

                // With shotgunFireRate 2 the next shot is accepted 0.5 s later, if the lock has
                // been released by then.
                nextTimeToFire = Time.time + 1f / shotgunFireRate;

                WeaponHandler.Instance.ShotgunShoot();

                AnimationEventHandler.IsAnimationRunning = true;

                SubstractCurrentAmmo();
                CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
                CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo(), "Shotgun");

            }
        }

        if (WeaponIndex == 4)
        {

            if (AnimationEventHandler.IsAnimationRunning)
            {

            }
            else
            {

                nextTimeToFire = Time.time + 1f / shotgunFireRate;

                WeaponHandler.Instance.RpgShoot();

                AnimationEventHandler.IsAnimationRunning = true;

                SubstractCurrentAmmo();
                CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo());
                CanvasManager.Instance.UpdateAmmo(GetCurrentAmmo(), "Rpg");
            }

        }
    }
}
