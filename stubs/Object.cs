// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): plain C# written from the game's calls. Host.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // Unity's null rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) {
            if (obj != null) Host.toDestroy.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        // There are no scene loads here, so every object already survives them.
        public static void DontDestroyOnLoad(Object target) { }

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays) {
            GameObject clone = original.CloneTree(parent);
            clone.name = original.name + "(Clone)";
            if (worldPositionStays) clone.transform.position = original.transform.position;
            Host.Wake(clone);
            return clone;
        }

        /// <summary>
        /// Gives the name alone; Unity's Object.ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return name; }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name = "GameObject", params Type[] components) {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(transform = rect ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (Type type in components) {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) Host.Propagate(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true)) {
                if (!require.type.IsAbstract && GetComponent(require.type) == null) AddComponent(require.type);
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy) Host.Activate(component);
            return component;
        }

        void Attach(Component component) {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>() {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform) {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Calls the named method on every MonoBehaviour of this object, as an animation event does.
        public void SendMessage(string methodName, object value = null) {
            foreach (Component c in components.ToArray()) Host.Send(c, methodName, value);
        }

        internal GameObject CloneTree(Transform parent) {
            GameObject clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clone.components.Clear();
            foreach (Component c in components) {
                Component copy = c.Clone();
                copy.awake = copy.started = false;
                clone.Attach(copy);
            }
            clone.transform = (Transform)clone.components[0];
            clone.transform.SetParent(parent, false);
            foreach (Transform child in transform) child.gameObject.CloneTree(clone.transform);
            return clone;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        internal bool awake, started;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        /// <summary>
        /// A shallow copy, so reference fields still point at the original's objects. Unity's
        /// Instantiate instead points references inside the copied hierarchy at their clones.
        /// </summary>
        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component {
        bool _enabled = true;

        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                if (awake && gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) return null; // Unity refuses on an inactive object
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            Host.coroutines.Add(coroutine);
            Host.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Host.invokes.Add(new Host.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }

    public sealed class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Positions without rotation: a child's world position is its parent's plus its local position
    // scaled by the parent's lossy scale.
    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } }

        public Vector3 lossyScale {
            get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position {
            get { return _parent is null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent is null ? value : Vector3.Divide(value - _parent.position, _parent.lossyScale); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays) {
            Vector3 world = position;
            if (_parent is object) _parent.children.Remove(this);
            _parent = newParent;
            if (newParent is object) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal override Component Clone() {
            Transform copy = (Transform)base.Clone();
            copy._parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        // The rect in local space, around the pivot.
        public Rect rect {
            // Anchors are not modelled, so the size is sizeDelta itself. In Unity that holds only
            // when the anchors meet at one point.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray) {
            Rect r = rect;
            Vector3 scale = lossyScale;
            fourCornersArray[0] = position + Vector3.Scale(scale, new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = position + Vector3.Scale(scale, new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = position + Vector3.Scale(scale, new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = position + Vector3.Scale(scale, new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
