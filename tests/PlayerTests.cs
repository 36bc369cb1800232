/*
 * Exercises the player in DemoScene: the opening cutscene, movement and footstep sounds, the kick,
 * mouse look, damage, death, pickups, and clamping of armor, ammo and health. The helper
 * properties read the scene's singletons and named objects so each test stays short. Damage tests
 * spawn the killer's Explosion prefab directly on the player. Each spawned explosion costs 10
 * health, so damage figures follow from that prefab rather than from enemy behaviour.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : GameTest
{
    static Transform Player => PlayerHealth.Instance.transform;
    static AudioSource Sound(string name) => Named(name).GetComponent<AudioSource>();
    static PlayerHealth Health => PlayerHealth.Instance;
    static CanvasManager Hud => CanvasManager.Instance;
    /// <summary>
    /// Read from KillerAI and spawned on the player; one spawn takes health from 95 to 85 in the
    /// hazard test, so each costs 10.
    /// </summary>
    static GameObject Explosion => Named("KillerBaseModel").GetComponent<KillerAI>().Explosion;

    [Fact]
    public void OpeningCutsceneHandsControlOverAfterFourteenSeconds()
    {
        Load("DemoScene");
        Camera cutCamera = Named("CutSceneCamera").GetComponent<Camera>(), playerCamera = Named("PlayerCamera").GetComponent<Camera>();
        Assert.True(cutCamera.enabled && !playerCamera.enabled);
        Assert.False(Named("PlayerUI").activeSelf || Named("Weapons").activeSelf || Named("Crosshair").activeSelf);
        Assert.Equal("PcFreezee", Sound("CutScene").clip.name);

        // W and mouse input are given during the cutscene to show they are ignored: at 4.9 s the
        // player is still at spawn z -14.1 facing 180 degrees.
        Engine.Hold(KeyCode.W);
        Engine.Axis("Mouse X", 10f);
        Engine.Run(4.9f);
        Assert.Equal("PcFreezee", Sound("CutScene").clip.name);
        Assert.Equal(-14.1f, Player.position.z, 3);
        Assert.Equal(180f, Player.eulerAngles.y, 1);
        // Between 4.9 and 5.1 s the cutscene source switches from its first clip to PowerPointText
        // and starts playing.
        Engine.Run(0.2f);
        Assert.True(Sound("CutScene").clip.name == "PowerPointText" && Sound("CutScene").isPlaying);

        // Control returns between 13.9 s (4.9 + 0.2 + 8.8) and 14.1 s, when the player camera
        // takes the MainCamera tag and the HUD and weapons appear.
        Engine.Run(8.8f);
        Assert.True(cutCamera.enabled);
        Engine.Run(0.2f);
        Assert.True(!cutCamera.enabled && playerCamera.enabled && playerCamera.tag == "MainCamera");
        Assert.True(Named("PlayerUI").activeSelf && Named("Weapons").activeSelf && Named("Crosshair").activeSelf);
        Assert.Equal(40, Named("Weapons").GetComponent<Animator>().GetInteger("State"));
        // W is still held from before the hand-over, so the player now walks forward and z passes
        // -15 within 0.2 s.
        Engine.Run(0.2f);
        Assert.True(Player.position.z < -15f);
        Engine.Release(KeyCode.W);
        // The same Mouse X of 10 that was ignored during the cutscene now turns the player 20
        // degrees, from 180 to 200.
        Engine.Axis("Mouse X", 10f);
        Engine.Frame();
        Assert.Equal(200f, Player.eulerAngles.y, 1);

        // The in-game music is checked at about 18.4 s after load.
        Engine.Run(4.1f);
        AudioSource music = MusicHandler.Instance.AudioPlayer;
        Assert.True(music.clip.name == "InGameMusic" && music.isPlaying);
    }

    [Fact]
    public void TestSpotFlagsPlacePlayerAndBossCorridorArmsHim()
    {
        SceneManager.LoadScene("DemoScene");
        Engine.Frame();
        PlayerCutScene spots = PlayerCutScene.Instance;
        // The cutscene flag is cleared and both position flags are set together; the following
        // frame must open the garage, place the player in the boss corridor and fill ammo, health
        // and armor.
        spots.isEnabled = false;
        spots.setGarageInsidePosition = spots.setBossCorridor = true;
        Engine.Frame();

        Assert.False(Named("Garage_Doors").activeSelf || Named("GarageTrigger").activeSelf);
        Assert.Equal(-54.694077f, Player.position.x, 3);
        Assert.Equal(-188.86488f, Player.position.z, 3);
        Assert.Equal("50", Hud.rpgAmmo.text);
        Assert.Equal("300", Hud.mp4Ammo.text);
        Assert.Equal("100/100", Hud.health.text + "/" + Hud.armor.text);
        Engine.Hold(KeyCode.A);
        Engine.Run(0.2f);
        // Holding A for 0.2 s moves x by 2, from -54.694 to -52.694, the same 10 units per second
        // as normal walking, so control is live.
        Assert.Equal(-52.694f, Player.position.x, 2);
    }

    [Fact]
    public void MovingWalksRunsCrouchesJumpsWithFootstepsOfTheSurface()
    {
        Play();
        Animator camera = Named("PlayerCamera").GetComponent<Animator>();
        Engine.Hold(KeyCode.D);
        Engine.Run(0.25f);
        // From spawn x -1, 0.25 s of D reaches -3.5, so walking covers 10 units per second.
        Assert.Equal(-3.5f, Player.position.x, 2);
        Assert.Equal(-14.1f, Player.position.z, 2);
        Assert.True(camera.GetBool("isWalking"));
        Assert.True(Named("wood_walk").activeSelf);
        Engine.Hold(KeyCode.LeftShift);
        Engine.Run(0.25f);
        // With Shift the next 0.25 s covers 5 units, so running is twice walking speed.
        Assert.Equal(-8.5f, Player.position.x, 2);
        Assert.True(Named("wood_walk").activeSelf);
        Engine.Release(KeyCode.D);
        Engine.Release(KeyCode.LeftShift);
        Engine.Frame();
        Assert.False(Named("wood_walk").activeSelf);
        Assert.False(camera.GetBool("isWalking"));

        MoveTo(new Vector3(-15f, 0.93f, -30f));
        Engine.Hold(KeyCode.W);
        Engine.Frame();
        // This spot is dirt rather than wood, so the dirt footstep objects take over, and running
        // swaps dirt_walk for dirt_run.
        Assert.True(Named("dirt_walk").activeSelf);
        Engine.Hold(KeyCode.LeftShift);
        Engine.Frame();
        Assert.True(Named("dirt_run").activeSelf && !Named("dirt_walk").activeSelf);
        Engine.Release(KeyCode.LeftShift);

        Engine.Hold(KeyCode.LeftControl);
        Engine.Run(1f);
        var controller = Health.GetComponent<CharacterController>();
        // After a second crouched the controller is 0.01 high and the walk camera animation is
        // off, yet W still moves 1 unit per 0.5 s, one fifth of walking speed.
        Assert.Equal(0.01f, controller.height, 3);
        Assert.False(camera.GetBool("isWalking"));
        float z = Player.position.z;
        Engine.Run(0.5f);
        Assert.Equal(z - 1f, Player.position.z, 2);
        Engine.Release(KeyCode.LeftControl);
        Engine.Release(KeyCode.W);
        Engine.Run(1f);
        // Releasing Ctrl must restore the height above 1.9 within a second.
        Assert.True(controller.height > 1.9f);

        float ground = Player.position.y;
        Press(KeyCode.Space);
        Engine.Run(0.2f);
        // A jump rises more than 1 unit in 0.2 s and lands within 1.5 s, with a JumpSound clip on
        // the vocal source.
        Assert.True(Player.position.y > ground + 1f);
        Assert.StartsWith("JumpSound", Sound("Vocal").clip.name);
        Assert.True(Sound("Vocal").isPlaying);
        Engine.Run(1.5f);
        Assert.Equal(ground, Player.position.y, 1);
        Engine.Hold(KeyCode.LeftShift);
        Press(KeyCode.Space);
        Engine.Run(0.42f);
        // A running jump is near 3 units up at 0.42 s, higher than a standing one.
        Assert.Equal(ground + 3f, Player.position.y, 0);
        Engine.Release(KeyCode.LeftShift);
        Engine.Run(1.5f);

        MoveTo(Named("ItemPickup_Booster"));
        MoveTo(new Vector3(-1f, 0.93f, -14.1f));
        Press(KeyCode.F);
        Engine.Hold(KeyCode.W);
        Engine.Run(0.1f);
        // After the booster is picked up, F halves footstep pitch.
        Assert.Equal(0.5f, Sound("wood_walk").pitch);
        MoveTo(new Vector3(-15f, 0.93f, -30f));
        Engine.Frame();
        // Only the surface being walked is slowed: on dirt, dirt_walk plays at 0.5 while wood_walk
        // is back at 1.
        Assert.Equal((0.5f, 1f), (Sound("dirt_walk").pitch, Sound("wood_walk").pitch));
    }

    [Fact]
    public void KickLaunchesShortProjectileThatStopsOnContactAndHurtsTheKiller()
    {
        Play();
        GameObject foot = Named("Foot");
        Engine.Hold(KeyCode.Q);
        Engine.Frame();
        Engine.Release(KeyCode.Q);
        GameObject kick = Named("Bullet(Clone)");
        Assert.True(foot.activeSelf && foot.GetComponent<Animator>().GetBool("Shoot"));
        Assert.Equal("KickSound", Health.GetComponent<AudioSource>().clip.name);
        // Q spawns one projectile moving at -20 along z; it must exist at 0.2 s and be gone by 0.3
        // s, so it travels between 4 and 6 units.
        Assert.Equal(-20f, kick.GetComponent<Rigidbody>().velocity.z, 2);
        Engine.Run(0.2f);
        Assert.True(kick != null);
        Engine.Run(0.1f);
        Assert.True(kick == null);
        // Only this animation event hides the foot, so the test fires it by hand before each next
        // kick.
        Engine.AnimationEvent(foot, "AnimationEndSetInactive");
        Assert.False(foot.activeSelf);

        // Here something is close ahead, so the kick is destroyed within 0.1 s, before its normal
        // lifetime.
        MoveTo(new Vector3(-1f, 0.93f, -57f));
        Press(KeyCode.Q);
        kick = Named("Bullet(Clone)");
        Engine.Run(0.1f);
        Assert.True(kick == null);
        Engine.AnimationEvent(foot, "AnimationEndSetInactive");

        MoveTo(Named("EnemyTrigger_Killer"));
        GameObject killer = Named("KillerBaseModel");
        // The killer must still exist at the start of every pass, so it survives nine kicks from 4
        // units away and dies on exactly the tenth.
        for (int i = 0; i < 10; i++)
        {
            Assert.True(killer != null);
            MoveTo(killer.transform.position + new Vector3(0f, 0f, 4f));
            Press(KeyCode.Q);
            Engine.Run(0.2f);
            Engine.AnimationEvent(foot, "AnimationEndSetInactive");
        }
        Assert.True(killer == null);
        // Its death leaves MechParts clones behind.
        Assert.NotEmpty(Engine.FindAll("MechParts(Clone)"));
    }

    [Fact]
    public void MouseTurnsViewAndMp4ZoomSlowsIt()
    {
        Play();
        Engine.Axis("Mouse X", 10f);
        Engine.Axis("Mouse Y", 10f);
        Engine.Frame();
        // A Mouse X of 10 turns the body 20 degrees, and a Mouse Y of 10 pitches the camera to
        // 340.
        Assert.Equal(200f, Player.eulerAngles.y, 1);
        Assert.Equal(340f, Named("PlayerCamera").transform.localRotation.eulerAngles.x, 1);
        Engine.Axis("Mouse Y", -100f);
        Engine.Frame();
        // A Mouse Y of -100 would pitch well past straight down, so the camera must stop at 90.
        Assert.Equal(90f, Named("PlayerCamera").transform.localRotation.eulerAngles.x, 1);

        MoveTo(Named("ItemPickup_Mp4"));
        Take(KeyCode.Alpha3);
        Press(KeyCode.Mouse1);
        Assert.Equal(1, Named("PlayerCamera").GetComponent<Animator>().GetInteger("ZoomAnim"));
        Engine.Axis("Mouse X", 10f);
        Engine.Frame();
        // Zoomed with the Mp4, the same 10 units turn only 5 degrees (200 to 205), a quarter of
        // the normal rate.
        Assert.Equal(205f, Player.eulerAngles.y, 1);

        // Forcing the idle clip lets the second right click zoom out, after which turning is back
        // to 20 degrees (205 to 225).
        Engine.PlayClip(Named("Mp4Main").GetComponent<Animator>(), "Mp4SecondaryAnimIdle");
        Press(KeyCode.Mouse1);
        Engine.Axis("Mouse X", 10f);
        Engine.Frame();
        Assert.Equal(225f, Player.eulerAngles.y, 1);
    }

    [Fact]
    public void HazardsAndEnemyBulletsHurtThePlayerAndTheHudFollows()
    {
        Play();
        MoveTo(Named("Flame"));
        // Flame costs 2, electro 3 over 1.1 s, the explosion 10, and touching the killer another
        // 10, as the HUD's 75 shows.
        Assert.Equal(98, Health.GetHealth());
        MoveTo(Named("Electro"));
        Engine.Run(1.1f);
        Assert.Equal(95, Health.GetHealth());
        Object.Instantiate(Explosion, Player.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(85, Health.GetHealth());
        MoveTo(Named("EnemyTrigger_Killer"));
        MoveTo(Named("KillerBaseModel"));
        Assert.Equal("75", Hud.health.text);

        MoveTo(new Vector3(20f, 0.93f, -50f));
        var shots = new[]
        {
            Named("UfoEnemy").GetComponent<UfoAI>().EnemyBullet,
            Named("Mechwarrior").GetComponent<MechAI>().MechBullet,
            Named("Railgun_1").GetComponent<RailgunAI>().BossBullet
        };
        // The shot name is the failure message, so a failing assert names the bullet that did no
        // damage; the HUD must match health after each.
        foreach (GameObject shot in shots)
        {
            int before = Health.GetHealth();
            Object.Instantiate(shot, Player.position, Quaternion.identity);
            Engine.Frame();
            Assert.True(Health.GetHealth() < before, shot.name);
            Assert.Equal(Health.GetHealth().ToString(), Hud.health.text);
        }
        Assert.True(Named("BloodyScreen").GetComponent<Animator>().GetBool("Effect"));
    }

    [Fact]
    public void AtZeroHealthDeadScreenShowsPlayerStopsAndPauseMenuOpensLater()
    {
        Play();
        // Eleven explosions of 10 exceed 100 health in one frame, and the HUD must show 0 rather
        // than a negative value.
        for (int i = 0; i < 11; i++) Object.Instantiate(Explosion, Player.position, Quaternion.identity);
        Engine.Frame();
        Assert.True(Health.IsDead);
        Assert.Equal("0", Hud.health.text);
        Assert.True(Named("DeadScreen").activeSelf && !Named("Health").activeSelf);

        Vector3 position = Player.position;
        Engine.Hold(KeyCode.W);
        Engine.Run(2.8f);
        // A dead player must not move under held W.
        Assert.Equal(position, Player.position);
        Assert.False(PauseMenu.IsPaused);
        Engine.Run(0.3f);
        // The pause menu opens between 2.8 and 3.1 s after death and freezes time.
        Assert.True(PauseMenu.IsPaused && Named("PauseMenuCanvas").activeSelf && Time.timeScale == 0f);
    }

    [Fact]
    public void PickupsGiveTheirKindWithSoundFlashAndHud()
    {
        Play();
        // Seven explosions bring health to 30, so the small health pickup is not refused for full
        // health.
        for (int i = 0; i < 7; i++) Object.Instantiate(Explosion, Player.position, Quaternion.identity);
        Engine.Frame();
        foreach (var (pickup, model) in new[] { ("ItemPickup_SmallHealth", "SmallHealthGameObject"), ("Red_KeyCard", "RedKeycard"), ("ItemPickup_ShotgunAmmo", "AmmoShotgun") })
        {
            // Each pickup must have only its own model child active.
            Assert.Equal(new[] { model }, Named(pickup).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        }

        var taken = new[]
        {
            ("ItemPickup_SmallHealth", "PickupSmallHealth"), ("ItemPickup_BigHealth", "PickupBigHealth"),
            ("ItemPickup_Armor", "PickupArmor"), ("Red_KeyCard", "PickupKeycard"), ("ItemPickup_Healer", "PickupItem"),
            ("ItemPickup_Booster", "PickupItem"), ("ItemPickup_Shotgun", "PickupWeapon"), ("ItemPickup_ShotgunAmmo", "PickupAmmo")
        };
        // Each pickup is destroyed on contact and sets the shared pickup source to its kind's
        // clip; the healer and booster share PickupItem.
        foreach (var (name, clip) in taken)
        {
            MoveTo(Named(name));
            Assert.Empty(Engine.FindAll(name));
            Assert.Equal(clip, Sound("ItemPickupSoundEffects").clip.name);
        }
        MoveTo(Named("Blue_KeyCard"));
        Assert.Empty(Engine.FindAll("Blue_KeyCard"));

        Assert.Equal("95/50", Hud.health.text + "/" + Hud.armor.text);
        Assert.True(PlayerInventory.Instance.hasRed && PlayerInventory.Instance.hasBlue);
        Assert.True(Hud.redKey.activeSelf && Hud.blueKey.activeSelf && !Hud.greenKey.activeSelf);
        Assert.True(Hud.healerGameObject.activeSelf && Hud.boosterGameObject.activeSelf);
        Assert.Equal("100/100/40", Hud.healerAmount.text + "/" + Hud.boosterAmount.text + "/" + Hud.shotgunAmmo.text);
        Assert.True(Hud.shotgunImage.activeSelf);
        Assert.True(Named("ItemPickupScreen").GetComponent<Animator>().GetBool("Effect"));
    }

    [Fact]
    public void ArmorAbsorbsDamageBeforeHealth()
    {
        Play();
        MoveTo(Named("ItemPickup_Armor"));
        MoveTo(Named("Flame"));
        // With 50 armor the flame's 2 damage comes off armor only, giving 100/48.
        Assert.Equal("100/48", Hud.health.text + "/" + Hud.armor.text);
        for (int i = 0; i < 5; i++) Object.Instantiate(Explosion, Player.position, Quaternion.identity);
        Engine.Frame();
        // Five explosions (50) first use up the 48 armor, and the remaining 2 come off health,
        // leaving 98/0.
        Assert.Equal("98/0", Hud.health.text + "/" + Hud.armor.text);
    }

    [Fact]
    public void AmmoIsClampedAtMaximumAndFullWeaponLeavesAmmoPickup()
    {
        Play();
        Weapon pistol = Gun.Instance.GetWeaponByIndex(0);
        MoveTo(Named("ItemPickup_Pistol"));
        MoveTo(Named("ItemPickup_Pistol2"));
        MoveTo(Named("ItemPickup_PistolAmmo"));
        // Two pistol pickups fill ammo to the maximum of 100, so the ammo pickup is refused and
        // stays in the scene.
        Assert.Equal(100, pistol.Ammo);
        Assert.NotEmpty(Engine.FindAll("ItemPickup_PistolAmmo"));

        MoveTo(new Vector3(20f, 0.93f, -23f));
        Press(KeyCode.Mouse0);
        Assert.Equal(99, pistol.Ammo);
        MoveTo(Named("ItemPickup_PistolAmmo"));
        // One shot leaves 99; the ammo pickup is then taken but ammo clamps back to 100 instead of
        // rising past it.
        Assert.Equal(100, pistol.Ammo);
        Assert.Empty(Engine.FindAll("ItemPickup_PistolAmmo"));
        Assert.Equal("100/100", Hud.pistolAmmo.text + "/" + Hud.ammo.text);
    }

    [Fact]
    public void HealthPickupIsRefusedAtFullHealthAndClampsAtHundred()
    {
        Play();
        GameObject pickup = Named("ItemPickup_SmallHealth");
        MoveTo(pickup);
        Assert.True(pickup != null);
        // At full health the pickup stays and no pickup clip has been set.
        Assert.Null(Sound("ItemPickupSoundEffects").clip);

        MoveTo(Named("Flame"));
        MoveTo(pickup);
        Assert.True(pickup == null);
        // After the flame's 2 damage the pickup is taken, and health clamps at 100 rather than
        // exceeding it.
        Assert.Equal("100", Hud.health.text);
    }
}
