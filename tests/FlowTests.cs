/*
 * Checks game flow around play: checkpoint saves restored by scene reloads, a fresh game from the
 * main menu, the pause menu, music start, fades and ducking under speech, voice lines and the HUD.
 * Tests play the demo scene, walk the player onto pickups and triggers by name and reload through
 * PauseMenu. After a reload two frames pass before the new scene's singletons are read.
 * MusicHandler keeps its instance across reloads, so the music tests first clear its ducking
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void CheckpointSavesProgressReloadRestoresItAndANewGameStartsFresh()
    {
        Play();
        // Progress before the door checkpoint: both guns, 30 damage, armor, red key, healer and
        // booster. Touching the checkpoint then removes it.
        MoveTo(Named("ItemPickup_Pistol"));
        MoveTo(Named("ItemPickup_Shotgun"));
        PlayerHealth.Instance.DamagePlayer(30);
        foreach (string item in new[] { "ItemPickup_Armor", "Red_KeyCard", "ItemPickup_Healer", "ItemPickup_Booster", "Checkpoint_01_Door" })
        {
            MoveTo(Named(item));
        }
        Engine.Frame();
        Assert.Empty(Engine.FindAll("Checkpoint_01_Door"));
        // Damage and pickups after the checkpoint are lost on reload.
        PlayerHealth.Instance.DamagePlayer(60);
        MoveTo(Named("ItemPickup_ShotgunAmmo"));

        // Reload restores the save: health 100 - 30 = 70, armor 50, pistol 50, shotgun 20, healer
        // and booster 100. The shotgun ammo picked up later is gone.
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Frame();
        Engine.Frame();
        CanvasManager hud = CanvasManager.Instance;
        Assert.Equal(new[] { "70", "50", "50", "20", "100", "100" },
            new[] { hud.health.text, hud.armor.text, hud.pistolAmmo.text, hud.shotgunAmmo.text, hud.healerAmount.text, hud.boosterAmount.text });
        Assert.True(hud.pistolImage.activeSelf && hud.shotgunImage.activeSelf && hud.redKey.activeSelf && !hud.blueKey.activeSelf);
        // The player respawns at the checkpoint position (-1, -30.56). Passed objects stay hidden,
        // the next checkpoint is live, and camera, UI and weapons are on with no cut scene.
        Vector3 position = PlayerHealth.Instance.transform.position;
        Assert.Equal(-1f, position.x, 2);
        Assert.Equal(-30.56f, position.z, 2);
        Assert.False(Named("Checkpoint_01_Door").activeSelf || Named("Red_KeyCard").activeSelf);
        Assert.True(Named("Checkpoint_02_Street").activeSelf);
        Assert.True(Named("PlayerCamera").GetComponent<Camera>().enabled && Named("PlayerUI").activeSelf && Named("Weapons").activeSelf);
        Assert.Null(Named("CutScene").GetComponent<PlayerCutScene>());

        // The intro's AnimationEnd event is raised by hand before PlayGame. Two Escape presses
        // pause and resume and leave the demo scene running.
        PauseMenu.Instance.GoToMainMenu();
        Engine.Frame();
        Engine.Frame();
        Engine.AnimationEvent(Named("IntroAnimation"), "AnimationEnd");
        Object.FindObjectOfType<MainMenuScript>().PlayGame();
        Engine.Frame();
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        Assert.Equal("DemoScene", Scene);
        // A new game clears the checkpoint: camera off, start at z = -14.1 with 100 health, no
        // armor, pistol or key, and the pickups are back.
        Assert.False(CheckpointManager.Instance.CheckpointIsAvailable());
        Assert.False(Named("PlayerCamera").GetComponent<Camera>().enabled);
        Assert.Equal(-14.1f, PlayerHealth.Instance.transform.position.z, 2);
        Assert.Equal((100, 0), (PlayerHealth.Instance.GetHealth(), PlayerHealth.Instance.GetArmor()));
        Assert.False(Gun.Instance.GetWeaponByIndex(0).IsAvailable || PlayerInventory.Instance.hasRed);
        Assert.True(Named("Checkpoint_01_Door").activeSelf && Named("Red_KeyCard").activeSelf);
    }

    [Fact]
    public void CheckpointRestoreSelectsLastHeldWeaponWithAmmoAndKeepsKeysAndDoublePistol()
    {
        Play();
        // Two pistols and MP4 ammo, but not the MP4 itself.
        foreach (string item in new[] { "ItemPickup_Pistol", "ItemPickup_Pistol2", "ItemPickup_Mp4Ammo", "Red_KeyCard", "Checkpoint_01_Door" })
        {
            MoveTo(Named(item));
        }
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Frame();
        Engine.Frame();
        CanvasManager hud = CanvasManager.Instance;
        // The last held weapon, index 1, is selected. The MP4 has no icon since only its ammo was
        // picked, and pistol ammo is 100, 50 from each pistol.
        Assert.Equal(1, Gun.Instance.WeaponIndex);
        Assert.True(hud.pistolSelectedImageObject.activeSelf);
        Assert.False(hud.mp4SelectedImageObject.activeSelf || hud.mp4Image.activeSelf || hud.blueKey.activeSelf);
        Assert.Equal("100", hud.pistolAmmo.text);
        Assert.True(Named("PistolDub").activeSelf && hud.pistolSecondImage.activeSelf && hud.redKey.activeSelf);

        MoveTo(Named("Blue_KeyCard"));
        MoveTo(Named("ItemPickup_Shotgun"));
        // Switching to slot 2 before the street checkpoint makes the reload select index 2. The
        // double pistol survives, and Alpha1 brings it back.
        Take(KeyCode.Alpha2);
        MoveTo(Named("Checkpoint_02_Street"));
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Frame();
        Engine.Frame();
        hud = CanvasManager.Instance;
        Assert.Equal(2, Gun.Instance.WeaponIndex);
        Assert.True(hud.pistolSecondImage.activeSelf && Gun.Instance.HasDoublePistol());
        Take(KeyCode.Alpha1);
        Assert.True(Named("PistolDub").activeSelf);
        Assert.True(hud.redKey.activeSelf && hud.blueKey.activeSelf && !hud.greenKey.activeSelf);
        // Everything passed before the street checkpoint stays hidden, while the garage trigger
        // beyond it is still live. Respawn is at (-26.26, -71.3).
        foreach (string passed in new[] { "Red_KeyCard", "Blue_KeyCard", "Checkpoint_01_Door", "Checkpoint_02_Street", "EnemyTrigger_1" })
        {
            Assert.False(Named(passed).activeSelf, passed);
        }
        Assert.True(Named("GarageTrigger").activeSelf);
        Vector3 position = PlayerHealth.Instance.transform.position;
        Assert.Equal(-26.26f, position.x, 2);
        Assert.Equal(-71.3f, position.z, 2);

        // Saving a later checkpoint directly also hides the garage trigger and doors and removes
        // the mech door trigger, so loading a checkpoint clears the areas before it. The 0.3 s run
        // covers the reload.
        CheckpointManager.Instance.SaveCheckpoint(Checkpoints._06_RoofTop);
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Run(0.3f);
        foreach (string passed in new[] { "Checkpoint_01_Door", "Checkpoint_02_Street", "EnemyTrigger_1", "GarageTrigger", "Garage_Doors" })
        {
            Assert.False(Named(passed).activeSelf, passed);
        }
        Assert.Empty(Engine.FindAll("Trigger_Mech_Door"));
    }

    [Fact]
    public void EscapePausesAndResumesAndPauseMenuReloadsGoesToMenuAndQuits()
    {
        Play();
        // Escape pauses: timeScale 0, pause canvas and cursor shown and unlocked. A second of
        // frames then advances no game time.
        Press(KeyCode.Escape);
        Assert.True(PauseMenu.IsPaused && Time.timeScale == 0f);
        Assert.True(Named("PauseMenuCanvas").activeSelf && Named("MouseCursor").activeSelf && Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        float now = Time.time;
        Engine.Run(1f);
        Assert.Equal(now, Time.time);

        // A second Escape resumes with timeScale 1 and the cursor hidden and locked.
        Press(KeyCode.Escape);
        Assert.False(PauseMenu.IsPaused || Time.timeScale != 1f);
        Assert.False(Named("PauseMenuCanvas").activeSelf || Named("MouseCursor").activeSelf || Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Death opens the pause menu by itself between 2.9 and 3.1 s after the lethal hit.
        PlayerHealth.Instance.DamagePlayer(100);
        Engine.Run(2.9f);
        Assert.False(PauseMenu.IsPaused);
        Engine.Run(0.2f);
        Assert.True(PauseMenu.IsPaused);

        // Reload clears pause, death and timeScale.
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("DemoScene", Scene);
        Assert.False(PauseMenu.IsPaused || PlayerHealth.Instance.IsDead || Named("PauseMenuCanvas").activeSelf || Time.timeScale != 1f);

        Press(KeyCode.Escape);
        // QuitGame only sets the engine's quit request. Going to the menu from a paused state
        // restores timeScale 1 and unpauses.
        PauseMenu.Instance.QuitGame();
        Assert.True(Engine.QuitRequested);
        PauseMenu.Instance.GoToMainMenu();
        Engine.Frame();
        Assert.Equal("Menu", Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseMenu.IsPaused);
    }

    [Fact]
    public void MusicStartsFourSecondsLateFadesInAndOutSurvivesReloadAndMutes()
    {
        Play();
        MusicHandler handler = MusicHandler.Instance;
        AudioSource music = handler.AudioPlayer;
        handler.SpeechAdd(0f); // ends ducking left over by earlier tests
        // Music is silent until 4 s, then starts InGameMusic at volume 0. It reaches 0.08 after a
        // second and has settled at 0.649 after 9.5 s more.
        Engine.Run(3.7f);
        Assert.False(music.isPlaying);
        Engine.Run(0.3f);
        Assert.True(music.isPlaying && music.clip.name == "InGameMusic" && music.volume == 0f);
        Engine.Run(1f);
        Assert.Equal(0.08f, music.volume, 3);
        Engine.Run(9.5f, 0.1f);
        Assert.Equal(0.649f, music.volume, 3);

        // FadeOut takes 0.08 off in the first 1.1 s, 0.649 to 0.569, and reaches 0 within 9.5 s
        // more.
        handler.FadeOut();
        Engine.Run(1.1f, 0.1f);
        Assert.Equal(0.569f, music.volume, 3);
        Engine.Run(9.5f, 0.1f);
        Assert.Equal(0f, music.volume);

        // After a street-checkpoint reload the same handler survives with no duplicate. It repeats
        // the start delay: silent at first, playing within 4.2 s, back at 0.649 after 13 s more.
        MoveTo(Named("Checkpoint_02_Street"));
        PauseMenu.Instance.ReloadDemoScene();
        Engine.Frame();
        Engine.Frame();
        Assert.Same(handler, MusicHandler.Instance);
        Assert.Single(Engine.FindAll("MusicHandler"));
        Assert.False(music.isPlaying);
        Engine.Run(4.2f, 0.1f);
        Assert.True(music.isPlaying);
        Engine.Run(13f, 0.1f);
        Assert.Equal(0.649f, music.volume, 3);

        // The boss trigger switches to BossMusic at volume 0. While IsMuted the volume stays 0,
        // and PlayInGameMusic while muted leaves the music stopped after 4.5 s.
        MoveTo(Named("BossFightTrigger"));
        Assert.True(music.isPlaying && music.clip.name == "BossMusic" && music.volume == 0f);
        handler.IsMuted = true;
        Engine.Run(1.5f, 0.1f);
        Assert.Equal(0f, music.volume);
        handler.PlayInGameMusic();
        Engine.Run(4.5f, 0.1f);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void MusicDucksToTheFloorDuringSpeechHoldsAndRisesAfter()
    {
        Play();
        MusicHandler handler = MusicHandler.Instance;
        AudioSource music = handler.AudioPlayer;
        handler.SpeechAdd(0f); // ends ducking left over by earlier tests
        Engine.Run(14f);
        Assert.Equal(0.649f, music.volume, 3);

        // Frames of 0.04 s: a 0.1 s step comes every third frame.
        handler.SpeechAdd(1f);
        // Speech takes 0.1 off at once, 0.649 to 0.549, holds for two frames, then keeps dropping
        // to 0.329 by about 0.8 s.
        Engine.Frame(0.04f);
        Assert.Equal(0.549f, music.volume, 3);
        Engine.Run(0.08f, 0.04f);
        Assert.Equal(0.549f, music.volume, 3);
        Engine.Run(0.68f, 0.04f);
        Assert.Equal(0.329f, music.volume, 3);
        // More speech during ducking takes another 0.1 off immediately, down to 0.229.
        handler.SpeechAdd(0.3f);
        Engine.Frame(0.04f);
        Assert.Equal(0.229f, music.volume, 3);
        // Once speech ends the volume climbs back: 0.329 after 0.36 s and the full 0.649 after 0.6
        // s more.
        Engine.Run(0.36f, 0.04f);
        Assert.Equal(0.329f, music.volume, 3);
        Engine.Run(0.6f, 0.04f);
        Assert.Equal(0.649f, music.volume, 3);
    }

    [Fact]
    public void VoiceLinesPlayOneAtATimeAndSpeechLowersTheMusic()
    {
        Play();
        AudioSource voice = Named("Vocal").GetComponent<AudioSource>();
        AudioSource music = MusicHandler.Instance.AudioPlayer;
        MusicHandler.Instance.SpeechAdd(0f); // ends ducking left over by earlier tests
        Engine.Run(4f);
        // Fixed seed so the random line choices below are repeatable.
        UnityEngine.Random.InitState(8);

        // Jumping plays a JumpSound, and while it plays a hit line and a turret line are ignored.
        // Music, just started, is still at 0.
        Press(KeyCode.Space);
        Assert.StartsWith("JumpSound", voice.clip.name);
        Vocal.Instance.PlayerHit();
        Vocal.Instance.PlayTurretDestroyed();
        Assert.StartsWith("JumpSound", voice.clip.name);
        Assert.Equal(0f, music.volume);
        Engine.Run(1f);

        // Flame damage plays a Hit line, and a health pickup during it does not replace it. A
        // second later an armor pickup plays an ItemPickup line, with music lowered to 0.329 under
        // speech.
        MoveTo(Named("Flame"));
        Assert.StartsWith("Hit", voice.clip.name);
        Engine.Run(0.1f);
        Assert.Equal(0.08f, music.volume, 3);
        MoveTo(Named("ItemPickup_SmallHealth"));
        Assert.StartsWith("Hit", voice.clip.name);
        Engine.Run(1f);
        MoveTo(Named("ItemPickup_Armor"));
        Assert.StartsWith("ItemPickup", voice.clip.name);
        Engine.Run(0.1f);
        Assert.Equal(0.329f, music.volume, 3);
        Engine.Run(1.2f);

        // Voice triggers play a fixed line and destroy themselves.
        MoveTo(Named("VoiceTrigger_TpsReport"));
        Assert.True(voice.isPlaying && voice.clip.name == "E_TPS_Report");
        Assert.Empty(Engine.FindAll("VoiceTrigger_TpsReport"));
        Engine.Run(0.6f);
        Assert.Equal(0.329f, music.volume, 3);
        Engine.Run(0.55f);
        // A railgun kill plays one of four quotes, which the boss death line replaces, and the
        // MyGunIsBigger trigger replaces that. A second boss death line and a kill quote then
        // leave E_My_Guns_Bigger in place.
        BossManagerScript.Instance.Railgun1Destroyed();
        Assert.Contains(voice.clip.name, new[] { "Q_HastalaVista", "Q_Rest_In_Pieces", "Q_Too_Easy", "Q_Thats_Gotta_Hurt" });
        Vocal.Instance.PlayBossDiedDialog();
        Assert.Equal("Q_Wrong_Planet", voice.clip.name);
        MoveTo(Named("VoiceTrigger_MyGunIsBigger"));
        Assert.Equal("E_My_Guns_Bigger", voice.clip.name);
        Vocal.Instance.PlayBossDiedDialog();
        Vocal.Instance.PlayEnemyDestroyed();
        Engine.Run(0.5f);
        Assert.Equal("E_My_Guns_Bigger", voice.clip.name);
    }

    [Fact]
    public void KillQuotesUseEveryQuoteBeforeRepeatingAndHitLinesUseAllSixClips()
    {
        // Load starts the scene without Play; seed 85 fixes the random sequence.
        Load("DemoScene");
        AudioSource voice = Named("Vocal").GetComponent<AudioSource>();
        UnityEngine.Random.InitState(85);
        var quotes = new List<string>();
        // Up to 40 tries, since PlayEnemyDestroyed may leave the clip null. A chosen quote starts
        // late: silent for 0.9 s, playing by 2.2 s.
        for (int i = 0; i < 40 && quotes.Count < 9; i++)
        {
            voice.clip = null;
            voice.Stop();
            Vocal.Instance.PlayEnemyDestroyed();
            if (voice.clip != null)
            {
                quotes.Add(voice.clip.name);
                Engine.Run(0.9f, 0.1f);
                Assert.False(voice.isPlaying);
                Engine.Run(1.3f, 0.1f);
                Assert.True(voice.isPlaying);
            }
        }
        // Nine collected quotes match nine distinct names, so no quote repeats before all nine are
        // used.
        Assert.Equal(new[] { "Q_Dodge_This", "Q_Eat_This", "Q_Find_Out", "Q_Rest_In_Pieces", "Q_Socket_my_Pocket", "Q_Too_Easy", "Q_What_Mess", "Q_Whoes_Next", "Q_Wont_Sequel" },
            quotes.OrderBy(q => q));

        var hits = new HashSet<string>();
        // A set, so repeated clips are allowed. The 1.2 s run keeps a line still playing from
        // blocking the next hit.
        for (int i = 0; i < 40 && hits.Count < 6; i++)
        {
            voice.clip = null;
            Vocal.Instance.PlayerHit();
            if (voice.clip != null)
            {
                hits.Add(voice.clip.name);
                Engine.Run(1.2f, 0.1f);
            }
        }
        Assert.Equal(new[] { "Hit1", "Hit2", "Hit3", "Hit4", "Hit5", "Hit6" }, hits.OrderBy(h => h));
    }

    [Fact]
    public void HudShowsHealthArmorAmmoWeaponsKeysItemsBarsAndEffects()
    {
        Play();
        CanvasManager hud = CanvasManager.Instance;
        // Starts at 100 health and 0 armor with every optional HUD part hidden.
        Assert.Equal(("100", "0"), (hud.health.text, hud.armor.text));
        Assert.False(hud.pistolImage.activeSelf || hud.redKey.activeSelf || hud.healerGameObject.activeSelf || hud.boosterGameObject.activeSelf || hud.BossUI.activeSelf || hud.deadScreenEffect.activeSelf);

        // A pickup sets the pickup screen effect. Ammo shows 50, and one shot leaves 49 on both
        // readouts.
        MoveTo(Named("ItemPickup_Pistol"));
        Assert.True(hud.itemPickupScreenEffect.GetComponent<Animator>().GetBool("Effect"));
        Assert.Equal("50", hud.ammo.text);
        Press(KeyCode.Mouse0);
        Assert.True(hud.pistolImage.activeSelf);
        Assert.Equal(("49", "49"), (hud.ammo.text, hud.pistolAmmo.text));
        // The second pistol adds 50, 49 to 99, and shows its icon.
        MoveTo(Named("ItemPickup_Pistol2"));
        Assert.True(hud.pistolSecondImage.activeSelf);
        Assert.Equal("99", hud.pistolAmmo.text);
        // The MP4 pickup shows its icon and 100 ammo. The current readout stays on the pistol
        // until Alpha3 selects the MP4.
        MoveTo(Named("ItemPickup_Mp4"));
        Assert.True(hud.mp4Image.activeSelf && !hud.shotgunImage.activeSelf);
        Assert.Equal(("100", "99"), (hud.mp4Ammo.text, hud.ammo.text));
        Press(KeyCode.Alpha3);
        Assert.True(hud.mp4SelectedImageObject.activeSelf && !hud.pistolSelectedImageObject.activeSelf);
        Assert.Equal("100", hud.ammo.text);

        // The flame takes 2 health and sets the bloody screen effect; the armor pickup gives 50.
        MoveTo(Named("Flame"));
        Assert.Equal("98", hud.health.text);
        Assert.True(hud.bloodyScreenEffect.GetComponent<Animator>().GetBool("Effect"));
        MoveTo(Named("ItemPickup_Armor"));
        Assert.Equal("50", hud.armor.text);
        foreach (string item in new[] { "Blue_KeyCard", "ItemPickup_Healer", "ItemPickup_Booster" })
        {
            MoveTo(Named(item));
        }
        Assert.True(hud.blueKey.activeSelf && !hud.redKey.activeSelf && hud.healerGameObject.activeSelf && hud.boosterGameObject.activeSelf);
        Assert.Equal(("100", "100"), (hud.healerAmount.text, hud.boosterAmount.text));
        // E spends one healer point for one health: healer 100 to 99, health 98 to 99.
        Press(KeyCode.E);
        Assert.Equal(("99", "99"), (hud.healerAmount.text, hud.health.text));

        // Boss sliders start full and show health as a fraction of 100: 50 gives 0.5 and 96 gives
        // 0.96. A turret at 0 hides its fill area.
        MoveTo(Named("BossFightTrigger"));
        Assert.True(hud.BossUI.activeSelf);
        Assert.Equal((1f, 1f, 1f), (hud.BossSlider.value, hud.Turret_1_Slider.value, hud.Turret_2_Slider.value));
        hud.UpdateBossHealth(50f);
        hud.Update_Turret_1_Health(96f);
        hud.Update_Turret_2_Health(0f);
        Assert.Equal((0.5f, 0.96f), (hud.BossSlider.value, hud.Turret_1_Slider.value));
        Assert.True(hud.Turret_1_FillArea.activeSelf && !hud.Turret_2_FillArea.activeSelf);

        // 200 damage shows health 0 and the dead effect and hides every other HUD panel, boss UI
        // included.
        PlayerHealth.Instance.DamagePlayer(200);
        Assert.True(hud.health.text == "0" && hud.deadScreenEffect.activeSelf);
        Assert.False(hud.Health.activeSelf || hud.Ammo.activeSelf || hud.KeyIndicator.activeSelf || hud.WeaponIndicator.activeSelf || hud.BossUI.activeSelf);
    }
}
