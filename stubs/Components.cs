// Stand-in for the Unity engine's built-in components the game uses: camera, renderers and
// materials, audio, animator, particles, 2D physics parts, canvas group. They record what scripts do.
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        // The first active camera tagged MainCamera.
        public static Camera main {
            get {
                foreach (GameObject go in Host.objects) {
                    Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        // Viewport 0..1 across an orthographic view to world; z is a distance from the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position) {
            // Rotation is ignored and the view is always treated as orthographic, unlike Unity,
            // which uses the camera's full transform and projection.
            Vector3 centre = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(centre.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                centre.y + (position.y - 0.5f) * 2 * orthographicSize, centre.z + position.z);
        }
    }

    public class Material : Object {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector3> vectors = new Dictionary<int, Vector3>();

        public Material(string name) { this.name = name; }

        public Material(Material source) {
            name = source.name + " (Instance)";
            keywords.UnionWith(source.keywords);
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.vectors) vectors[p.Key] = p.Value;
        }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out float v) ? v : 0; }
        public void SetVector(int nameID, Vector3 value) { vectors[nameID] = value; }
        public Vector3 GetVector(int nameID) { return vectors.TryGetValue(nameID, out Vector3 v) ? v : Vector3.zero; }
    }

    public static class Shader {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material("Default") };
        bool ownsMaterial;

        public Material sharedMaterial {
            get { return sharedMaterials[0]; }
            set {
                sharedMaterials[0] = value;
                ownsMaterial = false;
            }
        }

        // The first read makes this renderer's own copy, so changes to it stay on this renderer.
        public Material material {
            get {
                if (!ownsMaterial) {
                    sharedMaterials[0] = new Material(sharedMaterials[0]);
                    ownsMaterial = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; }
        }

        // A copy of the array, as Unity documents: writing into it changes nothing here.
        public Material[] materials { get { return (Material[])sharedMaterials.Clone(); } }

        // Seen while its bounds (position and scale) overlap the main camera's view.
        public bool isVisible {
            get {
                // Only the main camera counts here, unlike Unity, where any camera, the scene view
                // included, can make a renderer visible.
                Camera camera = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || camera == null) return false;
                Vector3 offset = transform.position - camera.transform.position, size = transform.lossyScale;
                float halfHeight = camera.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
                return Mathf.Abs(offset.x) < halfWidth + Mathf.Abs(size.x) / 2 && Mathf.Abs(offset.y) < halfHeight + Mathf.Abs(size.y) / 2;
            }
        }

        internal override Component Clone() {
            Renderer copy = (Renderer)base.Clone();
            copy.sharedMaterials = materials;
            copy.ownsMaterial = false;
            return copy;
        }
    }

    public class SpriteRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object {
        public readonly float length;

        public AudioClip(string name, float length) {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public class Animator : Behaviour {
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    // Emitted particles die one after another over the second half of startLifetime.
    public class ParticleSystem : Component {
        public float startLifetime = 1;
        readonly List<float> deaths = new List<float>();

        public int particleCount {
            get {
                deaths.RemoveAll(t => t <= Time.time);
                return deaths.Count;
            }
        }

        public void Emit(int count) {
            for (int i = 1; i <= count; i++) deaths.Add(Time.time + startLifetime * (0.5f + 0.5f * i / count));
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D {
        public readonly GameObject gameObject;

        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }
}
