// Stand-in for the Unity engine: the frame loop, time, input, cursor, application and scene
// loading, and the few host calls (class Engine) that run frames, set the input and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: build prefabs, set the input, run frames, call animation
    /// events and reset between runs. Errors thrown by scripts are kept in Errors, and the frame
    /// goes on, as in the engine.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> _delayed = new List<(Object, float)>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string _pendingScene;
        static bool _building;
        internal static string activeScene = "";

        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// An object kept out of the scene: it gets no Awake or Update and no find sees it, while
        /// its copies are ordinary scene objects.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            MarkPrefab(go);
            return go;
        }

        public static void Hold(KeyCode key, bool held = true) => Input.Hold(key, held);

        public static void Release(KeyCode key) => Input.Hold(key, false);

        /// <summary>
        /// What an axis reads on the next frame only.
        /// </summary>
        public static void Axis(string name, float value) => Input.SetAxis(name, value);

        /// <summary>
        /// Calls an animation event: the named method on every script of the object, with the
        /// event's string when the method takes one.
        /// </summary>
        public static void AnimationEvent(GameObject target, string method, string argument = "")
        {
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (!Send(mb, method, argument))
                {
                    Send(mb, method);
                }
            }
        }

        /// <summary>
        /// Every scene object of that name, active or not.
        /// </summary>
        public static GameObject[] FindAll(string name) => SceneObjects().Where(g => g.name == name).ToArray();

        /// <summary>
        /// Says which clip an animator is playing on layer 0.
        /// </summary>
        public static void PlayClip(Animator animator, string clipName) => animator.clipName = clipName;

        /// <summary>
        /// Runs one frame of the given length in seconds.
        /// </summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            Input.BeginFrame();
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            List<MonoBehaviour> behaviours = SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && !b.destroyed && !b.gameObject.destroyed && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }

            RunCoroutines();
            RunInvokes();
            AI.NavMeshAgent.Step();
            Physics.Step();

            foreach (var d in _delayed.Where(d => d.time <= Time.time).ToList())
            {
                _delayed.Remove(d);
                _destroyQueue.Add(d.obj);
            }
            ProcessDestroyQueue();
            if (_pendingScene != null)
            {
                LoadNow();
            }
        }

        /// <summary>
        /// Runs frames for the given span of time.
        /// </summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0f; t < seconds - frame * 0.5f; t += frame)
            {
                Frame(frame);
            }
        }

        /// <summary>
        /// Drops every object, the input and the time, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            _objects.Clear();
            _destroyQueue.Clear();
            _delayed.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _pendingScene = null;
            activeScene = "";
            Errors.Clear();
            QuitRequested = false;
            Time.time = Time.deltaTime = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Physics.contacts.Clear();
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static List<GameObject> SceneObjects() => _objects.Where(g => !g.destroyed).ToList();

        internal static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            _objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MarkPrefab(child.gameObject);
            }
        }

        internal static void SceneLoad(string name) => _pendingScene = name;

        /// <summary>
        /// Awake for every script of an active scene object and its active children that has not
        /// had it; held back while the host builds a scene.
        /// </summary>
        internal static void AwakeTree(GameObject go)
        {
            if (_building || go.isPrefab || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                AwakeTree(child.gameObject);
            }
        }

        static void LoadNow()
        {
            string name = _pendingScene;
            _pendingScene = null;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.persistent))
            {
                DestroyNow(go);
            }
            _coroutines.RemoveAll(c => c.owner.destroyed);
            activeScene = name;
            _building = true;
            try
            {
                SceneManager.RaiseLoaded(new Scene(name));
            }
            finally
            {
                _building = false;
            }
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null))
            {
                AwakeTree(go);
            }
            ProcessDestroyQueue();
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            foreach (Component c in map.Values.OfType<Component>())
            {
                Remap(c, map);
            }
            AwakeTree(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = c.CloneFor(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// References that point inside the copied hierarchy are pointed at the copies.
        /// </summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object copy))
                    {
                        f.SetValue(c, copy);
                    }
                    else if (value is Object[] array && f.FieldType.GetElementType() != null)
                    {
                        var mapped = Array.CreateInstance(f.FieldType.GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            mapped.SetValue(array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i], i);
                        }
                        f.SetValue(c, mapped);
                    }
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null)
            {
                return;
            }
            if (t > 0f)
            {
                _delayed.Add((obj, Time.time + t));
            }
            else
            {
                _destroyQueue.Add(obj);
            }
        }

        static void ProcessDestroyQueue()
        {
            while (_destroyQueue.Count > 0)
            {
                Object obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !(c is Transform) && !c.destroyed)
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        /// <summary>
        /// Destroys the object and its children, calling OnDestroy; their coroutines and Invokes
        /// stop with them.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken))
            {
                Send(mb, "OnDestroy");
            }
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.parent?.children.Remove(go.transform);
            _objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Step(co))
            {
                _coroutines.Add(co);
            }
            return co;
        }

        static bool Step(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                return false;
            }
            co.frame = Time.frameCount;
            co.realtime = co.routine.Current is WaitForSecondsRealtime;
            switch (co.routine.Current)
            {
                case WaitForSecondsRealtime w:
                    co.resumeTime = Time.unscaledTime + w.seconds;
                    break;
                case WaitForSeconds w:
                    co.resumeTime = Time.time + w.seconds;
                    break;
                // Any other yield, such as a nested coroutine or WaitUntil, simply resumes on the
                // next frame here. Unity instead waits for the nested coroutine to end or for the
                // condition to hold.
                default:
                    co.resumeTime = float.MinValue;
                    break;
            }
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(co);
                }
                else if (co.frame < Time.frameCount && (co.realtime ? Time.unscaledTime : Time.time) >= co.resumeTime - 1e-4f)
                {
                    try
                    {
                        if (!Step(co))
                        {
                            _coroutines.Remove(co);
                        }
                    }
                    catch (Exception e)
                    {
                        _coroutines.Remove(co);
                        Errors.Add(e);
                    }
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => _invokes.Add((owner, method, Time.time + time));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => _invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        static void RunInvokes()
        {
            foreach (var call in _invokes.Where(i => i.time <= Time.time).ToList())
            {
                _invokes.Remove(call);
                if (!call.owner.destroyed)
                {
                    Send(call.owner, call.method);
                }
            }
        }

        /// <summary>
        /// Calls a script's method by name, private ones too; false when it has none that takes
        /// these arguments.
        /// </summary>
        internal static bool Send(MonoBehaviour target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!_methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                }
                _methods[key] = m;
            }
            if (m == null || (args.Length == 1 && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])))
            {
                return false;
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
            }
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only these keys exist here, numbered from zero, unlike Unity's KeyCode, whose values follow
    /// character codes. Mouse0 to Mouse2 are still consecutive, as the mouse calls need.
    /// </summary>
    public enum KeyCode
    {
        None,
        Space,
        Escape,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        A,
        D,
        E,
        F,
        Q,
        S,
        W,
        LeftShift,
        LeftControl,
        Mouse0,
        Mouse1,
        Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static HashSet<KeyCode> _now = new HashSet<KeyCode>();
        static HashSet<KeyCode> _before = new HashSet<KeyCode>();
        static Dictionary<string, float> _axes = new Dictionary<string, float>();
        static Dictionary<string, float> _axesNow = new Dictionary<string, float>();

        internal static void Hold(KeyCode key, bool held)
        {
            if (held)
            {
                _held.Add(key);
            }
            else
            {
                _held.Remove(key);
            }
        }

        internal static void SetAxis(string name, float value) => _axes[name] = value;

        internal static void BeginFrame()
        {
            _before = _now;
            _now = new HashSet<KeyCode>(_held);
            _axesNow = _axes;
            _axes = new Dictionary<string, float>();
        }

        internal static void Reset()
        {
            _held.Clear();
            _now.Clear();
            _before.Clear();
            _axes.Clear();
            _axesNow.Clear();
        }

        public static bool GetKey(KeyCode key) => _now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _now.Contains(key) && !_before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_now.Contains(key) && _before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// "Jump" is the space key.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);

        /// <summary>
        /// Returns the host's value for this one frame, unsmoothed, or 0. Unity reads axes from
        /// devices through its input settings, with smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => _axesNow.TryGetValue(axisName, out float v) ? v : 0f;
    }

    public enum CursorMode
    {
        Auto
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        public static Texture2D texture;

        /// <summary>
        /// Only the texture is kept; the hotspot and mode are ignored here, while Unity uses them
        /// to place and draw the cursor.
        /// </summary>
        public static void SetCursor(Texture2D cursorTexture, Vector2 hotspot, CursorMode cursorMode) => texture = cursorTexture;
    }

    public static class Application
    {
        /// <summary>
        /// Here Quit only raises a flag for the host, where a built Unity player shuts down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This stub's Scene carries only a name, unlike Unity's, which also has a build index, a path
    /// and load state.
    /// </summary>
    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    /// <summary>
    /// Only Single exists here; Unity also offers Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>
        /// Raised when a load takes effect, so the host can build the scene's objects.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.SceneLoad(sceneName);

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
