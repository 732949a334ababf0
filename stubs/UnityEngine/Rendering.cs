// Stand-in for the Unity engine (not rebuilt): cameras, renderers, sprites, materials, 2D colliders and their
// hit tests, the animator and particles. Nothing is drawn: they hold what the game sets, and the camera maps
// between screen and world with a plain orthographic projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and no pixels are stored; Unity's Texture2D keeps its size
        /// and exposes it through width and height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        private Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is ignored, so bounds are always centred on the origin. In Unity the
            // sprite's bounds centre moves with the pivot given here.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture { get; set; }
        /// <summary>
        /// The shader argument is ignored.
        /// </summary>
        public Material(Shader shader) { }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetFloat(string property, float value) { floats[property] = value; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
    }

    public class Renderer : Component
    {
        private Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get { return mat ?? (mat = new Material((Shader)null) { name = name }); } }
        /// <summary>World bounds: a unit square at the transform, scaled by it, unless a subclass knows its size.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale)); } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void Clear() { }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override Vector3 LocalSize { get { return sprite != null ? sprite.bounds.size : Vector3.one; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;


        private float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            // Only position and orthographicSize count. Camera rotation, the projection mode and
            // the viewport rect are ignored, all of which Unity uses for these mappings.
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z + screen.z);
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// The offset is always zero here and cannot be set, unlike Unity's settable
        /// Collider2D.offset.
        /// </summary>
        public Vector2 offset { get; }
        /// <summary>
        /// Object rotation is ignored, so a rotated collider keeps an axis-aligned box of its
        /// unrotated size. Unity's bounds enclose the rotated shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(offset, transform.lossyScale), Vector3.Scale(LocalSize, transform.lossyScale)); } }
        internal virtual Vector3 LocalSize { get { SpriteRenderer r = GetComponent<SpriteRenderer>(); return r != null ? r.LocalSize : Vector3.one; } }
        public bool OverlapPoint(Vector2 point) { Bounds b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
    }
    public class BoxCollider2D : Collider2D
    {
        private Vector2? boxsize;
        public Vector2 size { get { return boxsize ?? (Vector2)base.LocalSize; } set { boxsize = value; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    /// <summary>Hit tests against the bounds of enabled 2D colliders on active objects, the nearest (lowest z) first.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        private static IEnumerable<Collider2D> Hits(Vector2 point, int mask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z);
        }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return Hits(point, layerMask).ToArray(); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Plays named states: each lasts <see cref="stateLength"/> seconds, then stays at its end (normalizedTime 1).</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state = "";
        private float statestart;
        private bool endsent;
        /// <summary>Animation events: the message sent to this object when the named state reaches its end (the clip's event).</summary>
        public readonly Dictionary<string, string> endEvents = new Dictionary<string, string>();
        /// <summary>
        /// Speed is fixed at 1 and cannot be set, unlike Unity's Animator.speed.
        /// </summary>
        public float speed { get; } = 1f;
        public float stateLength { get; } = 1f;
        public string CurrentState { get { return state; } }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime = 0f) { state = stateName; statestart = Time.time - normalizedTime * stateLength; endsent = false; }
        private void Update()
        {
            if (endsent || !endEvents.TryGetValue(state, out string message) || GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) return;
            endsent = true;
            gameObject.SendMessage(message);
        }
        /// <summary>The controller's transitions: setting the named bool true plays the named state.</summary>
        public readonly Dictionary<string, string> boolStates = new Dictionary<string, string>();
        public void SetBool(string name, bool value) { parameters[name] = value; if (value && boolStates.TryGetValue(name, out string next)) Play(next); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            // The time is clamped to 1. Unity's normalizedTime keeps growing past 1 as a state
            // runs on, its whole part counting the loops.
            float t = stateLength <= 0 ? 1f : Mathf.Clamp01((Time.time - statestart) * speed / stateLength);
            return new AnimatorStateInfo { normalizedTime = t };
        }
    }

    /// <summary>Plays for <see cref="duration"/> seconds (or until stopped, when looping); no particles are drawn.</summary>
    public class ParticleSystem : Behaviour
    {
        /// <summary>The engine's play-on-awake: a particle system plays when its object becomes active.</summary>
        private void OnEnable() { Play(); }
        private float started = -1f;
        private bool playing;
        public float duration { get; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return playing && (loop || Time.time - started < duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored, so child systems are not started, unlike Unity.
        /// </summary>
        public void Play(bool withChildren) { playing = true; started = Time.time; }
        public void Stop() { Stop(true); }
        /// <summary>
        /// withChildren is ignored here too, and particles simply stop.
        /// </summary>
        public void Stop(bool withChildren) { playing = false; }
        /// <summary>
        /// No particles are emitted; the count is ignored.
        /// </summary>
        public void Emit(int count) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = Color.white;
        public static float ambientIntensity { get; set; } = 1f;
    }
}
