// Stand-in for the Unity engine: animation, audio, cameras, renderers, particles and input keep the values set on
// them and draw, play or simulate nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>The last state that Play or CrossFade asked for.</summary>
        public string currentState { get; private set; }
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void CrossFade(string stateName, float duration) { currentState = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays set until ResetTrigger or Rebind, whereas in Unity a transition that
        /// consumes a trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetLayerWeight(int layer, float weight) { layerWeights[layer] = weight; }
        /// <summary>
        /// A layer with no weight set reads 0 here, the base layer included, while Unity's base
        /// layer always has weight 1.
        /// </summary>
        public float GetLayerWeight(int layer) { return layerWeights.TryGetValue(layer, out var w) ? w : 0f; }
        public void Rebind() { parameters.Clear(); }
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { public float length { get; set; } }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object { public float length { get; set; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        /// <summary>The clips played, in order (nothing is heard).</summary>
        public List<AudioClip> played { get; } = new List<AudioClip>();
        public void Play() { isPlaying = true; played.Add(clip); }
        /// <summary>
        /// Plays at once and ignores the delay, where Unity waits that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { played.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { played.Add(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled); } }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// No projection is done: the camera-local x and y are added to the screen centre with one
        /// world unit as one pixel, and fieldOfView and orthographic are ignored; at 1280 by 720, a
        /// point 2 units right and 5 ahead of an unscaled camera gives (642, 360, 5).
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { var l = transform.InverseTransformPoint(p); return new Vector3(Screen.width / 2f + l.x, Screen.height / 2f + l.y, l.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z)); }
        /// <summary>
        /// Every ray points along the camera's forward axis, so rays do not fan out as Unity's
        /// perspective rays do.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
    }

    public class Light : Behaviour { public float intensity { get; set; } = 1f; public Color color { get; set; } = Color.white; }

    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" }; }
    }
    public class TextAsset : Object
    {
        public TextAsset() { text = ""; }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        /// <summary>
        /// Copies only name, color, mainTexture and shader, so values set under other names through
        /// SetFloat, SetColor or SetTexture are not carried over, whereas Unity copies every
        /// property.
        /// </summary>
        public Material(Material source) { if (source != null) { name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader; } }
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public void SetColor(string name, Color value) { properties[name] = value; if (name == "_Color") color = value; }
        public Color GetColor(string name) { return name == "_Color" ? color : properties.TryGetValue(name, out var v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetTexture(string name, Texture value) { properties[name] = value; if (name == "_MainTex") mainTexture = value; }
        public Texture GetTexture(string name) { return name == "_MainTex" ? mainTexture : properties.TryGetValue(name, out var v) ? v as Texture : null; }
        /// <summary>
        /// Always true, while Unity answers from the shader's property list.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class Mesh : Object { public Vector3[] vertices { get; set; } = new Vector3[0]; }
    public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        /// <summary>
        /// Shared and per-renderer accessors give the same object, whereas Unity's material getter
        /// gives this renderer its own copy the first time it is read.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// A box at the transform's position sized by its lossyScale, as for a unit cube; Unity
        /// uses the world box of the actual mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }
        /// <summary>
        /// Returns the colour of the key nearest in time, with no blending and alpha keys ignored;
        /// Unity interpolates between keys.
        /// </summary>
        public Color Evaluate(float t) { return colorKeys.Length == 0 ? Color.white : colorKeys.OrderBy(k => Math.Abs(k.time - t)).First().color; }
    }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; } = new Keyframe[0];
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Straight-line interpolation between the sorted keys, where Unity uses the keys'
        /// tangents; keys (0, 0) and (2, 10) give 2.5 at t = 0.5.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            var k = keys.OrderBy(x => x.time).ToArray();
            if (t <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time) return Mathf.Lerp(k[i - 1].value, k[i].value, Mathf.InverseLerp(k[i - 1].time, k[i].time, t));
            return k[k.Length - 1].value;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
    }
    public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }

    public class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        public Gradient colorGradient { get; set; } = new Gradient();
        public int positionCount { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 p) { points[index] = p; }
        public Vector3 GetPosition(int index) { return points.TryGetValue(index, out var p) ? p : Vector3.zero; }
    }
    public class TrailRenderer : Renderer { public float time { get; set; } public bool emitting { get; set; } = true; public void Clear() { } }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value; } }
            public float simulationSpeed { get { return system.simulationSpeed; } set { system.simulationSpeed = value; } }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value; } }
            public int burstCount { get { return system.burstCount; } set { system.burstCount = value; } }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }

        internal float duration = 1f, simulationSpeed = 1f;
        internal bool loop, emissionEnabled = true;
        internal int burstCount;
        internal MinMaxGradient startColor = Color.white;
        internal MinMaxCurve startSize = 1f, startLifetime = 1f, startSpeed = 1f, rate = 10f;
        public MainModule main { get { return new MainModule { system = this }; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool isEmitting { get { return isPlaying; } }
        /// <summary>
        /// No particles exist here: the count is always 0, Emit and Clear do nothing, and IsAlive
        /// depends on isPlaying alone, where Unity also counts live particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public bool IsAlive() { return isPlaying; }
        /// <summary>Particle collisions are messages the host sends with the events it lists here.</summary>
        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            if (pendingCollisions.TryGetValue(other, out var list)) events.AddRange(list);
            return events.Count;
        }
        internal readonly Dictionary<GameObject, List<ParticleCollisionEvent>> pendingCollisions = new Dictionary<GameObject, List<ParticleCollisionEvent>>();
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 velocity { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0 = 323, Mouse1 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public float deltaTime { get; set; }
    }

    /// <summary>Holds what the host sets: keys and buttons held or pressed this frame, axes, mouse and touches.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        internal static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get { return touchList; } }
        public static int touchCount { get { return touchList.Length; } }
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 acceleration { get; internal set; }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// Returns the same value as GetAxis; in Unity, GetAxis smooths keyboard and joystick input
        /// while GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetButton(string name) { return GetAxis(name) != 0f; }
        /// <summary>
        /// True on every frame the axis is non-zero, not only on the frame the button goes down as
        /// in Unity.
        /// </summary>
        public static bool GetButtonDown(string name) { return GetAxis(name) != 0f; }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mouseHeld.Clear(); mouseDown.Clear(); mouseUp.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
