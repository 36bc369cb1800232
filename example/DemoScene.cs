/*
 * Builds the demo level's player and HUD side in code, and starts the world build. Demo calls
 * PersistentManagers, creates the level's managers and one post-processing volume, then calls
 * Player, Hud and World in that order, handing each the objects the next one needs. Player puts
 * the player rig under one root and hangs the camera, foot, weapons and gun below the camera. It
 * passes a shared CharacterController, MouseLook and Volume into Weapons, which gives a
 * WeaponHandler and a Gun the same weapon objects. Hud builds the canvas tree and returns its
 * CanvasManager so World can reach the player UI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// DemoScene: the player rig, the HUD and the managers; the world is in DemoWorld.cs.
/// </summary>
public static partial class Scenes
{
    static void Demo()
    {
        // One Prefabs instance is shared by Player and World, so both sides of the level draw
        // bullets and effects from the same set; World also stores the configured UFO back into
        // it.
        var prefabs = new Prefabs();
        PersistentManagers();
        Add<TimeManager>(Make("TimeManager"));
        Add<EnemyManager>(Make("EnemyManager"));
        // Each manager that plays sound gets its own AudioSource after its script; Add hands back
        // the component, and its gameObject receives the AudioSource.
        Add<Vocal>(Make("Vocal")).gameObject.AddComponent<AudioSource>();
        Add<ItemPickupSoundEffects>(Make("ItemPickupSoundEffects")).gameObject.AddComponent<AudioSource>();
        Add<RicochetSfx>(Make("RicochetSfx")).gameObject.AddComponent<AudioSource>();
        var pause = Add<PauseMenu>(Make("PauseMenu"));
        // The canvas and cursor objects are created as children of the PauseMenu object and stored
        // in its fields.
        pause.PauseMenuCanvas = Make("PauseMenuCanvas", pause.transform);
        pause.MouseCursor = Make("MouseCursor", pause.transform);

        // This single Volume goes to Player, where PlayerInventory and WeaponHandler both keep it,
        // and World later reads it back from PlayerInventory for the cutscene, so all three hold
        // this one object.
        var volume = Make("Global Volume").AddComponent<Volume>();
        // profile.Add<T>() adds one override of each effect to the volume's profile, and the
        // intensities are set on the overrides it returns.
        volume.profile.Add<MotionBlur>().intensity.value = 0.312f;
        volume.profile.Add<ChromaticAberration>().intensity.value = 0.082f;

        // Order matters: Hud stores the PlayerMove that Player returns, and World needs both the
        // player and the canvas, so it runs last.
        PlayerMove player = Player(prefabs, volume);
        CanvasManager canvas = Hud(player);
        World(prefabs, player, canvas);
    }

    static PlayerMove Player(Prefabs prefabs, Volume volume)
    {
        // The player starts at z -14.1 and is turned 180 degrees about Y, so it faces decreasing
        // z, where World places the first pistol, soldier and wall (z -17.5, -34 and -60).
        GameObject root = Make("Player", new Vector3(-1f, 0.93f, -14.1f));
        root.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        root.tag = "Player";
        root.layer = IgnoreRaycast;
        var cc = root.AddComponent<CharacterController>();
        cc.radius = 0.8f;
        root.AddComponent<AudioSource>();
        var health = Add<PlayerHealth>(root);
        var inventory = Add<PlayerInventory>(root);
        // PlayerInventory is wired directly to the PlayerHealth on the same root and to the shared
        // Volume.
        inventory.PlayerHealth = health;
        inventory.GlobalVolume = volume;
        var move = Add<PlayerMove>(root);

        Box(Make("PlayerModel", root.transform), new Vector3(1f, 1.8f, 1f), true);
        // PlayerCenter is a tagged marker 0.2 above the root, with no components of its own.
        Make("PlayerCenter", root.transform, new Vector3(0f, 0.2f, 0f)).tag = "PlayerCenter";

        var steps = Add<PlayerFootSteps>(Make("FootSteps", root.transform));
        steps.playersTransform = root.transform;
        // Each name must match a public instance field of PlayerFootSteps: GetField returns null
        // for any other name and SetValue then throws, so a new surface needs both a name here and
        // a field. Each looping AudioSource sits on its own child of FootSteps.
        foreach (var loop in new[] { "concrete_wet_run", "concrete_wet_walk", "metal_sheet_walk", "dirt_run", "dirt_walk", "wood_walk" })
        {
            GameObject source = Make(loop, steps.transform);
            source.AddComponent<AudioSource>().loop = true;
            typeof(PlayerFootSteps).GetField(loop).SetValue(steps, source);
        }
        move.PlayerFootStepsAudio = steps;

        // The camera sits 0.7 above the root; the foot, weapons and gun are all parented to it and
        // turn with it.
        GameObject cameraObject = Make("PlayerCamera", root.transform, new Vector3(0f, 0.7f, 0f));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        // The camera's Animator, stored as camAnim, is how Weapons (through GetComponent) and
        // World (through camAnim.gameObject) reach the camera, so it must exist before either
        // runs.
        move.camAnim = cameraObject.AddComponent<Animator>();
        var look = Add<MouseLook>(cameraObject);
        look.playerBody = root.transform;

        // The foot hangs 1.2 below and 0.5 ahead of the camera with its own Animator and
        // AnimationEventHandler, and starts inactive; FootPosition marks a point a further 0.5
        // ahead at the same height.
        GameObject foot = Make("Foot", cameraObject.transform, new Vector3(0f, -1.2f, 0.5f));
        move.footAnim = foot.AddComponent<Animator>();
        Add<AnimationEventHandler>(foot);
        foot.SetActive(false);
        move.footPosition = Make("FootPosition", cameraObject.transform, new Vector3(0f, -1.2f, 1f));
        move.myBullet = prefabs.Bullet;

        // FinalDir is a point 30 units ahead of the camera; as a child it moves with the view.
        GameObject finalDir = Make("FinalDir", cameraObject.transform, new Vector3(0f, 0f, 30f));
        Weapons(prefabs, cameraObject, cc, look, volume, finalDir);
        return move;
    }

    static void Weapons(Prefabs prefabs, GameObject cameraObject, CharacterController cc, MouseLook look, Volume volume, GameObject finalDir)
    {
        // Every weapon model hangs under one Weapons object below the camera, which carries the
        // Animator, AudioSource and WeaponHandler.
        GameObject weapons = Make("Weapons", cameraObject.transform);
        weapons.AddComponent<Animator>();
        weapons.AddComponent<AudioSource>();
        var handler = Add<WeaponHandler>(weapons);
        handler.myCC = cc;
        handler.CameraTransform = cameraObject.transform;
        handler.cameraAnimator = cameraObject.GetComponent<Animator>();
        handler.MouseSettings = look;
        handler.GlobalVolume = volume;
        handler.FinalDirectionObject = finalDir;
        // The same SightMask goes to the Gun and to every enemy AI, so all of them get one mask.
        handler.raycastLayerMask = SightMask;
        handler.shell = prefabs.Shell;
        handler.SimpleBullet = prefabs.Bullet;
        handler.RocketMissile = prefabs.Rocket;
        handler.GrenadeBullet = prefabs.Grenade;

        // The pistols come as a pair in one container: Pistol at x 0.3 and PistolDub mirrored at x
        // -0.3. Each has two flashes, a tagged muzzle point 0.5 ahead and a shell point 0.3
        // outward on its own side.
        handler.PistolContainer = Make("PistolContainer", weapons.transform);
        handler.PistolContainer.SetActive(false);
        handler.PistolObject = Make("Pistol", handler.PistolContainer.transform, new Vector3(0.3f, -0.3f, 0.5f));
        handler.pistolAnimator = handler.PistolObject.AddComponent<Animator>();
        handler.PistolFlash1 = Make("PistolFlash1", handler.PistolObject.transform);
        handler.PistolFlash2 = Make("PistolFlash2", handler.PistolObject.transform);
        Make("PistolBulletHole", handler.PistolObject.transform, new Vector3(0f, 0f, 0.5f)).tag = "PistolBulletHole";
        handler.Pistol1ShellPlace = Make("Pistol1ShellPlace", handler.PistolObject.transform, new Vector3(0.3f, 0f, 0f)).transform;
        handler.PistolObjectDub = Make("PistolDub", handler.PistolContainer.transform, new Vector3(-0.3f, -0.3f, 0.5f));
        handler.pistolDubAnimator = handler.PistolObjectDub.AddComponent<Animator>();
        handler.PistolDubFlash1 = Make("PistolDubFlash1", handler.PistolObjectDub.transform);
        handler.PistolDubFlash2 = Make("PistolDubFlash2", handler.PistolObjectDub.transform);
        Make("PistolBulletHole", handler.PistolObjectDub.transform, new Vector3(0f, 0f, 0.5f)).tag = "PistolBulletHole";
        handler.Pistol2ShellPlace = Make("Pistol2ShellPlace", handler.PistolObjectDub.transform, new Vector3(-0.3f, 0f, 0f)).transform;

        // Shotgun, Mp4 and Rpg share the pistol's offset (0.3, -0.3, 0.5); only the shotgun's
        // AnimationEventHandler is kept in a field.
        handler.ShotgunObject = Make("Shotgun", weapons.transform, new Vector3(0.3f, -0.3f, 0.5f));
        handler.shotgunAnimator = handler.ShotgunObject.AddComponent<Animator>();
        handler.ShotgunAnimationEventHandler = Add<AnimationEventHandler>(handler.ShotgunObject);
        handler.ShotgunFlash1 = Make("ShotgunFlash1", handler.ShotgunObject.transform);
        handler.ShotgunFlash2 = Make("ShotgunFlash2", handler.ShotgunObject.transform);
        Make("ShotgunBulletHole", handler.ShotgunObject.transform, new Vector3(0f, 0f, 0.6f)).tag = "ShotgunBulletHole";
        handler.ShotgunShellPlace = Make("ShotgunShellPlace", handler.ShotgunObject.transform, new Vector3(0.3f, 0f, 0f)).transform;
        handler.ShotgunVfx = Make("ShotgunVfx", handler.ShotgunObject.transform);

        handler.Mp4Object = Make("Mp4", weapons.transform, new Vector3(0.3f, -0.3f, 0.5f));
        handler.mp4Animator = handler.Mp4Object.AddComponent<Animator>();
        Add<AnimationEventHandler>(handler.Mp4Object);
        // Mp4Main is a second Animator on a child, separate from the Mp4's own; both muzzle
        // flashes are tagged Mp4MuzzleFlash under one container.
        handler.mp4MainAnimator = Make("Mp4Main", handler.Mp4Object.transform).AddComponent<Animator>();
        handler.Mp4MuzzleFlashContainer = Make("Mp4MuzzleFlashContainer", handler.Mp4Object.transform);
        Make("Mp4Flash1", handler.Mp4MuzzleFlashContainer.transform).tag = "Mp4MuzzleFlash";
        Make("Mp4Flash2", handler.Mp4MuzzleFlashContainer.transform).tag = "Mp4MuzzleFlash";
        Make("Mp4BulletHole", handler.Mp4Object.transform, new Vector3(0f, 0f, 0.6f)).tag = "Mp4BulletHole";
        Make("Mp4BulletEjectHole", handler.Mp4Object.transform, new Vector3(0.3f, 0f, 0f)).tag = "Mp4BulletEjectHole";

        handler.RpgObject = Make("Rpg", weapons.transform, new Vector3(0.3f, -0.3f, 0.5f));
        handler.rpgAnimator = handler.RpgObject.AddComponent<Animator>();
        Add<AnimationEventHandler>(handler.RpgObject);
        GameObject rpgHole = Make("RpgBulletHole", handler.RpgObject.transform, new Vector3(0f, 0f, 0.8f));
        rpgHole.tag = "RpgBulletHole";
        // Unlike the other muzzle points, the RPG's is turned 180 degrees about Y.
        rpgHole.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        Make("RpgFlash1", handler.RpgObject.transform).tag = "RpgMuzzleFlash";
        Make("RpgFlash2", handler.RpgObject.transform).tag = "RpgMuzzleFlash";
        // The zone is made at the origin, then reparented with worldPositionStays false and moved
        // to local z 30, half of the 60 passed as its depth.
        GameObject marker = Zone("RpgCollTrigger", Vector3.zero, new Vector3(20f, 10f, 60f));
        marker.transform.SetParent(handler.RpgObject.transform, false);
        marker.transform.localPosition = new Vector3(0f, 0f, 30f);
        handler.BulletCollisionHandler = Add<BulletCollHandler>(marker);
        // Together with the pistol container above, every weapon starts inactive, so the player
        // begins with nothing in hand.
        handler.ShotgunObject.SetActive(false);
        handler.Mp4Object.SetActive(false);
        handler.RpgObject.SetActive(false);

        // Gun lives on its own object directly under the camera, beside Weapons, on the
        // IgnoreRaycast layer; its box is added and at once switched off.
        GameObject gunObject = Make("Gun", cameraObject.transform);
        gunObject.layer = IgnoreRaycast;
        gunObject.AddComponent<AudioSource>();
        Box(gunObject, Vector3.one, true).enabled = false;
        var gun = Add<Gun>(gunObject);
        gun.Camera = cameraObject;
        gun.myBullet = prefabs.Bullet;
        gun.chrosshairPosition = cameraObject;
        gun.characterController = cc;
        // Gun gets the same pistol Animator and shotgun, MP4 and RPG objects WeaponHandler was
        // given, so both scripts act on one set of models, and Weapons must build them first.
        gun.PistolAnimator = handler.pistolAnimator;
        gun.raycastLayerMask = SightMask;
        gun.enemyLayerMask = SightMask;
        gun.PistolContainer = handler.PistolObject;
        gun.ShotgunContainer = handler.ShotgunObject;
        gun.Mp4Container = handler.Mp4Object;
        gun.RpgContainer = handler.RpgObject;
    }

    /// <summary>
    /// Every HUD element is a named child stored on CanvasManager, with its label where it shows
    /// text; each group (indicator, selection, keys, inventory, boss) gets its own parent under
    /// PlayerUI.
    /// </summary>
    static CanvasManager Hud(PlayerMove player)
    {
        GameObject root = Make("Canvas");
        var canvas = root.AddComponent<CanvasManager>();
        canvas.PlayerMove = player;
        // World later reaches PlayerUI through Health's parent to hand the cutscene the whole
        // player UI.
        Transform ui = Make("PlayerUI", root.transform).transform;
        canvas.Health = Make("Health", ui);
        canvas.health = Text("HealthText", canvas.Health.transform);
        canvas.Armor = Make("Armor", ui);
        canvas.armor = Text("ArmorText", canvas.Armor.transform);
        canvas.Ammo = Make("Ammo", ui);
        canvas.ammo = Text("AmmoText", canvas.Ammo.transform);
        canvas.Background = Make("Background", ui);
        canvas.WeaponIndicator = Make("WeaponIndicator", ui);
        Transform indicator = canvas.WeaponIndicator.transform;
        // Only the pistol counter is given an initial "0"; the other counters keep Text's default.
        canvas.pistolAmmo = Text("PistolAmmo", indicator, "0");
        canvas.shotgunAmmo = Text("ShotgunAmmo", indicator);
        canvas.mp4Ammo = Text("Mp4Ammo", indicator);
        canvas.rpgAmmo = Text("RpgAmmo", indicator);
        canvas.pistolImage = Make("PistolImage", indicator);
        canvas.pistolSecondImage = Make("PistolSecondImage", indicator);
        canvas.shotgunImage = Make("ShotgunImage", indicator);
        canvas.mp4Image = Make("Mp4Image", indicator);
        canvas.rpgImage = Make("RpgImage", indicator);
        canvas.WeaponSelectedCanvas = Make("WeaponSelectedCanvas", ui);
        Transform selected = canvas.WeaponSelectedCanvas.transform;
        canvas.pistolSelectedImageObject = Make("PistolSelected", selected);
        canvas.shotgunSelectedImageObject = Make("ShotgunSelected", selected);
        canvas.mp4SelectedImageObject = Make("Mp4Selected", selected);
        canvas.rpgSelectedImageObject = Make("RpgSelected", selected);
        canvas.KeyIndicator = Make("KeyIndicator", ui);
        canvas.redKey = Make("RedKey", canvas.KeyIndicator.transform);
        canvas.blueKey = Make("BlueKey", canvas.KeyIndicator.transform);
        canvas.greenKey = Make("GreenKey", canvas.KeyIndicator.transform);
        canvas.InventoryIndicator = Make("InventoryIndicator", ui);
        Transform inventory = canvas.InventoryIndicator.transform;
        canvas.healerGameObject = Make("Healer", inventory);
        canvas.healerAmountGameObject = Make("HealerAmount", inventory);
        canvas.healerAmount = Text("HealerAmountText", canvas.healerAmountGameObject.transform);
        canvas.boosterGameObject = Make("Booster", inventory);
        canvas.boosterAmountGameObject = Make("BoosterAmount", inventory);
        canvas.boosterAmount = Text("BoosterAmountText", canvas.boosterAmountGameObject.transform);
        canvas.BossUI = Make("BossUI", ui);
        // Each boss slider has a fill-area child; the names Turret_1 and Turret_2 match the turret
        // objects World builds under the railguns.
        canvas.BossSlider = Make("BossSlider", canvas.BossUI.transform).AddComponent<Slider>();
        canvas.Boss_FillArea = Make("Boss_FillArea", canvas.BossSlider.transform);
        canvas.Turret_1_Slider = Make("Turret_1_Slider", canvas.BossUI.transform).AddComponent<Slider>();
        canvas.Turret_1_FillArea = Make("Turret_1_FillArea", canvas.Turret_1_Slider.transform);
        canvas.Turret_2_Slider = Make("Turret_2_Slider", canvas.BossUI.transform).AddComponent<Slider>();
        canvas.Turret_2_FillArea = Make("Turret_2_FillArea", canvas.Turret_2_Slider.transform);
        // The chained assignment sets all three sliders to 1, the top of a new Slider's default 0
        // to 1 range, so the bars start full.
        canvas.BossSlider.value = canvas.Turret_1_Slider.value = canvas.Turret_2_Slider.value = 1f;
        // The full-screen effects sit directly under the canvas root, outside the PlayerUI object
        // handed to the cutscene.
        canvas.deadScreenEffect = Make("DeadScreen", root.transform);
        canvas.bloodyScreenEffect = Make("BloodyScreen", root.transform);
        canvas.bloodyScreenEffect.AddComponent<Animator>();
        canvas.itemPickupScreenEffect = Make("ItemPickupScreen", root.transform);
        canvas.itemPickupScreenEffect.AddComponent<Animator>();
        // Blackout carries both the Animator stored on CanvasManager and a BlackOutTrans on the
        // same object.
        GameObject blackout = Make("Blackout", root.transform);
        canvas.Blackout = blackout.AddComponent<Animator>();
        blackout.AddComponent<BlackOutTrans>();
        return canvas;
    }
}
