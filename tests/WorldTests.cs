/*
 * Scripted input and frame stepping drive the game's scenes, and assertions check the boss fight,
 * breakable crates, doors and world props. The static helpers each build a starting state (boss
 * corridor, pistol looking down) or an input sequence (taking the Rpg, firing rockets, setting off
 * explosions) that the facts chain in a fixed order. Waits written as a target minus Time.time tie
 * checks to the game clock rather than to how long earlier steps took. Results are read back
 * through scene singletons such as CanvasManager.Instance, BossAudio.Instance and
 * PlayerHealth.Instance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>DemoScene started at the scene's boss-corridor test spot (weapons given, player on the roof).</summary>
    static void BossCorridor()
    {
        // SceneManager.LoadScene finishes on the next frame, so a frame is stepped before
        // PlayerCutScene.Instance is read, and another after setting its flags.
        SceneManager.LoadScene("DemoScene");
        Engine.Frame();
        PlayerCutScene.Instance.isEnabled = false;
        PlayerCutScene.Instance.setBossCorridor = true;
        Engine.Frame();
    }

    static void TakeRpg(float pitch = 0f)
    {
        // Alpha4 selects the Rpg, and the pitch is fed as the Mouse Y axis for one frame; the
        // default of 0 leaves the view unchanged.
        Take(KeyCode.Alpha4);
        Engine.Axis("Mouse Y", pitch);
        Engine.Frame();
    }

    static void FireRockets(int count)
    {
        // Each shot raises the Rpg animation-end event by hand instead of waiting for the clip,
        // then runs half a second, so a count of 5 spans 2.5 seconds of game time.
        for (int i = 0; i < count; i++)
        {
            Press(KeyCode.Mouse0);
            Engine.AnimationEvent(Named("Rpg"), "AnimationEndEvevnt");
            Engine.Run(0.5f);
        }
    }

    /// <summary>The game's explosion set off at a target, one per frame, as rocket blasts would be.</summary>
    static void Blast(GameObject target, int count)
    {
        // The prefab is read from the scene's BossHealth, so this needs a scene with one, as in
        // the boss-corridor setup.
        GameObject explosion = Object.FindObjectOfType<BossHealth>().Explosion;
        for (int i = 0; i < count; i++)
        {
            Object.Instantiate(explosion, target.transform.position, Quaternion.identity);
            Engine.Frame();
        }
    }

    [Fact]
    public void BossFightRunsFromArenaEntryToBlackScreen()
    {
        BossCorridor();
        // The ship reference is taken before the fight starts so its position can still be checked
        // after it moves.
        GameObject ship = Named("BossShip");
        MoveTo(Named("BossFightTrigger"));
        Assert.Equal("BossMusic", MusicHandler.Instance.AudioPlayer.clip.name);
        Assert.True(MusicHandler.Instance.AudioPlayer.isPlaying);
        Assert.True(CanvasManager.Instance.BossUI.activeSelf);
        Assert.True(ship.activeSelf);
        Assert.True(Named("BaseDoor (5)").GetComponent<Door>().strictlyClosed);
        // The position is compared to two decimal places.
        Assert.Equal(-189.71f, Named("DoorBlocker").transform.position.z, 2);
        Assert.Equal("EngineLoopSound", BossAudio.Instance.AudioPlayer.clip.name);

        MoveTo(new Vector3(-70f, 28.25f, -203f));
        TakeRpg(3f);
        FireRockets(5);
        Assert.NotNull(Named("Railgun_1"));
        // After five rockets the first turret still stands, with its slider between 0.01 and 0.2.
        Assert.InRange(CanvasManager.Instance.Turret_1_Slider.value, 0.01f, 0.2f);
        Take(KeyCode.Alpha3); // the Rpg's marker zone in front would catch the turret's shots

        // Runs until the game clock reaches 9.9 seconds; the half second after it crosses 10.4,
        // when Railgun_1 shoots and Railgun_2 does not yet.
        Engine.Run(9.9f - Time.time);
        Assert.False(Named("Railgun_1").GetComponent<Animator>().GetBool("Shoot"));
        Engine.Run(0.5f);
        Assert.True(Named("Railgun_1").GetComponent<Animator>().GetBool("Shoot"));
        Assert.False(Named("Railgun_2").GetComponent<Animator>().GetBool("Shoot"));
        Assert.StartsWith("Turret", BossAudio.Instance.AudioAdditionalPlayer.clip.name);
        Assert.True(PlayerHealth.Instance.GetArmor() < 100);
        Assert.True(ship.transform.position.y > 70f);

        TakeRpg();
        FireRockets(2);
        // FindAll returning nothing is how these tests show that an object has been destroyed.
        Assert.Empty(Engine.FindAll("Railgun_1"));
        MoveTo(new Vector3(-40f, 28.25f, -203f));
        FireRockets(7);
        Assert.Empty(Engine.FindAll("Railgun_2"));

        // Runs the clock to 16 seconds. One UfoEnemy clone is present then and a second within the
        // next second, while the ship pulls away below x = 50.
        Engine.Run(16f - Time.time);
        Assert.Single(Engine.FindAll("UfoEnemy(Clone)"));
        Engine.Run(1f);
        Assert.Equal(2, Engine.FindAll("UfoEnemy(Clone)").Length);
        Assert.Equal("MoveAwaySound", BossAudio.Instance.AudioAdditionalPlayer.clip.name);
        Assert.True(ship.transform.position.x < 50f);

        // Ten blasts on the body remove it and every UfoEnemy clone. The blackout trigger then
        // flips between 4.8 and 5.1 seconds later.
        Blast(Named("BossBody"), 10);
        Assert.Empty(Engine.FindAll("BossBody"));
        Assert.Empty(Engine.FindAll("UfoEnemy(Clone)"));
        Engine.Run(4.8f);
        Assert.False(CanvasManager.Instance.Blackout.GetBool("AnimIn"));
        Engine.Run(0.3f);
        Assert.True(CanvasManager.Instance.Blackout.GetBool("AnimIn"));
    }

    [Fact]
    public void BossShieldHoldsWhileATurretStands()
    {
        BossCorridor();
        MoveTo(Named("BossFightTrigger"));
        GameObject boss = Named("BossBody");
        // These first ten body blasts come while both turrets stand. Turret_1 survives six blasts
        // and falls on the seventh.
        Blast(boss, 10);
        Blast(Named("Turret_1"), 6);
        Assert.NotNull(Named("Railgun_1"));
        Blast(Named("Turret_1"), 1);
        Assert.Empty(Engine.FindAll("Railgun_1"));
        // With Turret_2 still standing, the shield stays up and ten more body blasts leave the
        // slider at 1.
        Assert.True(BossManagerScript.Instance.IsShieldUp());
        Blast(boss, 10);
        Assert.NotNull(Named("BossBody"));
        Assert.Equal(1f, CanvasManager.Instance.BossSlider.value);

        Blast(Named("Turret_2"), 7);
        // Seven blasts on Turret_2 drop the shield. One body blast then takes the slider from 1 to
        // 0.899, checked to three decimals.
        Assert.False(BossManagerScript.Instance.IsShieldUp());
        Blast(boss, 1);
        Assert.Equal(0.899f, CanvasManager.Instance.BossSlider.value, 3);
        Assert.NotNull(Named("BossBody"));
    }

    /// <summary>The first pistol picked up and the view tilted 20 degrees down, as the mouse would.</summary>
    static void PistolLookingDown()
    {
        MoveTo(Named("ItemPickup_Pistol"));
        // Per the helper's own note, an axis value of -10 gives 20 degrees down.
        Engine.Axis("Mouse Y", -10f);
        Engine.Frame();
    }

    /// <summary>One pistol shot at a crate's middle from 3 units off on one side, turned to face it.</summary>
    static void ShootCrate(GameObject crate, Vector3 side)
    {
        // Side (0,0,1) puts the player at the crate plus (0, 0.43, 3), and LookRotation(-side)
        // turns it back toward the crate.
        MoveTo(crate.transform.position + side * 3f + Vector3.up * 0.43f);
        PlayerHealth.Instance.transform.rotation = Quaternion.LookRotation(-side);
        Press(KeyCode.Mouse0);
        Engine.Run(0.3f);
    }

    [Fact]
    public void CrateBreaksAtOnceAndDropsItsPickup()
    {
        Play();
        var box = Named("Crate_1").GetComponent<BoxHandler>();
        // Pieces from the top and right parts are taken before the shot so each can be checked
        // afterwards.
        GameObject quick = box.Top.GetComponentInChildren<WoodHandler>().BoxPart01;
        GameObject slow = box.Right.GetComponentInChildren<WoodHandler>().BoxPart01;
        PistolLookingDown();
        ShootCrate(box.gameObject, Vector3.forward);
        var drop = Engine.FindAll("ItemPickup(Clone)").Single().GetComponent<ItemPickup>();
        Assert.True(drop.isBigHealth);
        Assert.Equal(100, drop.amount);
        Assert.Equal(box.CenterObj.transform.position, drop.transform.position);
        // Unity's overloaded == reports a destroyed object as null, so this shows the top piece is
        // gone at once while the right piece stays active.
        Assert.True(quick == null);
        Assert.True(slow.activeSelf);
        Assert.Contains(box.Front.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name.StartsWith("WoodThin"));
        Assert.StartsWith("BoxDestroyed", box.GetComponent<AudioSource>().clip.name);
        Assert.True(box.GetComponent<AudioSource>().isPlaying);

        // The remaining piece is gone within 6 seconds and the crate itself within 11.
        Engine.Run(6f);
        Assert.True(slow == null);
        Engine.Run(5f);
        Assert.Empty(Engine.FindAll("Crate_1"));
    }

    [Fact]
    public void CrateOfFourSidesDropsOnceFourSidesAreBroken()
    {
        Play();
        GameObject crate = Named("Crate_2");
        PistolLookingDown();
        ShootCrate(crate, Vector3.forward);
        // One broken side drops nothing; the single drop appears only after all four sides are
        // shot.
        Assert.Empty(Engine.FindAll("ItemPickup(Clone)"));
        ShootCrate(crate, Vector3.right);
        ShootCrate(crate, -Vector3.forward);
        ShootCrate(crate, -Vector3.right);
        var drop = Engine.FindAll("ItemPickup(Clone)").Single().GetComponent<ItemPickup>();
        Assert.True(drop.isMp4Ammo && !drop.isMp4);
        Assert.Equal(100, drop.amount);
    }

    [Fact]
    public void DoorOpensForThePlayerAndStopsSoldiersAndShots()
    {
        Play();
        var door = Named("BaseDoor (2)").GetComponent<Door>();
        MoveTo(Named("ItemPickup_Rpg"));
        TakeRpg();
        // From here, with the door still shut, the rocket does not survive: no Rocket clone is
        // left and exactly one explosion is present.
        MoveTo(new Vector3(30.3f, 0.93f, -7f));
        FireRockets(1);
        Assert.Empty(Engine.FindAll("Rocket(Clone)"));
        Assert.Single(Engine.FindAll("NormalExplosion(Clone)"));

        // The soldier is picked by its exact starting x of 40.
        GameObject soldier = Engine.FindAll("EnemyRanger").Single(s => s.transform.position.x == 40f);
        // The player shows itself near the soldier and then backs off. After 5 seconds the
        // soldier's agent is stopped with z between -13.5 and -12.
        MoveTo(new Vector3(40f, 0.93f, -10f));
        Engine.Run(0.5f);
        MoveTo(new Vector3(29.5f, 0.93f, -8f));
        Engine.Run(5f);
        Assert.True(soldier.GetComponent<NavMeshAgent>().isStopped);
        Assert.InRange(soldier.transform.position.z, -13.5f, -12f);
        // The explosion prefab comes from the rocket's BulletScript, so the soldier is hit by the
        // same blast a rocket makes.
        Object.Instantiate(WeaponHandler.Instance.RocketMissile.GetComponent<BulletScript>().NormalExplosion, soldier.transform.position, Quaternion.identity);
        Engine.Run(1f);
        Assert.True(soldier == null);

        // Once the door is open, the same shot from the same spot leaves the rocket in flight and
        // makes no explosion.
        MoveTo(door.gameObject);
        Assert.True(door.IsOpened);
        Assert.True(door.DoorAnimator.GetBool("isOpen"));
        MoveTo(new Vector3(30.3f, 0.93f, -7f));
        FireRockets(1);
        Assert.Single(Engine.FindAll("Rocket(Clone)"));
        Assert.Empty(Engine.FindAll("NormalExplosion(Clone)"));
    }

    [Fact]
    public void DoorAsksForItsKeyAndStaysShutOnceStrictlyClosed()
    {
        BossCorridor();
        var blue = Named("BaseDoor (1)").GetComponent<Door>();
        // The blue door stays shut until the blue key card is collected and the HUD shows it.
        MoveTo(blue.gameObject);
        Assert.False(blue.IsOpened);
        Assert.False(blue.DoorAnimator.GetBool("isOpen"));
        MoveTo(Named("Blue_KeyCard"));
        Assert.True(CanvasManager.Instance.blueKey.activeSelf);
        MoveTo(blue.gameObject);
        Assert.True(blue.IsOpened);
        Assert.True(blue.DoorAnimator.GetBool("isOpen"));

        var boss = Named("BaseDoor (5)").GetComponent<Door>();
        MoveTo(boss.gameObject);
        Assert.True(boss.IsOpened);
        // Entering the boss trigger closes the boss door, and walking up to it no longer reopens
        // it.
        MoveTo(Named("BossFightTrigger"));
        Assert.False(boss.IsOpened);
        MoveTo(boss.gameObject);
        Assert.False(boss.IsOpened);
    }

    [Fact]
    public void EffectsAndPropsReactToTheWorld()
    {
        Play();
        var body = Named("Car").GetComponent<MeshRenderer>().materials;
        Assert.NotEqual(Color.white, body[0].color);
        Assert.Equal(1f, body[0].GetFloat("_Metallic"));
        Assert.Equal(new Color(0.1f, 0.1f, 0.8f), body[1].color);
        Assert.Equal(Color.white, body[2].color);
        var poster = Named("WallPoster").GetComponent<WallPosterScript>();
        Assert.StartsWith("Texture_", poster.PosterMesh.materials[0].mainTexture.name);
        Assert.Null(poster.PosterMesh.materials[1].mainTexture);
        var ambient = Named("AmbientSound").GetComponent<AudioSource>();
        Assert.StartsWith("Audio_", ambient.clip.name);
        Assert.True(ambient.isPlaying);

        var lamp = Named("StreetLamp").GetComponent<StreetLamp>();
        Material cone = lamp.coneMeshRenderer.materials[0];
        Color lit = new Color(1f, 0.9f, 0.6f);
        bool dimmed = false;
        // Waits at most 300 frames for the cone's emission red to drop below 0.5. After the
        // flicker it returns to the lit colour within 1.1 seconds.
        for (int i = 0; i < 300 && !dimmed; i++)
        {
            Engine.Frame();
            dimmed = cone.GetColor("_EmissionColor").r < 0.5f;
        }
        Assert.True(dimmed);
        Assert.Equal("FlickeringSound", lamp.GetComponent<AudioSource>().clip.name);
        Engine.Run(1.1f);
        Assert.Equal(lit, cone.GetColor("_EmissionColor"));

        // After one frame, the follower sits exactly at the player's position.
        Named("Follower").GetComponent<FollowObject>().FollowThisObject(PlayerHealth.Instance.gameObject);
        MoveTo(Named("ItemPickup_Rpg"));
        Engine.Frame();
        Assert.Equal(PlayerHealth.Instance.transform.position, Named("Follower").transform.position);

        TakeRpg();
        // Two plain rigidbodies named Barrel are placed at x = 41 and x = 33. Only the one at 41
        // is pushed by the blast, toward −x and upward; the far one keeps zero velocity.
        var near = new GameObject("Barrel").AddComponent<Rigidbody>();
        var far = new GameObject("Barrel").AddComponent<Rigidbody>();
        near.gameObject.AddComponent<BoxCollider>();
        far.gameObject.AddComponent<BoxCollider>();
        near.transform.position = new Vector3(41f, 1f, -59f);
        far.transform.position = new Vector3(33f, 1f, -59f);
        MoveTo(new Vector3(45.3f, 0.93f, -52f));
        FireRockets(1);
        Rigidbody debris = Engine.FindAll("ExploCube(Clone)").First().GetComponent<Rigidbody>();
        // Debris speed is checked as 30 to two decimals, heading toward −z.
        Assert.Equal(30f, debris.velocity.magnitude, 2);
        Assert.True(debris.velocity.z < 0f);
        Assert.True(near.velocity.x < 0f && near.velocity.y > 0f);
        Assert.Equal(Vector3.zero, far.velocity);

        AudioSource wreck = Named("DestroyedCar").GetComponent<DestroyedCarSfx>().AudioPlayer;
        MoveTo(new Vector3(-5f, 0.93f, -52f));
        // The pitch of -12.5 aims the rocket at the destroyed car so that its sound clip plays.
        TakeRpg(-12.5f);
        FireRockets(1);
        Assert.StartsWith("DestroyedSfx", wreck.clip.name);
        Assert.True(wreck.isPlaying);
    }
}
