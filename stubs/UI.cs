// Stand-in for Unity UI (UnityEngine.UI) and UnityEvent. A dirty graphic is rebuilt after
// LateUpdate: its OnPopulateMesh, then each enabled mesh effect's ModifyMesh, into its
// CanvasRenderer. Text builds one fixed-width quad per character, spaces included.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }
        public void RemoveListener(UnityAction call) { calls -= call; }
        public void Invoke() { if (calls != null) calls(); }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public struct UIVertex {
        public Vector3 position, normal, tangent;
        public Color32 color;
        public Vector2 uv0, uv1;
    }

    public class VertexHelper {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount { get { return vertices.Count; } }

        public void Clear() { vertices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
        /// <summary>
        /// Only the four vertices are kept; Unity's AddUIVertexQuad also adds the indices of two
        /// triangles, which this stub does not store.
        /// </summary>
        public void AddUIVertexQuad(UIVertex[] verts) { vertices.AddRange(verts.Take(4)); }

        internal UIVertex[] ToArray() { return vertices.ToArray(); }
    }

    public class CanvasRenderer : Component {
        float alpha = 1;

        // The vertices of the last built mesh.
        public UIVertex[] mesh { get; internal set; } = new UIVertex[0];

        public void SetAlpha(float alpha) { this.alpha = Mathf.Clamp01(alpha); }
        public float GetAlpha() { return alpha; }
    }

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour {
        internal static readonly List<Graphic> dirty = new List<Graphic>();
        Coroutine fade;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        protected virtual void Awake() { }

        protected virtual void OnEnable() { SetVerticesDirty(); }

        protected virtual void OnDisable() { canvasRenderer.mesh = new UIVertex[0]; }

        public virtual void SetVerticesDirty() {
            if (isActiveAndEnabled && !dirty.Contains(this)) dirty.Add(this);
        }

        // No layout controllers run here, so there is nothing to rebuild.
        public virtual void SetLayoutDirty() { }

        // A quad over the rect.
        protected virtual void OnPopulateMesh(VertexHelper vh) {
            vh.Clear();
            Rect r = rectTransform.rect;
            vh.AddUIVertexQuad(Quad(r.xMin, r.xMax, r.yMin, r.yMax));
        }

        internal static UIVertex[] Quad(float xMin, float xMax, float yMin, float yMax) {
            Color32 white = new Color32(255, 255, 255, 255);
            return new[] {
                new UIVertex { position = new Vector3(xMin, yMin, 0), color = white },
                new UIVertex { position = new Vector3(xMin, yMax, 0), color = white },
                new UIVertex { position = new Vector3(xMax, yMax, 0), color = white },
                new UIVertex { position = new Vector3(xMax, yMin, 0), color = white }
            };
        }

        /// <summary>
        /// ignoreTimeScale is never read; in Unity, true makes the fade run on unscaled time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
            StopCoroutine(fade);
            fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration));
        }

        IEnumerator Fade(float from, float to, float duration) {
            for (float t = 0; t < duration; t += Time.deltaTime) {
                canvasRenderer.SetAlpha(Mathf.LerpUnclamped(from, to, t / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(to);
        }

        internal static void RebuildDirty() {
            foreach (Graphic g in dirty.ToArray()) {
                dirty.Remove(g);
                if (g.destroyed || !g.isActiveAndEnabled) continue;
                VertexHelper vh = new VertexHelper();
                g.OnPopulateMesh(vh);
                foreach (BaseMeshEffect effect in g.gameObject.components.OfType<BaseMeshEffect>().ToArray()) {
                    if (effect.enabled) effect.ModifyMesh(vh);
                }
                g.canvasRenderer.mesh = vh.ToArray();
            }
        }
    }

    public class Image : Graphic { }

    public struct TextGenerationSettings { }

    public class TextGenerator {
        public const float CharWidth = 20;

        /// <summary>
        /// Counts 20 units per character whatever the font or settings, where Unity measures the
        /// glyphs.
        /// </summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings) { return str.Length * CharWidth; }
    }

    public class Text : Graphic {
        [SerializeField] protected string m_Text = "";
        readonly TextGenerator generator = new TextGenerator();

        public virtual string text {
            get { return m_Text; }
            set {
                if (m_Text == value) return;
                m_Text = value ?? "";
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TextGenerator cachedTextGeneratorForLayout { get { return generator; } }
        /// <summary>
        /// Fixed at 1, where Unity derives it from the canvas scale.
        /// </summary>
        public float pixelsPerUnit { get { return 1; } }

        public virtual float preferredWidth {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings(); }

        // Left to right from the rect's left edge, each character over the rect's height.
        protected override void OnPopulateMesh(VertexHelper toFill) {
            toFill.Clear();
            Rect r = rectTransform.rect;
            for (int i = 0; i < m_Text.Length; i++) {
                float x = r.xMin + i * TextGenerator.CharWidth;
                toFill.AddUIVertexQuad(Quad(x, x + TextGenerator.CharWidth, r.yMin, r.yMax));
            }
        }
    }

    public class Button : MonoBehaviour {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public abstract class BaseMeshEffect : MonoBehaviour {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected virtual void Awake() { }

        protected virtual void OnEnable() {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected virtual void OnDisable() {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
