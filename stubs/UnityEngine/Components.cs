// Stand-in for the Unity engine's built-in components and assets: Camera, renderers, materials, colliders,
// lights, audio, particles, TextMesh, RectTransform and Animator. They keep their state and do nothing else,
// but for Camera.main, the frustum data and the Animator's clips, which end with their animation event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        float? aspectValue;
        public float aspect { get { return aspectValue ?? (float)Screen.width / Screen.height; } set { aspectValue = value; } }

        /// <summary>The enabled Camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera")
                    .Select(g => g.GetComponents<Camera>().FirstOrDefault(c => c.enabled)).FirstOrDefault(c => c != null);
            }
        }
        /// <summary>
        /// The position is ignored: the ray always starts at the camera and points along its
        /// forward axis, while Unity casts it through that screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
    }

    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
    }

    public class Renderer : Behaviour
    {
        public Material[] sharedMaterials = { new Material() };
        bool ownMaterial;
        public Material sharedMaterial { get { return sharedMaterials.FirstOrDefault(); } set { sharedMaterials = new[] { value }; } }
        /// <summary>The first access gives this renderer its own copy, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterials.Length > 0)
                {
                    sharedMaterials = (Material[])sharedMaterials.Clone();
                    sharedMaterials[0] = new Material(sharedMaterials[0]);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterials = new[] { value }; ownMaterial = true; }
        }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        /// <summary>A box at the object's position, as large as its scale.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Behaviour { }
    public class MeshCollider : Collider { }
    public class BoxCollider : Collider { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>The clip plays on its own; nothing to hear here.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class ParticleSystem : Behaviour
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextMesh : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// This assumes a centered pivot and a size equal to sizeDelta, whereas Unity offsets the
        /// rect by the pivot and also derives its size from the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>A state's clip: its length, its tag and the animation event it fires at its end (scene data).</summary>
    public class AnimationClip : Object
    {
        public float length;
        public string tag = "";
        public string endEvent;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string name, tagName;
        public float normalizedTime { get; internal set; }
        public bool IsTag(string tag) { return tagName == tag; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public float speed = 1;
        /// <summary>The state that Play last started (null after Rebind), its time, the triggers set and the bools.</summary>
        public string CurrentState { get; private set; }
        public readonly List<string> Triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        float stateTime;
        bool eventFired;

        public void Play(string state)
        {
            CurrentState = state;
            stateTime = 0;
            eventFired = false;
        }
        /// <summary>
        /// Triggers pile up, duplicates included, until Rebind, whereas Unity clears a trigger once
        /// a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { Triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void Rebind() { CurrentState = null; bools.Clear(); Triggers.Clear(); }
        public void StopPlayback() { }

        AnimationClip Clip { get { return runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == CurrentState); } }

        /// <summary>
        /// The layer argument is ignored, so every layer reports the same state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimationClip c = Clip;
            return new AnimatorStateInfo { name = CurrentState, tagName = c?.tag ?? "", normalizedTime = c != null && c.length > 0 ? stateTime / c.length : 0 };
        }

        void Update()
        {
            AnimationClip c = Clip;
            if (c == null || eventFired) return;
            stateTime += Time.deltaTime * speed;
            if (stateTime + 1e-4f < c.length) return;
            eventFired = true;
            if (!string.IsNullOrEmpty(c.endEvent)) SendMessage(c.endEvent);
        }
    }
}
