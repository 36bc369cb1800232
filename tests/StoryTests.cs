/*
 * Checks the story scenes: timed intro and outro subtitles with their frames and dialogue clips,
 * and the attack scene's sound, gunfire and explosion events. It also checks the scene chain Intro
 * to AttackScene to DemoScene, and Blackout to Outro to Menu. Each story scene can also be skipped
 * with Escape. Subtitles advances time by the gap between expected lines, so every time in a line
 * table is absolute from scene load.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// Runs to each line's time and checks the scene still shows it: text, font size, frame and
    /// the clip playing.
    /// </summary>
    static void Subtitles(string scene, (float at, string text, float size, string frame, string clip)[] lines, TextMeshProUGUI text, RawImage frame, AudioSource audio)
    {
        float now = 0f;
        foreach (var line in lines)
        {
            // Runs only the gap since the previous line; for lines at 3 and 9 it runs 3 then 6.
            Engine.Run(line.at - now);
            now = line.at;
            Assert.Equal(scene, Scene);
            // StartsWith lets the table hold only a line's opening words, but every text starts
            // with an empty string, so the next check makes an empty expected line require empty
            // shown text.
            Assert.StartsWith(line.text, text.text);
            Assert.Equal(line.text == "", text.text == "");
            if (line.text != "")
            {
                // Font size means nothing for empty text, so it is only checked when a line is
                // shown.
                Assert.Equal(line.size, text.fontSize, 3);
            }
            Assert.Equal(line.frame, frame.texture.name);
            Assert.Equal(line.clip, audio.clip?.name);
            // A null clip in the table also means nothing may be playing.
            Assert.Equal(line.clip != null, audio.isPlaying);
        }
    }

    [Fact]
    public void IntroShowsTimedSubtitlesThenAttackScene()
    {
        Load("Intro");
        GameObject manager = Named("GameManager");
        var game = manager.GetComponent<GameManager>();
        var audio = manager.GetComponent<AudioSource>();
        Assert.True(game.subtitleGo.activeSelf);

        var lines = new (float at, string text, float size, string frame, string clip)[]
        {
            (0.5f, "", 0f, "Frame01", null),
            (3f, "Jack Luther is", 41.24f, "Frame01", "Dialog01"),
            (9f, "He is currently", 41.24f, "Frame02", "Dialog02"),
            (14f, "He must convince", 39.7f, "Frame03", "Dialog03"),
            (19f, "and compellingly", 39.7f, "Frame03", "Dialog03"),
            (25f, "But he did not", 39.7f, "Frame03", "Dialog04"),
            (29.5f, "", 0f, "Frame03", "Dialog04"),
        };
        Subtitles("Intro", lines, game.TextObject, game.rawImage, audio);

        // The last line is at 29.5 s, so the scene must change between 29.8 and 30.0 s.
        Engine.Run(0.3f);
        Assert.Equal("Intro", Scene);
        Engine.Run(0.2f);
        Assert.Equal("AttackScene", Scene);

        Load("Intro");
        Engine.Run(5f);
        // Escape at 5 s skips straight to AttackScene.
        Press(KeyCode.Escape);
        Assert.Equal("AttackScene", Scene);
    }

    /// <summary>
    /// The stand-in never ends a clip, so the test stops the shared clip as its 1 s placeholder
    /// would have ended: the next line sharing it must not start it again.
    /// </summary>
    [Fact]
    public void IntroRunsOnRealTimeAndKeepsASharedClip()
    {
        // With timeScale at 0 the intro must still advance, so its timing has to run on real time.
        Time.timeScale = 0f;
        Load("Intro");
        var game = Named("GameManager").GetComponent<GameManager>();
        var audio = game.GetComponent<AudioSource>();
        Engine.Run(14f);
        Assert.StartsWith("He must convince", game.TextObject.text);
        Assert.True(audio.isPlaying);
        audio.Stop();

        Engine.Run(5f);
        Assert.StartsWith("and compellingly", game.TextObject.text);
        Assert.Equal("Dialog03", audio.clip.name);
        // The line at 19 s shares Dialog03, so the clip stopped above must stay stopped rather
        // than restart.
        Assert.False(audio.isPlaying);

        Engine.Run(6f);
        Assert.Equal("Dialog04", audio.clip.name);
        // A new clip, Dialog04, does start again at 25 s.
        Assert.True(audio.isPlaying);

        Engine.Run(4.8f);
        // The change to AttackScene falls between 29.8 and 30.0 s, as at normal speed.
        Assert.Equal("Intro", Scene);
        Engine.Run(0.2f);
        Assert.Equal("AttackScene", Scene);
    }

    [Fact]
    public void AttackSceneEventsPlaySoundsShootAndExplode()
    {
        Load("AttackScene");
        GameObject scene = Named("AttackAnimation");
        var attack = scene.GetComponent<AttackAnim>();

        // PlaySound takes a key: INTR and SND01 swap the main clip, and the other keys start their
        // own sources.
        Engine.AnimationEvent(scene, "PlaySound", "INTR");
        Assert.Equal("InSpace", attack.Audio.clip.name);
        Assert.True(attack.Audio.isPlaying);
        Engine.AnimationEvent(scene, "PlaySound", "SND01");
        Assert.Equal("UfoFlying01", attack.Audio.clip.name);
        Assert.True(attack.Audio.isPlaying);
        var sources = new Dictionary<string, AudioSource>
        {
            ["FLYBIG"] = attack.UfoFlyByBig, ["FLY01"] = attack.UfoFlyBySmall01, ["FLY02"] = attack.UfoFlyBySmall02,
            ["FLY03"] = attack.UfoFlyBySmall03, ["FLY04"] = attack.UfoFlyBySmall04, ["BEND01"] = attack.BendingMetalSfx,
        };
        foreach (var pair in sources)
        {
            Assert.False(pair.Value.isPlaying);
            Engine.AnimationEvent(scene, "PlaySound", pair.Key);
            Assert.True(pair.Value.isPlaying, pair.Key);
        }

        Vector3 gun = attack.UfoGun.transform.position;
        var targets = new[] { ("POS01", attack.Explo01), ("POS02", attack.Explo02), ("POS03", attack.Explo03) };
        foreach (var (key, target) in targets)
        {
            var shots = new Dictionary<GameObject, float>();
            Engine.AnimationEvent(scene, "UfoShootTo", key);
            // Bullets are recorded on first sight with the time since the shoot event; each must
            // fly at 350 along the gun-to-target direction, at scale 15 with a red light.
            float start = Time.time;
            for (int i = 0; i < 90; i++)
            {
                foreach (GameObject b in Engine.FindAll("EnemyBullet(Clone)").Where(b => !shots.ContainsKey(b)))
                {
                    shots[b] = Time.time - start;
                    Vector3 velocity = b.GetComponent<Rigidbody>().velocity;
                    Assert.Equal(350f, velocity.magnitude, 1);
                    Assert.True(Vector3.Distance((target.transform.position - gun).normalized, velocity.normalized) < 1e-3f, key);
                    Assert.Equal(15f, b.transform.localScale.x, 3);
                    Assert.Equal(Color.red, b.GetComponentInChildren<Light>().color);
                }
                Engine.Frame();
            }
            float[] times = shots.Values.OrderBy(t => t).ToArray();
            Assert.Equal(4, times.Length);
            for (int i = 1; i < 4; i++)
            {
                // Each shoot event fires four shots 0.29 to 0.32 s apart, so a burst lasts about
                // 0.9 s.
                Assert.InRange(times[i] - times[i - 1], 0.29f, 0.32f);
            }
            Assert.True(attack.ShootAudio.isPlaying);
        }

        var points = new[] { ("EXP01", attack.Explo01, 5f), ("EXP02", attack.Explo02, 5f), ("EXP03", attack.Explo03, 4f) };
        foreach (var (key, point, scale) in points)
        {
            int before = Engine.FindAll("NormalExplosion(Clone)").Length;
            Engine.AnimationEvent(scene, "ExplosionAnimation", key);
            GameObject[] explosions = Engine.FindAll("NormalExplosion(Clone)");
            // Each explosion event adds exactly one clone at its point; EXP03 uses scale 4, the
            // others 5.
            Assert.Equal(before + 1, explosions.Length);
            GameObject boom = explosions.Last();
            Assert.Equal(point.transform.position, boom.transform.position);
            Assert.Equal(scale, boom.transform.localScale.x, 3);
        }

        Engine.AnimationEvent(scene, "MoveToNextScene");
        Engine.Frame();
        Assert.Equal("DemoScene", Scene);

        Load("AttackScene");
        Press(KeyCode.Escape);
        // Escape skips the attack scene.
        Assert.Equal("DemoScene", Scene);
    }

    [Fact]
    public void BlackoutLoadsOutroWhichShowsSubtitlesThenMenu()
    {
        Load("DemoScene");
        GameObject blackout = Named("Blackout");
        // The blackout must sit under Canvas, and its MoveToOutroScene event loads Outro.
        Assert.Same(Named("Canvas").transform, blackout.transform.parent);
        Engine.AnimationEvent(blackout, "MoveToOutroScene", "");
        Engine.Frame();
        Assert.Equal("Outro", Scene);
        Engine.Frame();

        GameObject manager = Named("GameManagerOutro");
        var outro = manager.GetComponent<GameManagerOutro>();
        var audio = manager.GetComponent<AudioSource>();
        var lines = new (float at, string text, float size, string frame, string clip)[]
        {
            (0.5f, "", 0f, "Frame01", null),
            (3f, "Jack Luther has", 41.24f, "Frame01", "Dialog01"),
            (10f, "After the internet", 33.13f, "Frame02", "Dialog02"),
            (15f, "Monday's presentation", 41.4f, "Frame03", "Dialog03"),
            (20f, "As a result", 40.1f, "Frame04", "Dialog05"),
            (25f, "And of course", 40.1f, "Frame04", "Dialog06"),
            (28.3f, "", 0f, "Frame04", "Dialog06"),
        };
        Subtitles("Outro", lines, outro.TextObject, outro.rawImage, audio);

        // The last line is at 28.3 s, so Menu must load between 28.5 and 28.7 s.
        Engine.Run(0.2f);
        Assert.Equal("Outro", Scene);
        Engine.Run(0.2f);
        Assert.Equal("Menu", Scene);

        Load("Outro");
        Engine.Run(5f);
        Press(KeyCode.Escape);
        Assert.Equal("Menu", Scene);
    }
}
