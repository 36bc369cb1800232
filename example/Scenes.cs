/*
 * Registers, once, a sceneLoaded handler that builds each of the five scenes by name. Each builder
 * makes objects with Make, adds scripts through Add, and then sets the references those scripts
 * read; Add runs Fill, which gives every empty sound, texture or sound-source field a placeholder.
 * Prefabs makes the template objects that scripts copy, through Engine.Prefab, so the templates
 * stay out of the scene and get no Awake. The shown engine raises sceneLoaded inside LoadNow while
 * Awake is held back, so every field is set before any script of the new scene wakes. Install has
 * to run before the first load, or that scene is left empty.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's five scenes in code when the engine loads them, as the engine's scene files
/// would: the objects, their scripts and every field the scripts read. Art and sound are blank
/// placeholders.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Unity's built-in Ignore Raycast layer index, set directly on trigger objects.
    /// </summary>
    const int IgnoreRaycast = 2;
    /// <summary>
    /// Engine.Reset does not clear sceneLoaded subscribers, so this flag keeps the handler from
    /// being added twice; with two handlers every scene would be built twice.
    /// </summary>
    static bool _installed;

    /// <summary>
    /// Both layer numbers are looked up by name on every read, not cached.
    /// </summary>
    static int BulletLayer => LayerMask.NameToLayer("Bullet");
    static int LevelLayer => LayerMask.NameToLayer("Level");

    /// <summary>
    /// What enemies see through: everything but bullets and the Ignore Raycast layer, which holds
    /// triggers and the player's body collider.
    /// </summary>
    static int SightMask => ~((1 << IgnoreRaycast) | (1 << BulletLayer));

    /// <summary>
    /// Safe to call more than once; only the first call subscribes.
    /// </summary>
    public static void Install()
    {
        if (_installed)
        {
            return;
        }
        _installed = true;
        // Scene names not listed below fall through the switch and get no objects.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            switch (scene.name)
            {
                case "Menu": Menu(); break;
                case "Intro": Intro(); break;
                case "AttackScene": Attack(); break;
                case "DemoScene": Demo(); break;
                case "Outro": Outro(); break;
            }
        };
    }

    /// <summary>
    /// The position is applied after SetParent with worldPositionStays false, so it is relative to
    /// the parent when there is one and in world space otherwise; the default puts the object at
    /// the origin or on its parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Root-level overload, for objects placed in world space.
    /// </summary>
    static GameObject Make(string name, Vector3 position) => Make(name, null, position);

    /// <summary>
    /// Every script added this way has its placeholders before Awake, because Fill runs right after
    /// AddComponent.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => Fill(go.AddComponent<T>());

    /// <summary>
    /// A solid collider by default; pass trigger true for an overlap zone.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A trigger zone on the Ignore Raycast layer, so enemies see through it.
    /// </summary>
    static GameObject Zone(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        // The default tag "Untagged" is Unity's built-in tag; layer 2 keeps SightMask from
        // stopping at the box.
        GameObject go = Make(name, position);
        go.layer = IgnoreRaycast;
        go.tag = tag;
        Box(go, size, true);
        return go;
    }

    /// <summary>
    /// The sample count is length times 44100, one channel, not streamed: the default 1 s gives
    /// 44100 samples, and 0.5 s gives 22050.
    /// </summary>
    static AudioClip Clip(string name, float length = 1f) => AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);

    /// <summary>
    /// The text is set after the component is added; an empty text is the default.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, Transform parent) => Make(name, parent).AddComponent<Image>();

    /// <summary>
    /// Gives a script's empty sound, texture and sound-source fields their placeholders: a one
    /// second clip or a 64 x 64 texture named after the field, or a child object with an
    /// AudioSource.
    /// </summary>
    static T Fill<T>(T component) where T : Component
    {
        // GetFields on the runtime type returns public fields from base classes too, but private
        // fields only from the type itself. A private [SerializeField] field declared in a base
        // class is therefore never filled.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // A field that is already set is left alone, so anything assigned before Fill keeps
            // its value; a private field without [SerializeField] is skipped.
            if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null)
            {
                continue;
            }
            // Only a field of exactly AudioClip type matches here.
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(component, Clip(f.Name));
            }
            else if (typeof(Texture).IsAssignableFrom(f.FieldType))
            {
                // Each texture field gets its own new 64 x 64 Texture2D, named after the field.
                f.SetValue(component, new Texture2D(64, 64) { name = f.Name });
            }
            else if (f.FieldType == typeof(AudioSource))
            {
                // Each empty AudioSource field gets its own child object, named after the field,
                // so two sound fields never share one source.
                f.SetValue(component, Make(f.Name, component.transform).AddComponent<AudioSource>());
            }
        }
        return component;
    }

    /// <summary>
    /// The managers that keep themselves across scenes; a copy built later removes itself.
    /// </summary>
    static void PersistentManagers()
    {
        Add<CheckpointManager>(Make("CheckpointManager"));
        Add<MusicHandler>(Make("MusicHandler"));
    }

    static void Menu()
    {
        // Rebuilt on every Menu load; per the note on PersistentManagers, a copy made on a later
        // visit removes itself.
        PersistentManagers();
        GameObject canvas = Make("MenuCanvas");
        // This AnimationHandler object is the one kept in menuAnimation.animationEvent.
        var intro = Add<AnimationHandler>(Make("IntroAnimation", canvas.transform));
        var menuAnimation = Add<MenuAnimation>(Make("MenuAnimation", canvas.transform));
        menuAnimation.animationEvent = intro;
        menuAnimation.CursorObj = Make("MenuCursor", canvas.transform);
        menuAnimation.Menu = Make("Menu", canvas.transform);
        menuAnimation.BlackPanel = Make("BlackPanel", canvas.transform);
        menuAnimation.TitleText = Make("TitleText", canvas.transform);
        // Only the title outline and the glow get an Image component; the other menu parts are
        // bare objects.
        menuAnimation.TitleOutline = Picture("TitleOutline", canvas.transform).gameObject;
        menuAnimation.TitleBackgroundGlow = Picture("TitleBackgroundGlow", canvas.transform).gameObject;
        // Both buttons hang under the Menu object so they move with it. Each one is scaled 5 x 4
        // and gets an AudioSource on itself, apart from any child sources Fill makes for
        // OnMouseScale.
        foreach (string item in new[] { "PlayButton", "QuitButton" })
        {
            GameObject button = Make(item, menuAnimation.Menu.transform);
            button.transform.localScale = new Vector3(5f, 4f, 1f);
            button.AddComponent<AudioSource>();
            Add<OnMouseScale>(button);
        }
        Add<MainMenuScript>(Make("MainMenu", canvas.transform));
        GameObject background = Make("Background", canvas.transform);
        // The Image is added after Add has already run Fill, so it is wired by hand instead.
        var backgroundHandler = Add<BackgroundHandler>(background);
        backgroundHandler.BackgroundImage = background.AddComponent<Image>();
        backgroundHandler.MenuAnimation = menuAnimation;
        Add<CursorManager>(Make("CursorManager"));
    }

    /// <summary>
    /// The out parameters write straight into the manager's own fields. The manager's object gets
    /// an AudioSource, and the subtitle text and frame sit under a Subtitles child.
    /// </summary>
    static void Subtitles(MonoBehaviour manager, out GameObject subtitles, out TextMeshProUGUI text, out RawImage frame)
    {
        manager.gameObject.AddComponent<AudioSource>();
        subtitles = Make("Subtitles", manager.transform);
        text = Text("SubtitleText", subtitles.transform);
        frame = Make("Frame", subtitles.transform).AddComponent<RawImage>();
    }

    static void Intro()
    {
        var manager = Add<GameManager>(Make("GameManager"));
        // Intro and Outro build the same layout, each on its own manager type.
        Subtitles(manager, out manager.subtitleGo, out manager.TextObject, out manager.rawImage);
    }

    static void Outro()
    {
        var manager = Add<GameManagerOutro>(Make("GameManagerOutro"));
        Subtitles(manager, out manager.subtitleGo, out manager.TextObject, out manager.rawImage);
    }

    static void Attack()
    {
        // A new set of templates is built on every load of this scene.
        Prefabs prefabs = new Prefabs();
        GameObject scene = Make("AttackAnimation");
        var attack = Add<AttackAnim>(scene);
        // The gun point is 60 units above the origin. The three explosion points lie at z 100 to
        // 120, inside the ground box.
        attack.UfoGun = Make("UfoGun", new Vector3(0f, 60f, 0f));
        attack.EnemyBullet = prefabs.EnemyBullet;
        attack.NormalExplosion = prefabs.Explosion;
        attack.MechParts = prefabs.Parts;
        attack.Explo01 = Make("Explo01", new Vector3(-20f, 0f, 100f));
        attack.Explo02 = Make("Explo02", new Vector3(0f, 0f, 120f));
        attack.Explo03 = Make("Explo03", new Vector3(20f, 0f, 110f));
        // A 400 x 1 x 400 box centred at y -1 spans y -1.5 to -0.5, centred on z 100, on the Level
        // layer.
        GameObject ground = Make("Ground", new Vector3(0f, -1f, 100f));
        ground.layer = LevelLayer;
        Box(ground, new Vector3(400f, 1f, 400f));
    }

    /// <summary>
    /// The objects that scripts copy: projectiles, effects, body parts, pickups and drones.
    /// </summary>
    class Prefabs
    {
        /// <summary>
        /// The effect templates come first, because the constructor wires them into the projectiles
        /// that are built after them.
        /// </summary>
        public GameObject Explosion, Toon, Spark, Parts, Blood, Debris, Shield;
        public GameObject Bullet, Rocket, Grenade, Shell, EnemyBullet, MechBullet, MechRocket, BossBullet, Pickup, Ufo;

        /// <summary>
        /// Order matters: Toon, Spark and Debris, then Explosion, must exist before Effects,
        /// GrenadeScript and MechRpgBullet copy these fields, or those scripts would hold null.
        /// </summary>
        public Prefabs()
        {
            Toon = Engine.Prefab("ToonExplosion");
            Spark = Engine.Prefab("Spark");
            Parts = Engine.Prefab("MechParts");
            Blood = Engine.Prefab("BloodEffect");
            Shield = Engine.Prefab("ShieldSphereParticle");
            Debris = Engine.Prefab("ExploCube");
            // Debris gets a Rigidbody so that its copies fall and tumble.
            Debris.AddComponent<Rigidbody>();

            Explosion = Engine.Prefab("NormalExplosion");
            Add<ExplosionArea>(Explosion);
            // ParticleLifetime is added with AddComponent rather than Add; it has no placeholder
            // fields to fill.
            Explosion.AddComponent<ParticleLifetime>();
            // A 4 x 4 x 4 trigger on Ignore Raycast under the explosion, whose script copies
            // Debris.
            GameObject sphere = Make("ExploSphere", Explosion.transform);
            sphere.layer = IgnoreRaycast;
            Box(sphere, new Vector3(4f, 4f, 4f), true);
            Add<ExploSphereColl>(sphere).ExploCube = Debris;

            // A 0.1 trigger cube on the Bullet layer, with a trail; through Effects it shares the
            // explosion, toon explosion and spark templates.
            Bullet = Projectile("Bullet", 0.1f);
            Bullet.AddComponent<TrailRenderer>();
            Effects(Add<BulletScript>(Bullet));

            // The Rocket is built by hand, not through Projectile: its root has a Rigidbody but no
            // collider, and its 0.3 trigger sits on the Rpg_Bullet child. Both objects are on the
            // Bullet layer.
            Rocket = Engine.Prefab("Rocket");
            Rocket.layer = BulletLayer;
            Rocket.AddComponent<Rigidbody>();
            Effects(Add<BulletScript>(Rocket));
            GameObject head = Make("Rpg_Bullet", Rocket.transform);
            head.layer = BulletLayer;
            Box(head, new Vector3(0.3f, 0.3f, 0.3f), true);

            Grenade = Projectile("Grenade", 0.3f);
            var grenade = Add<GrenadeScript>(Grenade);
            grenade.NormalExplosion = Explosion;
            grenade.Spark = Spark;

            // The shell's box is solid, not a trigger, so shells land on the level instead of
            // falling through.
            Shell = Engine.Prefab("Shell");
            Shell.AddComponent<Rigidbody>();
            Box(Shell, new Vector3(0.05f, 0.05f, 0.05f));
            // Added without Add so that audioSource can be set first; Fill then makes a child
            // source only if GetComponent found none.
            var shell = Shell.AddComponent<ShellScript>();
            shell.audioSource = Shell.GetComponent<AudioSource>();
            Fill(shell);

            // Layer 0 is Unity's Default layer, not Bullet, so SightMask does not exclude enemy,
            // mech or boss shots.
            EnemyBullet = Projectile("EnemyBullet", 0.2f, 0);
            var enemyBullet = Add<EnemyBullet>(EnemyBullet);
            enemyBullet.LightObject = Make("Light", EnemyBullet.transform);
            enemyBullet.LightObject.AddComponent<Light>();
            enemyBullet.BulletObject = Make("Model", EnemyBullet.transform);
            // The model gets a single material named EnemyBullet.
            enemyBullet.BulletObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = "EnemyBullet" } };
            enemyBullet.ParticleSystem = Make("Particles", EnemyBullet.transform).AddComponent<ParticleSystem>();

            MechBullet = Projectile("MechBullet", 0.2f, 0);
            Add<MechBullet>(MechBullet);
            MechRocket = Projectile("MechRocket", 0.3f, 0);
            var mechRocket = Add<MechRpgBullet>(MechRocket);
            mechRocket.NormalExplosion = Explosion;
            mechRocket.ToonExplosion = Toon;
            mechRocket.Spark = Spark;
            BossBullet = Projectile("BossBullet", 0.3f, 0);
            Add<BossBulletScript>(BossBullet).Spark = Spark;

            // The pickup's trigger is a unit box on the root. Box returns the collider, whose
            // gameObject is the pickup itself, so the whole pickup goes on Ignore Raycast.
            Pickup = Engine.Prefab("ItemPickup");
            Models(Add<ItemPickup>(Pickup));
            Box(Pickup, Vector3.one, true).gameObject.layer = IgnoreRaycast;
        }

        /// <summary>
        /// A negative layer means the Bullet layer. For example, Projectile("Grenade", 0.3f) gives
        /// a Bullet-layer object with a Rigidbody and a 0.3 trigger cube.
        /// </summary>
        GameObject Projectile(string name, float size, int layer = -1)
        {
            GameObject go = Engine.Prefab(name);
            go.layer = layer < 0 ? BulletLayer : layer;
            go.AddComponent<Rigidbody>();
            Box(go, new Vector3(size, size, size), true);
            return go;
        }

        /// <summary>
        /// Reads the fields, so it only works once Explosion, Toon and Spark are built.
        /// </summary>
        void Effects(BulletScript bullet)
        {
            bullet.NormalExplosion = Explosion;
            bullet.ToonExplosion = Toon;
            bullet.Spark = Spark;
        }
    }

    /// <summary>
    /// One hidden child model for each kind a pickup can be; its Start shows the one of its kind.
    /// </summary>
    static ItemPickup Models(ItemPickup pickup)
    {
        // GetFields() with no flags sees public fields only. Each GameObject field gets its own
        // inactive child named after it, so no model shows until ItemPickup turns one on.
        foreach (FieldInfo f in typeof(ItemPickup).GetFields())
        {
            if (f.FieldType == typeof(GameObject))
            {
                GameObject model = Make(f.Name, pickup.transform);
                model.SetActive(false);
                f.SetValue(pickup, model);
            }
        }
        return pickup;
    }
}

/// <summary>
/// Stands for an effect's particle system, which removes its object once it has played.
/// </summary>
public class ParticleLifetime : MonoBehaviour
{
    /// <summary>
    /// Lifetime in seconds, counted from Awake.
    /// </summary>
    public float seconds = 1f;

    /// <summary>
    /// Templates made by Engine.Prefab get no Awake, so only copies destroy themselves; the
    /// template stays for later copies.
    /// </summary>
    void Awake()
    {
        Destroy(gameObject, seconds);
    }
}
