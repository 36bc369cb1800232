// Stand-in for the Unity engine: audio, animation, rendering and UI. They draw and play nothing;
// they keep the state that the scripts set, for a host or a test to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        /// <summary>
        /// This only sets the flag, so isPlaying stays true until Stop however long the clip is. In
        /// Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        internal string clipName;
        public float speed = 1f;

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetInteger(string name, int value) => _parameters[name] = value;

        /// <summary>
        /// Kept as a bool that stays set, readable with GetBool.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        /// <summary>
        /// The layerIndex argument is ignored. Every layer gives the same single clip named by
        /// clipName, or an empty array while clipName is null. Unity reports the clips of the given
        /// layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            clipName == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = clipName } } };

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animator)base.CloneFor(owner);
            copy._parameters = new Dictionary<string, object>(_parameters);
            return copy;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly HashSet<string> _keywords = new HashSet<string>();
        public Texture mainTexture;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool _instanced;

        /// <summary>
        /// The renderer's own copies of its materials, made on first use.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    _instanced = true;
                }
                return sharedMaterials;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                sharedMaterials = new[] { value };
                _instanced = true;
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Renderer)base.CloneFor(owner);
            copy._instanced = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        Color _startColor = Color.white;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public Color startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }
        }
    }

    public class RectTransform : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Slider : Behaviour
    {
        float _value;

        public float value
        {
            get => _value;
            // This always clamps to 0..1, since this stub has no minValue or maxValue and raises
            // no onValueChanged. Unity's Slider clamps to those bounds and raises that event.
            set => _value = Mathf.Clamp01(value);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize = 36f;
    }
}

namespace UnityEngine.Rendering
{
    public class ClampedFloatParameter
    {
        float _value;
        readonly float _min;
        readonly float _max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
        {
            _min = min;
            _max = max;
            this.value = value;
        }

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp(value, _min, _max);
        }
    }

    public class VolumeComponent
    {
        public bool active = true;
    }

    public class VolumeProfile
    {
        readonly List<VolumeComponent> _components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = _components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        /// <summary>
        /// A second component of the same type is added beside the first, and TryGet keeps
        /// returning the first. Unity throws when the profile already holds that type; the
        /// overrides argument is ignored here.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            var component = new T();
            _components.Add(component);
            return component;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = new VolumeProfile();
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class MotionBlur : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
}
