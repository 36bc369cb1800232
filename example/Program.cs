/*
 * Runs the game from the menu, starts play, presses Escape twice, waits out the cutscene, walks
 * forward until the pistol is picked up and fires until the first soldier found dies, printing HUD
 * values along the way. Each wait has a time cap; exit code 0 means the soldier died with no
 * engine errors.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would and plays one short run as a player would, printing what
/// the game's scripts produced at each step.
/// </summary>
public static class Program
{
    /// <summary>
    /// First throws if no object has the name, which stops the run at once.
    /// </summary>
    static GameObject Named(string name) => Engine.FindAll(name).First();

    /// <summary>
    /// The key is down for one frame and up the next, so scripts see press and release in separate
    /// frames.
    /// </summary>
    static void Press(KeyCode key)
    {
        Engine.Hold(key);
        Engine.Frame();
        Engine.Release(key);
        Engine.Frame();
    }

    public static int Main()
    {
        Scenes.Install();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
        // The intro's end is raised by hand, then one more frame lets the menu react.
        Engine.AnimationEvent(Named("IntroAnimation"), "AnimationEnd");
        Engine.Frame();
        Console.WriteLine($"{SceneManager.GetActiveScene().name}: menu shown {Named("Menu").activeSelf}, cursor visible {Cursor.visible}");

        Object.FindObjectOfType<MainMenuScript>().PlayGame();
        Engine.Run(3f);
        Console.WriteLine($"{SceneManager.GetActiveScene().name}: subtitle \"{Named("SubtitleText").GetComponent<TMPro.TextMeshProUGUI>().text}\"");
        Press(KeyCode.Escape);
        Console.WriteLine($"Escape: {SceneManager.GetActiveScene().name}");
        Press(KeyCode.Escape);
        Console.WriteLine($"Escape: {SceneManager.GetActiveScene().name}");

        Engine.Run(15f);
        CanvasManager hud = CanvasManager.Instance;
        Console.WriteLine($"Cutscene over: player camera on {Named("PlayerCamera").GetComponent<Camera>().enabled}, health {hud.health.text}, armor {hud.armor.text}");

        Engine.Hold(KeyCode.W);
        // W is held until weapon 0 is available, with a 30-second cap.
        while (!Gun.Instance.GetWeaponByIndex(0).IsAvailable && Time.time < 30f)
        {
            Engine.Frame();
        }
        Engine.Run(0.3f);
        Engine.Release(KeyCode.W);
        Engine.Run(0.5f);
        Console.WriteLine($"Picked up the pistol: pistol ammo {hud.pistolAmmo.text}, player at z {PlayerHealth.Instance.transform.position.z:F1}");

        Enemy soldier = Object.FindObjectOfType<Enemy>();
        // The 60-second cap ends the loop if the soldier never dies.
        while (!soldier.IsDead() && Time.time < 60f)
        {
            Press(KeyCode.Mouse0);
            Engine.Run(0.5f);
            Console.WriteLine($"Shot: ammo {hud.ammo.text}, soldier health {soldier.enemyHealth}");
        }
        Console.WriteLine($"Soldier dead: {soldier.IsDead()}, errors: {Engine.Errors.Count}");
        foreach (Exception e in Engine.Errors.Take(5))
        {
            Console.WriteLine(e);
        }
        return soldier.IsDead() && Engine.Errors.Count == 0 ? 0 : 1;
    }
}
