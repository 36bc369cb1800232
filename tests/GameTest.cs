using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and the game's own start: the menu (which clears saved
/// progress), then the scene under test, built by the example's scene code.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Scenes.Install();
        Engine.Reset();
        // Time starts again at zero, so the music's static step timer does too.
        typeof(MusicHandler).GetField("_nextMoveTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0f);
        UnityEngine.Random.InitState(1);
        Load("Menu");
    }

    public void Dispose()
    {
        if (PauseMenu.IsPaused)
        {
            PauseMenu.IsPaused = false;
        }
        Assert.Empty(Engine.Errors);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// DemoScene with the opening cutscene played to its handover.
    /// </summary>
    protected static void Play()
    {
        Load("DemoScene");
        Engine.Run(14.2f);
    }

    protected static GameObject Named(string name) => Engine.FindAll(name).First();

    protected static void Press(KeyCode key)
    {
        Engine.Hold(key);
        Engine.Frame();
        Engine.Release(key);
        Engine.Frame();
    }

    /// <summary>
    /// Chooses a weapon by its key and plays the lower and raise animation events.
    /// </summary>
    protected static void Take(KeyCode key)
    {
        Press(key);
        Engine.AnimationEvent(Named("Weapons"), "GoDownAnimationFinished");
        Engine.AnimationEvent(Named("Weapons"), "GoUpAnimationFinished");
    }

    /// <summary>
    /// Puts the player at an object, as walking there would, and lets the physics see it.
    /// </summary>
    protected static void MoveTo(GameObject target) => MoveTo(target.transform.position);

    protected static void MoveTo(Vector3 position)
    {
        PlayerHealth.Instance.transform.position = position;
        Engine.Frame();
    }
}
