/*
 * Lays out the playable level in code, after Demo has built the player and HUD. World builds the
 * ground, roof and a wall, and wires the opening cutscene to the player's camera, weapons, UI and
 * volume. It then places enemies behind trigger zones, the boss arena by the roof, pickups,
 * crates, checkpoints and props. The builders Soldier, Mech, Ufo, Railgun and Crate return what
 * they assemble, so World or Boss can hand it to the trigger or manager that holds it. Many fields
 * are filled by reflection from name lists, which ties those lists to the scripts' field names.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// DemoScene's world: level geometry, the opening cutscene, enemies with their wake-up zones, the
/// boss arena, pickups, crates, doors, checkpoints, voice triggers and props.
/// </summary>
public static partial class Scenes
{
    static void World(Prefabs prefabs, PlayerMove player, CanvasManager canvas)
    {
        // The boss arena's positions (x -80 to -30, y 20 to 35, z -170 to -230) all lie within 40
        // of the roof's centre (-60, -200) on both horizontal axes, matching its 80 by 80 size.
        Solid("Ground", new Vector3(-50f, -0.57f, -150f), new Vector3(600f, 1f, 800f));
        Solid("Roof", new Vector3(-60f, 26.75f, -200f), new Vector3(80f, 1f, 80f));
        Solid("Wall", new Vector3(-1f, 2f, -60f), new Vector3(20f, 6f, 1f));

        // The camera is reached through the Animator that Player stored, and its MouseLook, Camera
        // and the WeaponHandler below it are fetched from there.
        GameObject camera = player.camAnim.gameObject;
        GameObject cutSceneObject = Make("CutScene");
        cutSceneObject.AddComponent<AudioSource>();
        var cutScene = Add<PlayerCutScene>(cutSceneObject);
        cutScene.playermove = player;
        cutScene.PlayerGameObject = player;
        cutScene.mouselook = camera.GetComponent<MouseLook>();
        // Health's parent is the PlayerUI object, so the cutscene gets the whole player UI group
        // rather than the health panel.
        cutScene.playerCanvasUI = canvas.Health.transform.parent.gameObject;
        // GetComponentInChildren finds the WeaponHandler on the Weapons object under the camera;
        // the cutscene keeps that object, not the component.
        cutScene.weaponContainerObj = camera.GetComponentInChildren<WeaponHandler>().gameObject;
        cutScene.crosshairObj = Make("Crosshair", canvas.transform);
        // The cutscene has its own camera at (5, 3, -10), besides the player's camera.
        cutScene.cutSceneCamera = Make("CutSceneCamera", new Vector3(5f, 3f, -10f)).AddComponent<Camera>();
        cutScene.playerMainCamera = camera.GetComponent<Camera>();
        // This is the Volume created in Demo and stored in PlayerInventory by Player.
        cutScene.GlobalVolume = player.GetComponent<PlayerInventory>().GlobalVolume;

        // Each enemy is built up front and handed to the zone that enables it: zone1 lies across
        // the player's path at z -21, 6.9 ahead of the start at -14.1, and its soldier waits 13
        // further at z -34.
        GameObject zone1 = Zone("EnemyTrigger_1", new Vector3(-1f, 1f, -21f), new Vector3(12f, 4f, 2f), "EnemyTriggers");
        Add<TriggerEnemyEnabler>(zone1).enemy1 = Soldier(prefabs, new Vector3(-1f, 0.93f, -34f));
        // The EnemyAwareness zone sits off to the side at x 40, with its soldier 15 units further
        // along z.
        Add<EnemyAwareness>(Zone("EnemyAwareness_1", new Vector3(40f, 1f, -10f), new Vector3(4f, 4f, 4f))).enemy1 =
            Soldier(prefabs, new Vector3(40f, 0.93f, -25f));
        // The garage doors and the garage zone both carry the EnemyTriggers tag; the doors hold
        // the Animator that GarageAnimScript keeps, and a third soldier stands 8 units behind
        // them.
        GameObject garageDoors = Make("Garage_Doors", new Vector3(-40f, 2f, -97f));
        garageDoors.tag = "EnemyTriggers";
        var garage = Add<GarageAnimScript>(Zone("GarageTrigger", new Vector3(-40f, 1f, -95f), new Vector3(6f, 4f, 2f), "EnemyTriggers"));
        garage.GarageAnimator = garageDoors.AddComponent<Animator>();
        garage.enemy1 = Soldier(prefabs, new Vector3(-40f, 0.93f, -105f));
        // The cutscene keeps the garage doors, the first enemy zone and the garage zone.
        cutScene.Garage_Door = garageDoors;
        cutScene.Trigger_In_Door = zone1;
        cutScene.Trigger_Garage = garage.gameObject;

        // Walking toward decreasing z, the player meets Trigger_Mech_Door at z -60 before the
        // mech's zone at -70; the door zone gets mechZone as its AnotherTrigger, and the mech
        // stands 20 further at -90.
        GameObject mechZone = Zone("EnemyTrigger_Mech", new Vector3(-80f, 1f, -70f), new Vector3(10f, 4f, 2f), "EnemyTriggers");
        Add<TriggerEnemyEnabler>(mechZone).enemy1 = Mech(prefabs, new Vector3(-80f, 1.43f, -90f));
        Add<TriggerAnotherTrigger>(Zone("Trigger_Mech_Door", new Vector3(-80f, 1f, -60f), new Vector3(10f, 4f, 2f), "EnemyTriggers")).AnotherTrigger = mechZone;

        // The killer is assembled inline: a tagged box with NavMeshAgent, AudioSource and
        // KillerAI, enabled by the zone 30 units before it at z -40.
        GameObject killer = Make("KillerBaseModel", new Vector3(60f, 0.93f, -70f));
        killer.tag = "Enemy";
        Box(killer, new Vector3(1f, 2f, 1f), true);
        killer.AddComponent<NavMeshAgent>();
        killer.AddComponent<AudioSource>();
        var killerAI = Add<KillerAI>(killer);
        killerAI.Explosion = prefabs.Explosion;
        killerAI.MechParts = prefabs.Parts;
        Add<TriggerEnemyEnabler>(Zone("EnemyTrigger_Killer", new Vector3(60f, 1f, -40f), new Vector3(10f, 4f, 2f), "EnemyTriggers")).enemy1 = killer;

        // Four tagged path points are spaced 5 apart along x at y 8 and alternate between z -135
        // and -139: i = 1 gives (60, 8, -139), and i = 2 gives (65, 8, -135).
        for (int i = 0; i < 4; i++)
        {
            Make("FlyPoint_" + (i + 1), new Vector3(55f + 5f * i, 8f, -135f - 4f * (i % 2))).tag = "FlyingObjectPath";
        }
        var drones = Add<TriggerEnemyEnabler>(Zone("EnemyTrigger_Drones", new Vector3(60f, 1f, -120f), new Vector3(10f, 4f, 2f), "EnemyTriggers"));
        // Both drones are made as plain objects 8 apart and turned into UFOs by Ufo.
        drones.enemy1 = Ufo(prefabs, Make("UfoEnemy", new Vector3(58f, 10f, -145f)));
        drones.enemy2 = Ufo(prefabs, Make("UfoEnemy", new Vector3(66f, 10f, -145f)));
        // The UfoEnemy prefab is configured the same way and stored in prefabs.Ufo; this must come
        // before Boss, which hands prefabs.Ufo to the raiser.
        prefabs.Ufo = Ufo(prefabs, Engine.Prefab("UfoEnemy"));

        Boss(prefabs);
        Items();
        // Two crates stand 4 apart: Crate_1 (i = 0) is flagged to break at once and hold big
        // health, and Crate_2 (i = 1) holds MP4 ammo. The chained assignments give each pair of
        // flags the same bool.
        for (int i = 0; i < 2; i++)
        {
            BoxHandler crate = Crate("Crate_" + (i + 1), new Vector3(10f + 4f * i, 0.5f, -5f), prefabs);
            crate.DestroyImmidiately = i == 0;
            crate.IsItem = crate.IsBigHealth = i == 0;
            crate.IsWeaponAmmo = crate.IsMp4 = i == 1;
        }
        Props();

        // Checkpoint zones carry the CheckpointTriggers tag, and each names its Checkpoints value.
        Add<CheckpointHandler>(Zone("Checkpoint_01_Door", new Vector3(5f, 1f, -28f), new Vector3(2f, 4f, 1f), "CheckpointTriggers")).Checkpoint = Checkpoints._01_Start;
        Add<CheckpointHandler>(Zone("Checkpoint_02_Street", new Vector3(-26f, 1f, -75f), new Vector3(6f, 4f, 2f), "CheckpointTriggers")).Checkpoint = Checkpoints._02_Street;
        // Flame and Electro are bare zones with no script, beside the voice triggers at x 37.
        Zone("Flame", new Vector3(34f, 1f, -5f), new Vector3(2f, 2f, 2f));
        Zone("Electro", new Vector3(34f, 1f, -10f), new Vector3(2f, 2f, 2f));
        Add<VoiceTrigger>(Zone("VoiceTrigger_TpsReport", new Vector3(37f, 1f, -5f), new Vector3(2f, 2f, 2f))).VocalExtend = PlayerExtendVocal._Tps_Report;
        Add<VoiceTrigger>(Zone("VoiceTrigger_MyGunIsBigger", new Vector3(37f, 1f, -10f), new Vector3(2f, 2f, 2f))).VocalExtend = PlayerExtendVocal._My_Gun_Is_Bigger;
    }

    /// <summary>
    /// Level geometry: an object on LevelLayer with a box of the given size, returned so callers
    /// can tag or store it.
    /// </summary>
    static GameObject Solid(string name, Vector3 position, Vector3 size)
    {
        GameObject go = Make(name, position);
        go.layer = LevelLayer;
        Box(go, size);
        return go;
    }

    /// <summary>
    /// A soldier, named as the scripts look for it, with its ragdoll limbs and the animation
    /// object whose "ShootAnimationEvent" events fire its shots.
    /// </summary>
    static GameObject Soldier(Prefabs prefabs, Vector3 position)
    {
        GameObject soldier = Make("EnemyRanger", position);
        soldier.tag = "Enemy";
        // The body is a 1 by 2 by 1 box; the one Animator added here goes to both Enemy and
        // EnemyAI.
        Box(soldier, new Vector3(1f, 2f, 1f));
        soldier.AddComponent<NavMeshAgent>();
        var animator = soldier.AddComponent<Animator>();
        var enemy = Add<Enemy>(soldier);
        enemy.EnemyAnimator = animator;
        enemy.BloodEffect = prefabs.Blood;
        enemy.muzzleObject1 = Make("Muzzle1", soldier.transform);
        enemy.muzzleObject2 = Make("Muzzle2", soldier.transform);
        enemy.pointLight = Make("PointLight", soldier.transform);
        enemy.PointLightObj = enemy.pointLight.AddComponent<Light>();
        // Each name must be a public field of Enemy: GetField returns null for a misspelt name and
        // SetValue then throws. A Rigidbody is added to every fetched prefab, SplashSoundSFX
        // included.
        foreach (string part in new[] { "BodyPart", "HeadPart", "RightArmPart", "LeftArmPart", "BootPart", "LegPart", "FleshPart", "SplashSoundSFX" })
        {
            GameObject prefab = Engine.Prefab(part);
            prefab.AddComponent<Rigidbody>();
            typeof(Enemy).GetField(part).SetValue(enemy, prefab);
        }
        // The limbs are separate 0.4 boxes with their own Rigidbody under the soldier, apart from
        // the prefab parts above.
        foreach (string limb in new[] { "Head", "LeftArm", "RightArm", "Legs" })
        {
            GameObject go = Make(limb, soldier.transform);
            Box(go, new Vector3(0.4f, 0.4f, 0.4f));
            go.AddComponent<Rigidbody>();
        }
        Add<EnemyVocal>(soldier);
        var ai = Add<EnemyAI>(soldier);
        ai.EnemyAnimator = animator;
        ai.raycastLayerMask = SightMask;
        // The Model child carries the EnemyAnimationEvents that EnemyAI keeps as Events.
        ai.Events = Add<EnemyAnimationEvents>(Make("Model", soldier.transform));
        ai.ShootObjectPositon = Make("ShootPosition", soldier.transform, new Vector3(0.3f, 0.5f, 0.4f));
        // Both bullet fields get the same prefab.
        ai.EnemyBullet = ai.EnemyNewBullet = prefabs.EnemyBullet;
        ai.EnemySparks = prefabs.Spark;
        return soldier;
    }

    /// <summary>
    /// Builds a mech with arms 1.5 to each side of an UpperBody one unit up, named rocket and flash
    /// points on that body, and gun and rocket animators on their own children, then returns the
    /// root so a trigger can enable it.
    /// </summary>
    static GameObject Mech(Prefabs prefabs, Vector3 position)
    {
        GameObject mech = Make("Mechwarrior", position);
        mech.tag = "Enemy";
        Box(mech, new Vector3(1f, 3f, 1f));
        mech.AddComponent<Animator>();
        var ai = Add<MechAI>(mech);
        ai.enemyNavMeshAgent = mech.AddComponent<NavMeshAgent>();
        ai.raycastLayerMask = SightMask;
        ai.UpperBody = Make("UpperBody", mech.transform, new Vector3(0f, 1f, 0f));
        Transform body = ai.UpperBody.transform;
        ai.LeftArm = Make("LeftArm", body, new Vector3(-1.5f, 0f, 0f));
        ai.RightArm = Make("RightArm", body, new Vector3(1.5f, 0f, 0f));
        ai.ShootPos = Make("ShootPos", body, new Vector3(0f, 0f, 1f));
        // Names are built from the side: side Left and i = 1 give field and object Rocket_Left_1,
        // and the flashes fill Flash_Gun_Left_Obj and Flash_Rocket_Left_Obj while their objects
        // drop _Obj. MechAI must declare all twelve fields.
        foreach (string side in new[] { "Left", "Right" })
        {
            for (int i = 1; i <= 4; i++)
            {
                typeof(MechAI).GetField("Rocket_" + side + "_" + i).SetValue(ai, Make("Rocket_" + side + "_" + i, body));
            }
            typeof(MechAI).GetField("Flash_Gun_" + side + "_Obj").SetValue(ai, Make("Flash_Gun_" + side, body));
            typeof(MechAI).GetField("Flash_Rocket_" + side + "_Obj").SetValue(ai, Make("Flash_Rocket_" + side, body));
        }
        ai.Fire_Left_Pos = Make("Fire_Left_Pos", body, new Vector3(-1.5f, 0f, 1.5f));
        ai.Fire_Right_Pos = Make("Fire_Right_Pos", body, new Vector3(1.5f, 0f, 1.5f));
        ai.MechBullet = prefabs.MechBullet;
        ai.Explosion = prefabs.Explosion;
        ai.MechParts = prefabs.Parts;
        // The gun arm holds an Animator and EnemyAnimationEvents, and the rocket arm an Animator
        // and MechRocketHandler; the rocket holes sit one unit above the fire points.
        GameObject gunArm = Make("GunArm", mech.transform);
        ai.GunAnimator = gunArm.AddComponent<Animator>();
        ai.Events = Add<EnemyAnimationEvents>(gunArm);
        GameObject rocketArm = Make("RocketArm", mech.transform);
        ai.RocketAnimator = rocketArm.AddComponent<Animator>();
        var rockets = Add<MechRocketHandler>(rocketArm);
        rockets.MechRpgBullet = prefabs.MechRocket;
        rockets.RocketHoleLeftTrans = Make("RocketHoleLeft", body, new Vector3(-1.5f, 1f, 1.5f)).transform;
        rockets.RocketHoleRightTrans = Make("RocketHoleRight", body, new Vector3(1.5f, 1f, 1.5f)).transform;
        return mech;
    }

    /// <summary>
    /// Works on whatever object it is given, scene instance or prefab, and returns that same
    /// object; the two shoot holes sit 1.5 out to each side, below and ahead.
    /// </summary>
    static GameObject Ufo(Prefabs prefabs, GameObject drone)
    {
        drone.tag = "Enemy";
        Box(drone, new Vector3(2f, 1f, 2f));
        var ufo = Add<UfoAI>(drone);
        ufo.Shoot1_Hole = Make("Shoot1_Hole", drone.transform, new Vector3(-1.5f, -0.5f, 1.5f));
        ufo.Shoot2_Hole = Make("Shoot2_Hole", drone.transform, new Vector3(1.5f, -0.5f, 1.5f));
        ufo.UfoObject = Make("UfoModel", drone.transform);
        ufo.EnemyBullet = prefabs.EnemyBullet;
        ufo.Explosion = prefabs.Explosion;
        ufo.MechParts = prefabs.Parts;
        ufo.raycastLayerMask = SightMask;
        return drone;
    }

    /// <summary>
    /// The boss is a BossShip root whose BossBody child holds the box and BossHealth;
    /// BossManagerScript gets the ship, both railguns, the door blocker, the door and the UFO
    /// raiser.
    /// </summary>
    static void Boss(Prefabs prefabs)
    {
        GameObject ship = Make("BossShip");
        GameObject hull = Make("BossBody", ship.transform);
        Box(hull, new Vector3(10f, 4f, 10f));
        hull.AddComponent<AudioSource>();
        var bossHealth = Add<BossHealth>(hull);
        bossHealth.ShieldSphereParticle = prefabs.Shield;
        bossHealth.Explosion = prefabs.Explosion;
        bossHealth.MechPartparticles = prefabs.Parts;
        Add<BossAudio>(Make("BossAudio"));

        GameObject managerObject = Make("BossManager");
        managerObject.AddComponent<AudioSource>();
        var manager = Add<BossManagerScript>(managerObject);
        manager.Boss = ship;
        // The railguns stand 30 apart at x -70 and -40, 30 high, at z -215.
        manager.RailgunAI1 = Railgun(prefabs, "Railgun_1", "Turret_1", new Vector3(-70f, 30f, -215f));
        manager.RailgunAI2 = Railgun(prefabs, "Railgun_2", "Turret_2", new Vector3(-40f, 30f, -215f));
        // DoorBlocker is solid level geometry; the door is a separate LevelLayer object with a
        // Door script and Animator.
        manager.DoorBlocker = Solid("DoorBlocker", new Vector3(-41.03f, 29.23f, -170f), new Vector3(1f, 4f, 4f));
        manager.Door = Make("BaseDoor (5)", new Vector3(-45f, 28.25f, -189.7f));
        manager.Door.layer = LevelLayer;
        Box(manager.Door, new Vector3(1f, 4f, 4f), true);
        Add<Door>(manager.Door).DoorAnimator = manager.Door.AddComponent<Animator>();

        var raiser = Add<BossUfoRaiser>(Make("UfoRaiser"));
        raiser.Ufo = prefabs.Ufo;
        // Each UFO start point lies 10 outside its railgun's x and moves to a point above it: left
        // from (-80, 20, -230) to (-70, 35, -200), right from (-30, 20, -230) to (-40, 35, -200).
        raiser.UfoLeftStarterPos = Make("UfoLeftStarterPos", new Vector3(-80f, 20f, -230f));
        raiser.UfoLeftStarterMoveToPos = Make("UfoLeftStarterMoveToPos", new Vector3(-70f, 35f, -200f));
        raiser.UfoRightStarterPos = Make("UfoRightStarterPos", new Vector3(-30f, 20f, -230f));
        raiser.UfoRightStarterMoveToPos = Make("UfoRightStarterMoveToPos", new Vector3(-40f, 35f, -200f));
        manager.BossUfoRaiser = raiser;

        // BossFightTrigger sits at z -195, between the door at -189.7 and the railguns at -215.
        Add<PlayerCollEventTrigger>(Zone("BossFightTrigger", new Vector3(-54.7f, 28.25f, -195f), new Vector3(6f, 4f, 2f)));
    }

    /// <summary>
    /// The railgun and its turret child get the names passed in; the turret holds the hitbox and a
    /// TurretScript pointing back at the RailgunAI, which is returned for the manager.
    /// </summary>
    static RailgunAI Railgun(Prefabs prefabs, string name, string turretName, Vector3 position)
    {
        GameObject railgun = Make(name, position);
        var ai = Add<RailgunAI>(railgun);
        ai.Name = name;
        ai.Animator = railgun.AddComponent<Animator>();
        ai.LeftHole = Make("LeftHole", railgun.transform, new Vector3(-1f, 0f, 2f));
        ai.RightHole = Make("RightHole", railgun.transform, new Vector3(1f, 0f, 2f));
        // AddComponent<RectTransform> on a new object replaces its Transform, and the flash fields
        // keep the RectTransform.
        ai.LeftFlash = Make("LeftFlash", railgun.transform).AddComponent<RectTransform>();
        ai.RightFlash = Make("RightFlash", railgun.transform).AddComponent<RectTransform>();
        ai.BossBullet = prefabs.BossBullet;
        ai.Explosion = prefabs.Explosion;
        ai.MechPartparticles = prefabs.Parts;
        GameObject turret = Make(turretName, railgun.transform);
        Box(turret, new Vector3(1.5f, 1.5f, 1.5f));
        var turretScript = Add<TurretScript>(turret);
        turretScript.Name = turretName;
        turretScript.Railgun = ai;
        return ai;
    }

    /// <summary>
    /// Pickups are unit zones at the player's start height of 0.93; x defaults to 25, the column
    /// most items use, and amount to 0 for items with no count.
    /// </summary>
    static ItemPickup Pickup(string name, float z, int amount = 0, float x = 25f)
    {
        GameObject go = Zone(name, new Vector3(x, 0.93f, z), Vector3.one);
        ItemPickup pickup = Models(Add<ItemPickup>(go));
        pickup.amount = amount;
        return pickup;
    }

    static void Items()
    {
        // Items line up at x 25 every 3 units from z -5 to -41; only the first pistol sits at x
        // -1, z -17.5, 3.4 units straight ahead of the player's start.
        Pickup("ItemPickup_Pistol", -17.5f, 50, -1f).isPistol = true;
        Pickup("ItemPickup_SmallHealth", -5f).isSmallHealth = true;
        Pickup("ItemPickup_BigHealth", -8f).isBigHealth = true;
        Pickup("ItemPickup_Armor", -11f, 50).isArmor = true;
        Pickup("ItemPickup_Shotgun", -14f, 20).isShotgun = true;
        Pickup("ItemPickup_Mp4", -17f, 100).isMp4 = true;
        Pickup("ItemPickup_Rpg", -20f, 20).isRpg = true;
        Pickup("ItemPickup_PistolAmmo", -23f, 50).isPistolAmmo = true;
        Pickup("ItemPickup_ShotgunAmmo", -26f, 20).isShotgunAmmo = true;
        Pickup("ItemPickup_Mp4Ammo", -29f, 100).isMp4Ammo = true;
        Pickup("ItemPickup_RpgAmmo", -32f, 20).isRpgAmmo = true;
        Pickup("ItemPickup_Healer", -35f).isHealerItem = true;
        Pickup("ItemPickup_Booster", -38f).isBulletTimeItem = true;
        // A second pistol pickup further down the line also sets isPistol.
        Pickup("ItemPickup_Pistol2", -41f, 50).isPistol = true;
        // The red keycard is a tagged ItemPickup with a flag, while the blue one is a KeyPickup on
        // a zone tagged KeyCard; both sit at x 28.
        ItemPickup red = Pickup("Red_KeyCard", -5f, 0, 28f);
        red.isRedKeycard = true;
        red.tag = "KeyCard";
        GameObject blue = Zone("Blue_KeyCard", new Vector3(28f, 0.93f, -8f), Vector3.one, "KeyCard");
        Add<KeyPickup>(blue).isBlueKey = true;

        // BaseDoor (1) at z -5 is flagged for the blue key, and BaseDoor (2) at z -12 has no key
        // flag; both sit at x 31.
        GameObject blueDoor = Make("BaseDoor (1)", new Vector3(31f, 1f, -5f));
        blueDoor.layer = LevelLayer;
        Box(blueDoor, new Vector3(3f, 4f, 1f), true);
        var door = Add<Door>(blueDoor);
        door.isBlueKey = true;
        door.DoorAnimator = blueDoor.AddComponent<Animator>();
        GameObject plainDoor = Make("BaseDoor (2)", new Vector3(31f, 1f, -12f));
        plainDoor.layer = LevelLayer;
        Box(plainDoor, new Vector3(3f, 4f, 1f), true);
        Add<Door>(plainDoor).DoorAnimator = plainDoor.AddComponent<Animator>();
    }

    /// <summary>
    /// A one-unit crate of six named sides, each of two solid planks whose three loose pieces stay
    /// hidden until the plank breaks.
    /// </summary>
    static BoxHandler Crate(string name, Vector3 position, Prefabs prefabs)
    {
        GameObject crate = Make(name, position);
        crate.AddComponent<AudioSource>();
        var box = Add<BoxHandler>(crate);
        box.CenterObj = Make("Center", crate.transform);
        // All three drop fields point to the one Pickup prefab.
        box.AmmoObj = box.WeaponObj = box.ItemObj = prefabs.Pickup;
        // Each side is a pair of name and outward normal; the name must be a BoxHandler field and
        // also prefixes the child's name.
        var sides = new[] { ("Top", Vector3.up), ("Bottom", -Vector3.up), ("Left", -Vector3.right), ("Right", Vector3.right), ("Front", Vector3.forward), ("Back", -Vector3.forward) };
        foreach (var (side, normal) in sides)
        {
            // Each side object sits 0.45 out along its normal.
            var sideHandler = Add<BoxSidehandler>(Make(side + "Side", crate.transform, normal * 0.45f));
            sideHandler.BoxParent = box;
            typeof(BoxHandler).GetField(side).SetValue(box, sideHandler);
            // Planks are spread across the side: along x on top and bottom, along y on the four
            // walls.
            Vector3 across = normal.y != 0f ? Vector3.right : Vector3.up;
            for (int i = 1; i <= 2; i++)
            {
                // For i = 1 and 2 the offsets are -0.25 and 0.25, so two half-wide planks cover
                // the side.
                GameObject plank = Make("Plank" + i, sideHandler.transform, across * (i - 1.5f) * 0.5f);
                // The size is one unit minus 0.9 along the normal and 0.5 along the spread axis:
                // Top gives (1,1,1) - (0,0.9,0) - (0.5,0,0) = (0.5, 0.1, 1), and Front gives (1,
                // 0.5, 0.1).
                Box(plank, Vector3.one - Vector3.Scale(normal, normal) * 0.9f - across * 0.5f);
                plank.AddComponent<AudioSource>();
                var wood = Add<WoodHandler>(plank);
                wood.BoxMain = Make("BoxMain", plank.transform);
                wood.BoxPart01 = Make("BoxPart01", plank.transform);
                wood.BoxPart02 = Make("BoxPart02", plank.transform);
                wood.BoxPart03 = Make("BoxPart03", plank.transform);
                foreach (GameObject part in new[] { wood.BoxPart01, wood.BoxPart02, wood.BoxPart03 })
                {
                    // Each loose part gets LifeTimeFromEnabled.
                    part.AddComponent<LifeTimeFromEnabled>();
                }
            }
        }
        return box;
    }

    /// <summary>
    /// Makes one new Material per name, with only its name set, in argument order; each call makes
    /// fresh materials, so no two renderers share one.
    /// </summary>
    static MeshRenderer Renderer(GameObject go, params string[] materials)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = System.Array.ConvertAll(materials, m => new Material { name = m });
        return renderer;
    }

    static void Props()
    {
        // The glass pane is level geometry tagged Glass.
        Solid("Glass", new Vector3(45f, 2f, -60f), new Vector3(3f, 3f, 0.2f)).tag = "Glass";
        GameObject car = Make("Car", new Vector3(-10f, 0.5f, -50f));
        // The car's renderer has three named materials for CarColorTexture; the wreck has a box, a
        // Rigidbody and DestroyedCarSfx.
        Renderer(car, "Body", "Window", "Tyres");
        car.AddComponent<CarColorTexture>();
        GameObject wreck = Make("DestroyedCar", new Vector3(-5f, 0.6f, -58f));
        Box(wreck, new Vector3(4f, 1f, 2f), true);
        wreck.AddComponent<Rigidbody>();
        Add<DestroyedCarSfx>(wreck);
        var poster = Add<WallPosterScript>(Make("WallPoster", new Vector3(-1f, 3f, -59.3f)));
        // The poster's renderer is added to the WallPoster object itself and kept in PosterMesh;
        // it hangs 0.7 from the Wall's centre at z -60.
        poster.PosterMesh = Renderer(poster.gameObject, "PosterPLain", "Frame");

        GameObject lampObject = Make("StreetLamp", new Vector3(-5f, 3f, -45f));
        lampObject.AddComponent<AudioSource>();
        var lamp = Add<StreetLamp>(lampObject);
        // Flicker is on, with FromTime 2 and ToTime 4.
        lamp.EnableFlickle = true;
        lamp.FromTime = 2f;
        lamp.ToTime = 4f;
        lamp.coneMeshRenderer = Renderer(Make("Cone", lampObject.transform), "LightCone");
        lamp.lampMeshRenderer = Renderer(Make("Lamp", lampObject.transform), "LampLight");
        // sharedMaterials returns a new array, but its elements are the materials Renderer made
        // for this lamp, so the emission colour set on element 0 is the one each renderer uses.
        lamp.coneMeshRenderer.sharedMaterials[0].SetColor("_EmissionColor", new Color(1f, 0.9f, 0.6f));
        lamp.lampMeshRenderer.sharedMaterials[0].SetColor("_EmissionColor", new Color(1f, 0.9f, 0.6f));

        Make("Follower").AddComponent<FollowObject>();
        GameObject ambient = Make("AmbientSound");
        ambient.AddComponent<AudioSource>();
        Add<SimpleAudioPlayer>(ambient);
    }
}
