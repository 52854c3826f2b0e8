// Stand-in for Unity's assets and scene components that only hold data here: Sprite, Texture,
// Texture2D, Material, Font, AudioClip, AudioSource, Camera, Light, Renderer, ParticleSystem,
// Animator, Rigidbody, Collider and Physics, NavMesh and NavMeshAgent. No simulation, no rendering,
// no sound: AudioSource.Play just sets isPlaying, an agent never moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        Texture2D() : this(2, 2, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width;
            h = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }
        /// <summary>
        /// Apply does nothing here, as there is no GPU copy; in Unity it uploads the pixel changes
        /// so they show when the texture is drawn.
        /// </summary>
        public void Apply() { }
        // No image codec here: the pixels come back as raw RGB bytes.
        public byte[] EncodeToJPG() => pixels.SelectMany(c => { Color32 b = c; return new[] { b.r, b.g, b.b }; }).ToArray();
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect r;
        Sprite() { }
        /// <summary>
        /// The pivot is dropped here, unlike Unity, where the sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { tex = texture, r = rect, name = texture?.name ?? "" };
        /// <summary>
        /// pixelsPerUnit is ignored here; Unity's sprite keeps it as its pixelsPerUnit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
        public Texture2D texture => tex;
        public Rect rect => r;
        public Rect textureRect => r;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Material() { }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The offset is only stored here and changes nothing; in Unity it shifts where the texture
        /// is sampled when the material renders.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Font : Object
    {
        Font() { }
    }

    public class AudioClip : Object
    {
        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get => mat ?? (mat = (Material)Activator.CreateInstance(typeof(Material), true));
            set => mat = value;
        }
        /// <summary>
        /// material and sharedMaterial are one object here; in Unity, reading material gives the
        /// renderer its own copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get => material; set => mat = value; }
        /// <summary>
        /// materials always holds one element here; Unity's holds one per material slot of the
        /// renderer.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => mat = value.FirstOrDefault(); }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public void Play() => isPlaying = true;
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        internal string state;
        public void Play(string stateName) => state = stateName;
        public void StopPlayback() { }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints constraints { get; set; }
        // No physics simulation: forces move nothing.
        public void AddForce(Vector3 force) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Collider2D : Behaviour { }

    public static class Physics
    {
        // The enabled colliders on active objects whose position lies within the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        // No baked navigation mesh here: every point counts as on the mesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public Vector3 destination { get; set; }
        public bool isStopped { get; set; }
        // No path is walked here, so none remains: the agent counts as where it was sent (Unity's
        // remainingDistance is the rest of the path it walks).
        public float remainingDistance => 0f;
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
    }
}
