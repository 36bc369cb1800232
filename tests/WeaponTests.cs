/*
 * Covers the weapons through input and animation events: pistol fire rate and dual pistols,
 * shotgun pellets, and Mp4 hold-to-fire and zoom. It also covers RPG homing and grenades,
 * switching and scroll cycling, bullet damage and collisions, and the healer and bullet-time
 * consumables. Gun holds the weapons and the selected index, WeaponHandler owns the animators and
 * clips, and CanvasManager's HUD text is the main readout. Switch animations never finish on their
 * own here, so tests fire GoDownAnimationFinished and GoUpAnimationFinished themselves to complete
 * a switch.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Player start; tests walk back here after pickups so shots leave from the same place.
    /// </summary>
    static readonly Vector3 Spawn = new Vector3(-1f, 0.93f, -14.1f);

    /// <summary>
    /// All weapon clips play on this one source, so asserts read which clip it holds.
    /// </summary>
    static AudioSource WeaponAudio => Named("Weapons").GetComponent<AudioSource>();

    /// <summary>
    /// With two pistols the shots alternate: the right one throws its shell right, the left one left.
    /// </summary>
    [Fact]
    public void PistolFiresAtTheTimeManagerGapAndTwoPistolsAlternate()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        MoveTo(Named("ItemPickup_Pistol"));
        Assert.Empty(Engine.FindAll("ItemPickup_Pistol"));
        Assert.Equal("50", hud.pistolAmmo.text);

        MoveTo(Spawn);
        Press(KeyCode.Mouse0);
        Assert.Equal("49", hud.ammo.text);
        Assert.Single(Engine.FindAll("Bullet(Clone)"));
        Assert.Single(Engine.FindAll("Shell(Clone)"));
        Assert.True(WeaponHandler.Instance.pistolAnimator.GetBool("Shooting"));
        Assert.Equal(WeaponHandler.Instance.PistolSound, WeaponAudio.clip);

        Engine.Run(0.2f);
        Press(KeyCode.Mouse0);
        // A click at 0.2 s is refused and one at 0.3 s fires, so the pistol's gap lies between 0.2
        // and 0.3 s.
        Assert.Equal("49", hud.ammo.text);
        Engine.Run(0.1f);
        Press(KeyCode.Mouse0);
        Assert.Equal("48", hud.ammo.text);

        MoveTo(Named("ItemPickup_Pistol2"));
        Assert.True(hud.pistolSecondImage.activeSelf);
        // The second pistol adds 50 to the 48 left, giving 98.
        Assert.Equal("98", hud.pistolAmmo.text);
        MoveTo(Spawn);
        Engine.Run(1.1f);
        Press(KeyCode.Mouse0);
        Engine.Run(0.3f);
        Press(KeyCode.Mouse0);
        // Two shots 0.3 s apart take 98 to 96 and leave exactly one shell on each side.
        Assert.Equal("96", hud.ammo.text);
        Assert.True(WeaponHandler.Instance.pistolDubAnimator.GetBool("Shooting"));
        Assert.Equal(new[] { -1, 1 }, Engine.FindAll("Shell(Clone)").Select(s => Math.Sign(s.GetComponent<Rigidbody>().velocity.x)).OrderBy(x => x));
    }

    [Fact]
    public void ShotgunFiresFivePelletsOncePerAnimation()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        Gun.Instance.GiveWeapon("Shotgun", 20);
        Take(KeyCode.Alpha2);
        Press(KeyCode.Mouse0);
        GameObject[] pellets = Engine.FindAll("Bullet(Clone)");
        // One click fires five pellets with differing velocities but spends only one round (20 to
        // 19).
        Assert.Equal(5, pellets.Length);
        Assert.True(pellets.Select(p => p.GetComponent<Rigidbody>().velocity).Distinct().Count() > 1);
        Assert.Equal("19", hud.shotgunAmmo.text);
        Assert.Equal(WeaponHandler.Instance.ShotgunSound, WeaponAudio.clip);

        Engine.Run(1f);
        // Even after 1 s, another click fires nothing until the animation end event.
        Press(KeyCode.Mouse0);
        Assert.Equal("19", hud.ammo.text);
        GameObject shotgun = Named("Shotgun");
        Engine.AnimationEvent(shotgun, "ShotgunShellOut");
        // ShotgunShellOut ejects exactly one shell.
        Assert.Single(Engine.FindAll("Shell(Clone)"));
        Engine.AnimationEvent(shotgun, "AnimationEndEvevnt");
        Press(KeyCode.Mouse0);
        Assert.Equal("18", hud.ammo.text);
    }

    [Fact]
    public void Mp4FiresWhileHeldZoomsAndClicksWhenEmpty()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        WeaponHandler handler = WeaponHandler.Instance;
        Gun.Instance.GiveWeapon("Pistol", 50);
        Gun.Instance.GiveWeapon("Mp4", 10);
        Take(KeyCode.Alpha3);
        Engine.Hold(KeyCode.Mouse0);
        Engine.Frame();
        // Holding fire spends a round at once and sets ShootLoop to 5 with the clip looping.
        Assert.Equal("9", hud.ammo.text);
        Assert.Equal(5, handler.mp4Animator.GetInteger("ShootLoop"));
        Assert.Equal(handler.Mp4Sound, WeaponAudio.clip);
        Assert.True(WeaponAudio.loop && WeaponAudio.isPlaying);
        Engine.Run(0.5f);
        // 0.5 s later 6 rounds remain, 3 fewer, so the Mp4 fires about 6 rounds per second.
        Assert.Equal("6", hud.mp4Ammo.text);
        Engine.Release(KeyCode.Mouse0);
        Engine.Frame();
        // Release resets ShootLoop and switches to the non-looping end clip.
        Assert.Equal(0, handler.mp4Animator.GetInteger("ShootLoop"));
        Assert.Equal(handler.Mp4EndSound, WeaponAudio.clip);
        Assert.False(WeaponAudio.loop);

        Named("Global Volume").GetComponent<Volume>().profile.TryGet(out MotionBlur blur);
        Press(KeyCode.Mouse1);
        Engine.AnimationEvent(Named("Mp4"), "AnimationMp4ZoomEndEvent");
        Assert.Equal(1, handler.cameraAnimator.GetInteger("ZoomAnim"));
        // Finishing the zoom-in sets ZoomAnim 1 and turns motion blur off; zooming back out turns
        // it on again.
        Assert.False(blur.active);
        Engine.Hold(KeyCode.Mouse0);
        Engine.Frame();
        Assert.Equal(5, handler.mp4Animator.GetInteger("ShootZoomLoop"));
        Engine.Run(1f);
        Assert.Equal("0", hud.ammo.text);
        // Emptying the magazine while held ends the zoom loop and plays the end clip, as a release
        // would.
        Assert.Equal(0, handler.mp4Animator.GetInteger("ShootZoomLoop"));
        Assert.Equal(handler.Mp4EndSound, WeaponAudio.clip);
        Engine.Release(KeyCode.Mouse0);
        Engine.Frame();

        Press(KeyCode.Mouse0);
        // A click with no ammo plays EmptyClip.
        Assert.Equal(handler.EmptyClip, WeaponAudio.clip);
        Assert.True(WeaponAudio.isPlaying);

        Engine.PlayClip(handler.mp4MainAnimator, "Mp4SecondaryAnimIdle");
        Press(KeyCode.Mouse1);
        Engine.AnimationEvent(Named("Mp4"), "AnimationMp4ZoomBackEndEvent");
        Assert.Equal(2, handler.cameraAnimator.GetInteger("ZoomAnim"));
        Assert.True(blur.active);
    }

    /// <summary>
    /// The player looks 10 degrees left of the soldier, so only homing brings the rocket onto it.
    /// </summary>
    [Fact]
    public void RpgRocketHomesOnTheMarkedEnemyAndRightButtonThrowsAGrenade()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        MoveTo(Named("EnemyTrigger_1"));
        GameObject soldier = Named("EnemyRanger");
        MoveTo(Spawn);
        Engine.Axis("Mouse X", 5f);
        Engine.Frame();
        Gun.Instance.GiveWeapon("Rpg", 20);
        Take(KeyCode.Alpha4);
        Engine.Frame();
        // Taking the RPG must mark the soldier as the enemy before firing.
        Assert.Equal(soldier.transform, WeaponHandler.Instance.BulletCollisionHandler.GetMarkedEnemy());

        Press(KeyCode.Mouse0);
        Assert.Equal("19", hud.rpgAmmo.text);
        Assert.Single(Engine.FindAll("Rocket(Clone)"));
        Assert.Equal(WeaponHandler.Instance.RpgSound, WeaponAudio.clip);
        Engine.Run(1f);
        // The rocket kills the soldier within 1 s and leaves one toon and one normal explosion.
        Assert.True(soldier == null);
        Assert.Single(Engine.FindAll("ToonExplosion(Clone)"));
        Assert.Single(Engine.FindAll("NormalExplosion(Clone)"));

        Engine.AnimationEvent(Named("Rpg"), "AnimationEndEvevnt");
        // Once the fire animation's end event has run, the right button throws a grenade using RPG
        // ammo (19 to 18).
        Press(KeyCode.Mouse1);
        Assert.Equal("18", hud.ammo.text);
        Assert.Equal(WeaponHandler.Instance.GrenadeSound, WeaponAudio.clip);
        Engine.Run(2.9f);
        Assert.Single(Engine.FindAll("Grenade(Clone)"));
        Engine.Run(0.2f);
        // The grenade explodes between 2.9 and 3.1 s after the throw.
        Assert.Empty(Engine.FindAll("Grenade(Clone)"));
        Assert.Single(Engine.FindAll("NormalExplosion(Clone)"));
    }

    [Fact]
    public void SwitchingPlaysLowerAndRaiseEventsAndMovesTheHudHighlight()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        Gun gun = Gun.Instance;
        WeaponHandler handler = WeaponHandler.Instance;
        GameObject weapons = Named("Weapons");
        Animator animator = weapons.GetComponent<Animator>();
        gun.GiveWeapon("Pistol", 50);
        // Both events are fired by hand so the switch to the pistol is complete before the Mp4 is
        // given.
        Engine.AnimationEvent(weapons, "GoDownAnimationFinished");
        Engine.AnimationEvent(weapons, "GoUpAnimationFinished");
        gun.GiveWeapon("Mp4", 100);

        Press(KeyCode.Alpha2);
        // Alpha2 names a weapon not held here, so State stays 0 and the pistol stays highlighted.
        Assert.Equal(0, animator.GetInteger("State"));
        Assert.True(hud.pistolSelectedImageObject.activeSelf);

        Press(KeyCode.Alpha3);
        // Alpha3 starts lowering (State 5) and moves the HUD highlight and ammo to the Mp4 at
        // once.
        Assert.Equal(5, animator.GetInteger("State"));
        Assert.Equal(handler.WeaponChange, WeaponAudio.clip);
        Assert.True(hud.mp4SelectedImageObject.activeSelf);
        Assert.False(hud.pistolSelectedImageObject.activeSelf);
        Assert.Equal("100", hud.ammo.text);
        Press(KeyCode.Mouse0);
        Assert.Equal("50", hud.pistolAmmo.text);
        // WeaponIndex stays 1 until the lower event, and firing in between spends no pistol ammo.
        Assert.Equal(1, gun.WeaponIndex);

        Engine.AnimationEvent(weapons, "GoDownAnimationFinished");
        // The lower event sets State 10 and swaps the models; the raise event then sets State 0
        // and index 3.
        Assert.Equal(10, animator.GetInteger("State"));
        Assert.True(handler.Mp4Object.activeSelf);
        Assert.False(handler.PistolObject.activeSelf);
        Engine.AnimationEvent(weapons, "GoUpAnimationFinished");
        Assert.Equal(0, animator.GetInteger("State"));
        Assert.Equal(3, gun.WeaponIndex);
    }

    [Fact]
    public void ScrollWheelCyclesHeldLoadedWeaponsSkippingTheRest()
    {
        Play();
        Gun gun = Gun.Instance;
        GameObject weapons = Named("Weapons");
        // Each step fires both animation events so the switch is complete before the index is
        // read.
        void Scroll(float direction, int expected)
        {
            Engine.Axis("Mouse ScrollWheel", direction);
            Engine.Frame();
            Engine.AnimationEvent(weapons, "GoDownAnimationFinished");
            Engine.AnimationEvent(weapons, "GoUpAnimationFinished");
            Assert.Equal(expected, gun.WeaponIndex);
        }
        gun.GiveWeapon("Pistol", 50);
        gun.GiveWeapon("Mp4", 100);
        gun.GiveWeapon("Rpg", 0);
        // With Rpg at 0 ammo, scrolling only cycles pistol (1) and Mp4 (3), wrapping either way.
        Scroll(1f, 3);
        Scroll(1f, 1);
        Scroll(-1f, 3);
        Scroll(-1f, 1);

        gun.GiveWeapon("Shotgun", 20);
        gun.GiveWeapon("Rpg", 5);
        // With four loaded weapons, down goes 1, 4, 3, 2 and up goes 2, 3, 4, 1, 2, wrapping at
        // both ends.
        Scroll(-1f, 4);
        Scroll(-1f, 3);
        Scroll(-1f, 2);
        Scroll(1f, 3);
        Scroll(1f, 4);
        Scroll(1f, 1);
        Scroll(1f, 2);
    }

    [Fact]
    public void BulletsHurtSoldiersAndMechs()
    {
        Play();
        Gun.Instance.GiveWeapon("Pistol", 50);
        MoveTo(Named("EnemyTrigger_1"));
        Enemy soldier = Named("EnemyRanger").GetComponent<Enemy>();
        MoveTo(Spawn);
        Press(KeyCode.Mouse0);
        Engine.Run(0.5f);
        // One pistol shot leaves the soldier at 5 health and one blood effect.
        Assert.Equal(5f, soldier.enemyHealth);
        Assert.Single(Engine.FindAll("BloodEffect(Clone)"));

        MoveTo(Named("Trigger_Mech_Door"));
        MoveTo(Named("EnemyTrigger_Mech"));
        MechAI mech = Named("Mechwarrior").GetComponent<MechAI>();
        MoveTo(new Vector3(-80f, 0.93f, -78f));
        Press(KeyCode.Mouse0);
        Engine.Run(0.5f);
        // The mech keeps its health in a private field, read through reflection; one shot takes it
        // to 94.1.
        FieldInfo health = typeof(MechAI).GetField("_health", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(94.1f, (float)health.GetValue(mech), 3);
    }

    [Fact]
    public void BulletsStopOnGeometryWithSparkAndRicochetButPassAnOpenDoor()
    {
        Play();
        Gun.Instance.GiveWeapon("Pistol", 50);
        AudioSource ricochet = Named("RicochetSfx").GetComponent<AudioSource>();
        GameObject door = Named("BaseDoor (2)");
        Vector3 beforeDoor = new Vector3(31f, 0.93f, -9f);
        MoveTo(beforeDoor);
        // Seeding makes any randomness in the shot repeat between runs.
        UnityEngine.Random.InitState(1);
        Press(KeyCode.Mouse0);
        Engine.Run(0.3f);
        Assert.Empty(Engine.FindAll("Bullet(Clone)"));
        // With the door closed, the bullet is gone by 0.3 s, leaving one spark near z -12 and
        // playing the ricochet.
        Assert.InRange(Assert.Single(Engine.FindAll("Spark(Clone)")).transform.position.z, -12.5f, -11.5f);
        Assert.True(ricochet.isPlaying);

        MoveTo(door);
        Assert.True(door.GetComponent<Animator>().GetBool("isOpen"));
        MoveTo(beforeDoor);
        Press(KeyCode.Mouse0);
        Engine.Run(0.3f);
        // Once the door is open, the next bullet passes z -20 with no new spark and is removed
        // within 50 s.
        Assert.True(Assert.Single(Engine.FindAll("Bullet(Clone)")).transform.position.z < -20f);
        Assert.Single(Engine.FindAll("Spark(Clone)"));
        Engine.Run(50f, 0.5f);
        Assert.Empty(Engine.FindAll("Bullet(Clone)"));
    }

    [Fact]
    public void HealerAndBulletTimeToggleOnTheirKeys()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        MoveTo(Named("ItemPickup_Healer"));
        MoveTo(Named("ItemPickup_Booster"));
        Assert.True(hud.healerGameObject.activeSelf && hud.boosterGameObject.activeSelf);
        Assert.Equal("100", hud.healerAmount.text);
        Assert.Equal("100", hud.boosterAmount.text);

        PlayerHealth.Instance.DamagePlayer(20);
        Press(KeyCode.E);
        Engine.Run(2f);
        // After 20 damage, 2 s of healer give back 3 (80 to 83) for 3 healer.
        Assert.Equal("83", hud.health.text);
        Assert.Equal("97", hud.healerAmount.text);
        Press(KeyCode.E);
        Engine.Run(2f);
        // A second E stops healing, so health stays 83.
        Assert.Equal("83", hud.health.text);

        VolumeProfile profile = Named("Global Volume").GetComponent<Volume>().profile;
        profile.TryGet(out MotionBlur blur);
        profile.TryGet(out ChromaticAberration aberration);
        Press(KeyCode.F);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.6f, blur.intensity.value);
        Assert.Equal(1f, aberration.intensity.value);
        // F starts bullet time: half time scale, stronger blur and aberration, and one booster
        // spent at once.
        Assert.Equal("99", hud.boosterAmount.text);

        Gun.Instance.GiveWeapon("Pistol", 50);
        Press(KeyCode.Mouse0);
        // In slow motion the pistol uses its slow clip, and the same 0.2 s refused, 0.3 s accepted
        // gap holds.
        Assert.Equal(WeaponHandler.Instance.PistolSlowSound, WeaponAudio.clip);
        Engine.Run(0.2f);
        Press(KeyCode.Mouse0);
        Assert.Equal("49", hud.pistolAmmo.text);
        Engine.Run(0.1f);
        Press(KeyCode.Mouse0);
        Assert.Equal("48", hud.pistolAmmo.text);
        Engine.Run(1.5f);
        // 1.5 s more drains the booster to 97.
        Assert.Equal("97", hud.boosterAmount.text);

        Press(KeyCode.F);
        // Turning bullet time off restores time scale 1, blur 0.312 and aberration 0.082.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.312f, blur.intensity.value);
        Assert.Equal(0.082f, aberration.intensity.value);
    }

    [Fact]
    public void BoosterAndHealerDrainOnePerRealSecondAndStopAtEmpty()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        PlayerInventory inventory = PlayerInventory.Instance;
        inventory.GiveBoosterAmount(3);
        Press(KeyCode.F);
        Assert.Equal("2", hud.boosterAmount.text);
        float gameTime = Time.time;
        Engine.Run(1f);
        Assert.Equal("1", hud.boosterAmount.text);
        // One booster is spent per real second, while game time moves only 0.5 s at half scale.
        Assert.Equal(0.5f, Time.time - gameTime, 2);
        Engine.Run(1f);
        Assert.Equal("0", hud.boosterAmount.text);
        // At 0 booster, bullet time ends by itself and F cannot restart it.
        Assert.False(TimeManager.Instance.IsSlowMotion());
        Assert.Equal(1f, Time.timeScale);
        Press(KeyCode.F);
        Assert.Equal(1f, Time.timeScale);

        inventory.GiveHealerAmount(3);
        PlayerHealth.Instance.DamagePlayer(50);
        Press(KeyCode.E);
        Engine.Run(1f);
        Assert.Equal("2", hud.healerAmount.text);
        // Healer runs at one unit per second, each giving 1 health (50 to 51).
        Assert.Equal(51, PlayerHealth.Instance.GetHealth());
        Engine.Run(4f);
        Assert.Equal("0", hud.healerAmount.text);
        int healed = PlayerHealth.Instance.GetHealth();
        Press(KeyCode.E);
        Engine.Run(3f);
        // With the healer empty, E heals nothing.
        Assert.Equal(healed, PlayerHealth.Instance.GetHealth());
    }
}
