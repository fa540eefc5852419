// Stand-in for Unity's rendering and animation (Sprite, Texture, Shader, Material, Graphics, Camera, ParticleSystem, Animator, QualitySettings, Resources): nothing is drawn; what was asked is recorded so it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly List<string> _names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _names.Count;
                _names.Add(name);
                _ids[name] = id;
            }
            return id;
        }

        internal static string NameOf(int id) => id >= 0 && id < _names.Count ? _names[id] : "#" + id;
    }

    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, float> _floats;
        [NonSerialized] private Dictionary<string, Color> _colors;

        /// <summary>
        /// The shader argument is ignored, and the new material starts with no stored properties;
        /// in Unity, a material made from a shader takes that shader and its property defaults.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            if (source._floats != null) _floats = new Dictionary<string, float>(source._floats);
            if (source._colors != null) _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) => (_floats ??= new Dictionary<string, float>())[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
        public float GetFloat(string name) => _floats != null && _floats.TryGetValue(name, out float v) ? v : 0f;
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
        public void SetColor(string name, Color value) => (_colors ??= new Dictionary<string, Color>())[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
        public Color GetColor(string name) => _colors != null && _colors.TryGetValue(name, out Color v) ? v : default;
        public Color GetColor(int nameID) => GetColor(Shader.NameOf(nameID));
    }

    public static class Graphics
    {
        /// <summary>
        /// The body is empty, so nothing is copied into dest; in Unity, Blit renders source into
        /// dest through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Camera : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool _isPlaying;

        public bool isPlaying => _isPlaying;

        /// <summary>
        /// withChildren is ignored; in Unity, Play with it true also starts the child particle
        /// systems.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            _isPlaying = true;
        }

        public void Stop(bool withChildren = true) => _isPlaying = false;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private List<string> _played;
        [NonSerialized] private Dictionary<string, object> _parameters;

        public string LastPlayed => _played == null || _played.Count == 0 ? null : _played[_played.Count - 1];
        public IReadOnlyList<string> PlayedStates => _played ?? (IReadOnlyList<string>)Array.Empty<string>();

        /// <summary>
        /// The state name is only appended to the record, and layer and normalizedTime are ignored;
        /// in Unity, Play switches the animator into that state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            (_played ??= new List<string>()).Add(stateName);
        }

        public void SetTrigger(string name) => Set(name, true);
        public void ResetTrigger(string name) => Set(name, false);
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name) is float v ? v : 0f;

        private void Set(string name, object value) => (_parameters ??= new Dictionary<string, object>())[name] = value;
        private object Get(string name) => _parameters != null && _parameters.TryGetValue(name, out object v) ? v : null;
    }

    public static class QualitySettings
    {
        private static int _level;

        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => _level = index;

        internal static void ResetState() => _level = 0;
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded here; in Unity, this frees assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
