// Stand-in for the Unity engine: the engine's components and assets. No rendering, no physics simulation and no
// sound: renderers, materials, lines, meshes, textures, text, animation, audio and particles keep their values;
// the camera's projection and mesh raycasts are real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        internal Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
        internal Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        Material m_shared;
        bool m_ownMaterial;

        public Material sharedMaterial { get { return m_shared; } set { m_shared = value; m_ownMaterial = false; } }

        // As in Unity, the first read gives this renderer a copy of its own.
        public Material material
        {
            get
            {
                if (!m_ownMaterial && m_shared != null) m_shared = new Material(m_shared);
                m_ownMaterial = true;
                return m_shared;
            }
            set { m_shared = value; m_ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        Color m_start, m_end;
        float m_startWidth, m_endWidth;

        public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public void SetColors(Color start, Color end) { m_start = start; m_end = end; }
        public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The arrays are held as given here. Unity's vertices and triangles copy on get and set,
        /// and Unity rejects triangles that index past the vertices.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount { get { return vertices.Length; } }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Texture2D : Object
    {
        readonly int m_width, m_height;
        readonly Color m_fill;

        // A blank texture of one opaque colour.
        public Texture2D(int width, int height) { m_width = width; m_height = height; m_fill = Color.white; }

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }

        // Every pixel, and every coordinate outside clamped to one, has the one colour.
        public Color GetPixel(int x, int y) { return m_fill; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        internal string name;
        public float speed = 1;
        public WrapMode wrapMode;
        internal AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        string m_playing;

        internal override Component CloneComponent()
        {
            Animation copy = (Animation)base.CloneComponent();
            copy.m_states = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> s in m_states)
                copy.m_states[s.Key] = new AnimationState { name = s.Key, clip = s.Value.clip, speed = s.Value.speed, wrapMode = s.Value.wrapMode };
            return copy;
        }

        public AnimationState this[string name]
        {
            get { AnimationState s; return m_states.TryGetValue(name, out s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states[newName] = new AnimationState { name = newName, clip = clip };
        }

        public bool Play(string animation)
        {
            if (!m_states.ContainsKey(animation)) return false;
            m_playing = animation;
            return true;
        }

        public void Stop() { m_playing = null; }
        /// <summary>
        /// Nothing ends an animation here, so a clip stays playing until Stop or another Play; in
        /// Unity, a clip that is not looping stops at its end.
        /// </summary>
        public bool IsPlaying(string name) { return m_playing == name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop;

        // No sound: the play is noted for the host.
        public void Play()
        {
            Runtime.SoundsPlayed.Add(clip == null ? name : clip.name);
        }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public bool useWorldSpace;
        public Vector3 localVelocity;
        public Vector3 worldVelocity;
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public struct Bounds
    {
        internal Vector3 center;
        public Vector3 size;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Every collider but the capsule reports a zero-size box at the object's position here;
        /// Unity gives each collider's actual world bounds.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds { center = transform.position }; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                float d = 2 * radius, l = Math.Max(height, d);
                // The box follows the local axis and scale and ignores rotation; Unity's bounds
                // are world-aligned around the rotated capsule.
                Vector3 size = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
                Vector3 scale = new Vector3(1, 1, 1);
                for (Transform t = transform; t is not null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
                return new Bounds { center = transform.TransformPoint(center), size = Vector3.Scale(size, scale) };
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        internal Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        internal float distance;
        internal Collider collider;
    }

    public static class Physics
    {
        // The nearest hit among the mesh colliders whose object's layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Runtime.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                // Only mesh colliders are tested here, so capsules and other colliders are never
                // hit as they would be in Unity.
                foreach (MeshCollider mc in go.GetComponents<MeshCollider>())
                {
                    if (!mc.enabled || mc.sharedMesh == null) continue;
                    Vector3[] v = Array.ConvertAll(mc.sharedMesh.vertices, go.transform.TransformPoint);
                    int[] tri = mc.sharedMesh.triangles;
                    for (int i = 0; i + 2 < tri.Length; i += 3)
                    {
                        float t;
                        if (Intersect(ray, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]], out t) && t <= distance && (!found || t < hitInfo.distance))
                        {
                            found = true;
                            hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = mc };
                        }
                    }
                }
            }
            return found;
        }

        // Möller–Trumbore, both faces.
        static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            // Triangles are hit from either side here; Unity's default raycast misses a mesh
            // collider's back faces.
            t = 0;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-8f) return false;
            float inv = 1 / det;
            Vector3 s = ray.origin - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < -1e-5f || u > 1 + 1e-5f) return false;
            Vector3 q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(ray.direction, q) * inv;
            if (w < -1e-5f || u + w > 1 + 1e-5f) return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0;
        }
    }

    public class Camera : Behaviour
    {
        internal float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.SceneObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // The direction, in the camera's own frame, through a screen point, with z = 1.
        Vector3 Through(Vector3 screen)
        {
            float nx = 2 * screen.x / Screen.width - 1, ny = 2 * screen.y / Screen.height - 1;
            return new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 dir = transform.rotation * Through(position);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (Through(position) * position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * tanHalf * aspect) + 1) * 0.5f * Screen.width,
                (local.y / (local.z * tanHalf) + 1) * 0.5f * Screen.height, local.z);
        }
    }
}
