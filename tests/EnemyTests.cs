/*
 * Drives the demo scene through enemy behaviour and checks it by observable state: animator
 * parameters, NavMeshAgent stop flags, spawned clones found by name, player health and HUD text.
 * Each test calls Play, walks the player into trigger zones with MoveTo and advances game time
 * with Engine.Frame or Engine.Run. Enemy shots happen only on animation events, so the tests raise
 * those events by hand. Damage to enemies comes from Shoot, which spawns the player's own
 * projectiles so hits run through the normal BulletScript path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Picks the one EnemyRanger placed at the given x and z, where 0.93 is the spawn height of
    /// every soldier. Single throws if none or two match, so this only works while the soldier
    /// still stands on its spawn point.
    /// </summary>
    static GameObject Soldier(float x, float z) => Engine.FindAll("EnemyRanger").Single(s => s.transform.position == new Vector3(x, 0.93f, z));

    // Fires the player's bullet (type 1) or rocket (type 4) prefab from one point at another, as WeaponHandler does.
    static void Shoot(byte type, Vector3 from, Vector3 at)
    {
        // Any type other than 4 gets the bullet prefab.
        GameObject prefab = type == 4 ? WeaponHandler.Instance.RocketMissile : WeaponHandler.Instance.SimpleBullet;
        Object.Instantiate(prefab, from, Quaternion.identity).GetComponent<BulletScript>().Fire(WeaponHandler.Instance.myCC, type, at);
        // The 0.2 s run gives the projectile time to cross the 3 to 5 units the callers leave
        // between muzzle and target and apply its hit before the next assertion.
        Engine.Run(0.2f);
    }

    [Fact]
    public void SoldierShootsWhileItSeesThePlayerThenRunsStandsAndDies()
    {
        Play();
        // The soldier behind the door zone, which entering EnemyTrigger_1 wakes.
        GameObject soldier = Soldier(-1f, -34f);
        var ai = soldier.GetComponent<EnemyAI>();
        var anim = soldier.GetComponent<Animator>();
        var agent = soldier.GetComponent<NavMeshAgent>();
        MoveTo(Named("EnemyTrigger_1"));
        // One frame lets the trigger fire; Anim 2 with the agent stopped is the
        // standing-and-shooting state.
        Engine.Frame();
        Assert.Equal(2, anim.GetInteger("Anim"));
        Assert.True(agent.isStopped);

        // "Default" is a clip name that fires; the last test shows "Reload" does not.
        Engine.AnimationEvent(ai.Events.gameObject, "ShootAnimationEvent", "Default");
        GameObject bullet = Engine.FindAll("EnemyBullet(Clone)").Single();
        // Expected velocity is the unit direction from soldier to PlayerCenter scaled to speed 40,
        // compared within 0.01.
        Vector3 aim = (Named("PlayerCenter").transform.position - soldier.transform.position).normalized * 40f;
        Assert.True(Vector3.Distance(aim, bullet.GetComponent<Rigidbody>().velocity) < 0.01f);
        Assert.Same(ai.ShootSound, ai.Effects.clip);
        Assert.True(ai.Effects.isPlaying);
        // Within 0.5 s the bullet hits and is destroyed, costing 2 points: 100 becomes 98 in
        // PlayerHealth and in the HUD text.
        Engine.Run(0.5f);
        Assert.True(bullet == null);
        Assert.Equal(98, PlayerHealth.Instance.GetHealth());
        Assert.Equal("98", CanvasManager.Instance.health.text);

        // Where the soldier last saw the player; once sight is lost it should walk to this point.
        Vector3 seenAt = PlayerHealth.Instance.transform.position;
        // At z = -27 the wall stands between the soldier at z = -34 and the player, blocking line
        // of sight.
        Named("Wall").transform.position = new Vector3(-1f, 2f, -27f);
        // Within 1.1 s the soldier switches to Anim 1, restarts its agent and moves forward from z
        // = -34.
        Engine.Run(1.1f);
        Assert.Equal(1, anim.GetInteger("Anim"));
        Assert.False(agent.isStopped);
        Assert.True(soldier.transform.position.z > -34f);
        // With the player far away and unseen, after 5 s the soldier has reached seenAt within 0.5
        // units and idles with Anim 0 and a stopped agent.
        MoveTo(new Vector3(-1f, 0.93f, 240f));
        Engine.Run(5f);
        Assert.Equal(0, anim.GetInteger("Anim"));
        Assert.True(agent.isStopped);
        Assert.True(Vector3.Distance(seenAt, soldier.transform.position) < 0.5f);

        Vector3 at = soldier.transform.position;
        // Two bullets from 3 units in front: the first leaves the soldier alive, the second kills
        // it, and each hit spawns one BloodEffect, hence a count of 2.
        Shoot(1, at + new Vector3(0f, 0f, 3f), at);
        Assert.False(soldier.GetComponent<Enemy>().IsDead());
        Shoot(1, at + new Vector3(0f, 0f, 3f), at);
        Assert.True(soldier.GetComponent<Enemy>().IsDead());
        Assert.Equal(2, Engine.FindAll("BloodEffect(Clone)").Length);
        // A dead soldier becomes a ragdoll: animator and box collider off, and every child
        // Rigidbody non-kinematic so physics moves the limbs.
        Assert.False(anim.enabled);
        Assert.False(soldier.GetComponent<BoxCollider>().enabled);
        Assert.All(soldier.GetComponentsInChildren<Rigidbody>(), rb => Assert.False(rb.isKinematic));

        GameObject other = Soldier(40f, -25f);
        // The second soldier starts inactive, so the player first enters its awareness zone to
        // bring it into play.
        MoveTo(Named("EnemyAwareness_1"));
        // The killer's explosion prefab spawned on the soldier destroys it within one frame and
        // leaves gore pieces: one head, four flesh parts and two boots.
        Object.Instantiate(Named("KillerBaseModel").GetComponent<KillerAI>().Explosion, other.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.True(other == null);
        Assert.Single(Engine.FindAll("HeadPart(Clone)"));
        Assert.Equal(4, Engine.FindAll("FleshPart(Clone)").Length);
        Assert.Equal(2, Engine.FindAll("BootPart(Clone)").Length);
    }

    [Fact]
    public void ZonesRevealAndWakeTheirEnemiesOnce()
    {
        Play();
        GameObject door = Soldier(-1f, -34f), aware = Soldier(40f, -25f), garaged = Soldier(-40f, -105f), mech = Named("Mechwarrior");
        // All four enemies start inactive; only their zones reveal them.
        Assert.DoesNotContain(new[] { door, aware, garaged, mech }, e => e.activeSelf);

        MoveTo(Named("EnemyTrigger_1"));
        Engine.Frame();
        Assert.Equal(2, door.GetComponent<Animator>().GetInteger("Anim"));
        // A zone is destroyed once it fires, so it can wake its enemies only once.
        Assert.Empty(Engine.FindAll("EnemyTrigger_1"));

        MoveTo(Named("EnemyAwareness_1"));
        Engine.Frame();
        Assert.Equal(2, aware.GetComponent<Animator>().GetInteger("Anim"));
        Assert.Empty(Engine.FindAll("EnemyAwareness_1"));

        GameObject garage = Named("GarageTrigger");
        var script = garage.GetComponent<GarageAnimScript>();
        MoveTo(garage);
        Engine.Frame();
        // The garage trigger raises the doors (GoUp set to 5), starts their sound and wakes the
        // soldier inside.
        Assert.Equal(5, script.GarageAnimator.GetInteger("GoUp"));
        Assert.True(script.GarageAudioSource.isPlaying);
        Assert.Equal(2, garaged.GetComponent<Animator>().GetInteger("Anim"));
        // Stopping the sound, leaving and re-entering shows the trigger does not fire a second
        // time: the sound stays off.
        script.GarageAudioSource.Stop();
        MoveTo(new Vector3(-40f, 1f, -88f));
        MoveTo(garage);
        Assert.False(script.GarageAudioSource.isPlaying);
        // The garage trigger removes itself within 8 s, not at once.
        Engine.Run(8f);
        Assert.True(garage == null);

        GameObject mechZone = Named("EnemyTrigger_Mech");
        // Standing in the mech zone does nothing until Trigger_Mech_Door has been passed; that
        // door trigger then destroys itself, and only afterwards does the zone wake the mech and
        // vanish.
        MoveTo(mechZone.transform.position);
        Assert.False(mech.activeSelf);
        MoveTo(Named("Trigger_Mech_Door"));
        Assert.Empty(Engine.FindAll("Trigger_Mech_Door"));
        MoveTo(mechZone);
        Assert.True(mech.activeSelf);
        Assert.True(mechZone == null);
    }

    [Fact]
    public void MechShootsVolleysWalksAfterThePlayerAndBreaksApart()
    {
        Play();
        GameObject mech = Named("Mechwarrior");
        var ai = mech.GetComponent<MechAI>();
        GameObject mechZone = Named("EnemyTrigger_Mech");
        MoveTo(Named("Trigger_Mech_Door"));
        MoveTo(mechZone);
        // Entering the zone starts the mech's guns: Shoot set to 1 and its shooting sound on.
        Engine.Run(0.1f);
        Assert.Equal(1, ai.GunAnimator.GetInteger("Shoot"));
        Assert.True(ai.MechShooting.isPlaying);

        // Each arm fires on its own event with its own clip name; two bullets at 2 points each
        // leave the player at 96.
        Engine.AnimationEvent(ai.Events.gameObject, "ShootAnimationEvent", "MechRightArmShoot");
        Engine.Run(0.1f);
        Engine.AnimationEvent(ai.Events.gameObject, "ShootAnimationEvent", "MechLeftArmShoot");
        Assert.Equal(2, Engine.FindAll("MechBullet(Clone)").Length);
        Engine.Run(0.5f);
        Assert.Empty(Engine.FindAll("MechBullet(Clone)"));
        Assert.Equal(96, PlayerHealth.Instance.GetHealth());

        // This wall position blocks the mech's view; within a second it stops shooting, walks,
        // talks and moves forward from z = -89.
        Named("Wall").transform.position = new Vector3(-80f, 2f, -80f);
        Engine.Run(1f);
        Assert.Equal(0, ai.GunAnimator.GetInteger("Shoot"));
        Assert.True(mech.GetComponent<Animator>().GetBool("Walking"));
        Assert.True(ai.MechTalking.isPlaying);
        Assert.True(mech.transform.position.z > -89f);
        // Frames of 0.1 s: with the player far off, the mech still walks after 43 s and has
        // stopped within 2 s more, silent and with its agent stopped.
        MoveTo(new Vector3(200f, 0.93f, 240f));
        Engine.Run(43f, 0.1f);
        Assert.True(mech.GetComponent<Animator>().GetBool("Walking"));
        Engine.Run(2f, 0.1f);
        Assert.False(mech.GetComponent<Animator>().GetBool("Walking"));
        Assert.False(ai.MechTalking.isPlaying);
        Assert.True(ai.enemyNavMeshAgent.isStopped);

        int health = PlayerHealth.Instance.GetHealth();
        // Seeding Unity's Random makes any random choice in the following steps repeatable.
        Random.InitState(2);
        // 20 units ahead and 0.5 lower; at this range the rocket arm starts its Shoot animation.
        MoveTo(mech.transform.position + new Vector3(0f, -0.5f, 20f));
        Engine.Run(0.1f);
        Assert.Equal(1, ai.RocketAnimator.GetInteger("Shoot"));
        // A wall 18 units out, 2 short of the player, stops the rocket. It explodes there once,
        // and the player still loses exactly 10 health.
        Named("Wall").transform.position = mech.transform.position + new Vector3(0f, 0f, 18f);
        Engine.AnimationEvent(Named("RocketArm"), "ShootRocket", "LEFT");
        Assert.Single(Engine.FindAll("MechRocket(Clone)"));
        Engine.Run(0.6f);
        Assert.Empty(Engine.FindAll("MechRocket(Clone)"));
        Assert.Single(Engine.FindAll("NormalExplosion(Clone)"));
        Assert.Equal(health - 10, PlayerHealth.Instance.GetHealth());

        // The first player rocket leaves the mech alive, the second destroys it and leaves one
        // MechParts clone at scale 2.
        Shoot(4, mech.transform.position + new Vector3(0f, 0f, 5f), mech.transform.position);
        Assert.True(mech != null);
        Shoot(4, mech.transform.position + new Vector3(0f, 0f, 5f), mech.transform.position);
        Assert.True(mech == null);
        Assert.Equal(new Vector3(2f, 2f, 2f), Engine.FindAll("MechParts(Clone)").Single().transform.localScale);
    }

    [Fact]
    public void KillerChasesTalksHurtsAndDiesToBullets()
    {
        Play();
        GameObject killer = Named("KillerBaseModel");
        var voice = killer.GetComponent<AudioSource>();
        Assert.False(killer.activeSelf);
        MoveTo(Named("EnemyTrigger_Killer"));
        Engine.Frame();
        Assert.True(voice.isPlaying);
        Assert.StartsWith("Talk", voice.clip.name);
        voice.Stop();
        // With the voice stopped by hand it stays silent for 2.9 s and talks again by 4.2 s. By
        // then the killer has chased the player to a z between -56 and -54.5.
        Engine.Run(2.9f);
        Assert.False(voice.isPlaying);
        Engine.Run(1.3f);
        Assert.True(voice.isPlaying);
        Assert.InRange(killer.transform.position.z, -56f, -54.5f);

        // Standing 2 units from the killer for 0.5 s costs 10 health: 100 becomes 90.
        MoveTo(killer.transform.position + new Vector3(0f, 0f, 2f));
        Engine.Run(0.5f);
        Assert.Equal(90, PlayerHealth.Instance.GetHealth());
        MoveTo(killer.transform.position + new Vector3(0f, 0f, 30f));
        // Nine bullets leave the killer alive; the tenth destroys it, leaving one explosion and
        // one MechParts clone.
        for (int i = 0; i < 9; i++)
        {
            Shoot(1, killer.transform.position + new Vector3(0f, 0f, 3f), killer.transform.position);
        }
        Assert.True(killer != null);
        Shoot(1, killer.transform.position + new Vector3(0f, 0f, 3f), killer.transform.position);
        Assert.True(killer == null);
        Assert.Single(Engine.FindAll("NormalExplosion(Clone)"));
        Assert.Single(Engine.FindAll("MechParts(Clone)"));
    }

    [Fact]
    public void DronesHoldFlightPointsAimFireRedAndFollowThePlayer()
    {
        Play();
        // The drone spawned at x = 58; drones stay inactive until their zone is entered.
        GameObject drone = Engine.FindAll("UfoEnemy").First(d => d.transform.position.x == 58f);
        var ufo = drone.GetComponent<UfoAI>();
        Assert.False(drone.activeSelf);
        MoveTo(Named("EnemyTrigger_Drones"));
        // Drones fire at once, and their bullets carry a red light.
        Engine.Run(0.2f);
        GameObject bullet = Engine.FindAll("EnemyBullet(Clone)").First();
        Assert.Equal(Color.red, bullet.GetComponent<EnemyBullet>().LightObject.GetComponent<Light>().color);
        Engine.Run(3f);
        // After 3 s the drone holds its flight point (60, 8, -139) within 1.5 units. It faces the
        // player with a dot product above 0.99, about 8 degrees off, and has already hurt the
        // player.
        Assert.True(Vector3.Distance(new Vector3(60f, 8f, -139f), drone.transform.position) < 1.5f);
        Vector3 toPlayer = (PlayerHealth.Instance.transform.position - drone.transform.position).normalized;
        Assert.True(Vector3.Dot(drone.transform.forward, toPlayer) > 0.99f);
        Assert.True(PlayerHealth.Instance.GetHealth() < 100);

        // Moving the player moves the drone's point: its moving sound plays, and within 5 s it
        // holds (65, 8, -135).
        MoveTo(new Vector3(62f, 0.93f, -60f));
        Engine.Run(1f);
        Assert.True(ufo.MovingSource.isPlaying);
        Engine.Run(4f);
        Assert.True(Vector3.Distance(new Vector3(65f, 8f, -135f), drone.transform.position) < 1.5f);

        // A single player rocket destroys a drone.
        Shoot(4, drone.transform.position + new Vector3(0f, 0f, 5f), drone.transform.position);
        Assert.True(drone == null);
        Assert.Single(Engine.FindAll("MechParts(Clone)"));

        // The raised drone spawns at (-80, 20, -230) and animates toward UfoLeftStarterMoveToPos,
        // 10 to 20 units away after 2 s. The loop steps frames until isAnimating clears, capped at
        // 60 s of game time so it cannot run forever.
        Named("UfoRaiser").GetComponent<BossUfoRaiser>().CreateLeftSideUfo();
        var raised = Named("UfoEnemy(Clone)").GetComponent<UfoAI>();
        Vector3 to = Named("UfoLeftStarterMoveToPos").transform.position;
        Assert.Equal(new Vector3(-80f, 20f, -230f), raised.transform.position);
        Engine.Run(2f);
        Assert.True(raised.isAnimating);
        Assert.InRange(Vector3.Distance(to, raised.transform.position), 10f, 20f);
        while (raised.isAnimating && Time.time < 60f)
        {
            Engine.Frame();
        }
        Assert.True(Vector3.Distance(to, raised.transform.position) < 1.8f);
    }

    [Fact]
    public void DronesNeverShareAFlightPointAndADeadDroneFreesItsPoint()
    {
        Play();
        // Sorted by x so drones[0] and drones[1] name the same drones whatever order FindAll
        // returns.
        GameObject[] drones = Engine.FindAll("UfoEnemy").OrderBy(d => d.transform.position.x).ToArray();
        Named("Wall").transform.position = new Vector3(62f, 2f, -62f);
        MoveTo(Named("EnemyTrigger_Drones"));
        MoveTo(new Vector3(62f, 0.93f, -60f));
        Engine.Run(8f);
        // Both drones head for the point near the player: the first takes (65, 8, -135) and the
        // second settles 10 units aside at (55, 8, -135).
        Assert.True(Vector3.Distance(new Vector3(65f, 8f, -135f), drones[0].transform.position) < 1.5f);
        Assert.True(Vector3.Distance(new Vector3(55f, 8f, -135f), drones[1].transform.position) < 1.5f);

        // With the first drone destroyed, within 6 s the second moves into the freed point.
        Object.Instantiate(drones[0].GetComponent<UfoAI>().Explosion, drones[0].transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.True(drones[0] == null);
        Engine.Run(6f);
        Assert.True(Vector3.Distance(new Vector3(65f, 8f, -135f), drones[1].transform.position) < 1.5f);
    }

    [Fact]
    public void SoldierFiresOnlyItsShotEventsWhileItAndThePlayerLive()
    {
        Play();
        GameObject soldier = Soldier(-1f, -34f);
        var enemy = soldier.GetComponent<Enemy>();
        GameObject model = soldier.GetComponent<EnemyAI>().Events.gameObject;
        MoveTo(Named("EnemyTrigger_1"));
        Engine.Frame();
        // A "Reload" shot event spawns no bullet.
        Engine.AnimationEvent(model, "ShootAnimationEvent", "Reload");
        Assert.Empty(Engine.FindAll("EnemyBullet(Clone)"));

        // 10 damage kills the soldier. Further damage leaves enemyHealth at 0 rather than below it
        // and adds no second BloodEffect, and a dead soldier's shot event fires nothing.
        enemy.TakeDamage(10f, soldier.transform.position);
        Engine.Frame();
        Assert.True(enemy.IsDead());
        enemy.TakeDamage(5f, soldier.transform.position);
        Assert.Equal(0f, enemy.enemyHealth);
        Assert.Single(Engine.FindAll("BloodEffect(Clone)"));
        Engine.AnimationEvent(model, "ShootAnimationEvent", "Default");
        Assert.Empty(Engine.FindAll("EnemyBullet(Clone)"));

        GameObject other = Soldier(40f, -25f);
        MoveTo(Named("EnemyAwareness_1"));
        Engine.Frame();
        // While the player is dead, a living soldier's "Default" event also fires nothing.
        PlayerHealth.Instance.DamagePlayer(100);
        Engine.AnimationEvent(other.GetComponent<EnemyAI>().Events.gameObject, "ShootAnimationEvent", "Default");
        Assert.Empty(Engine.FindAll("EnemyBullet(Clone)"));
    }
}
