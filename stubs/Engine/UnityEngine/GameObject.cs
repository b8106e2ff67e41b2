// Stand-in for UnityEngine.GameObject, Component, Behaviour, Transform and RectTransform: the scene
// tree, components, activation (activeSelf/activeInHierarchy) and the lifecycle calls it causes.
// Positions are translation only (a parent's scale and rotation are not applied); every object's
// transform is a RectTransform, as on a UI canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            ChangeTree(this, () => active = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy)
                c.Activated();
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        // The object and its descendants, parents first.
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Tree())
                    yield return go;
        }

        // Runs a change that may alter activeInHierarchy below root, then sends the lifecycle calls.
        internal static void ChangeTree(GameObject root, Action change)
        {
            var before = root.Tree().Select(g => (g, g.activeInHierarchy)).ToList();
            change();
            foreach (var (g, was) in before)
            {
                if (g.destroyed || was == g.activeInHierarchy)
                    continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed || g.activeInHierarchy != !was)
                        continue;
                    if (was)
                        c.Deactivated();
                    else
                        c.Activated();
                }
            }
        }

        internal void DestroyTree()
        {
            if (destroyed)
                return;
            var tree = Tree().ToList();
            foreach (var g in tree)
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        c.Deactivated();
            foreach (var g in tree)
            {
                foreach (var c in g.components.ToArray())
                {
                    c.Destroyed();
                    c.destroyed = true;
                }
                g.destroyed = true;
                All.Remove(g);
            }
            transform.DetachFromParent();
        }
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go) { owner = go; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.Tree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }

        // Lifecycle hooks, overridden by Behaviour/MonoBehaviour.
        internal virtual void Activated() { }
        internal virtual void Deactivated() { }
        internal virtual void Destroyed() { }

        internal void DestroyComponent()
        {
            // Asking to destroy a Transform returns silently in this stub, unlike Unity, which
            // logs an error and keeps the component.
            if (destroyed || this is Transform)
                return;
            if (owner.activeInHierarchy)
                Deactivated();
            Destroyed();
            destroyed = true;
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                    return;
                isEnabled = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }

        internal virtual void EnabledChanged() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 local;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 position
        {
            get { return parentT is null ? local : parentT.position + local; }
            set { local = parentT is null ? value : value - parentT.position; }
        }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentT))
                return;
            var world = position;
            GameObject.ChangeTree(gameObject, () =>
            {
                DetachFromParent();
                parentT = parent;
                parent?.children.Add(this);
            });
            if (worldPositionStays)
                position = world;
        }

        internal void DetachFromParent()
        {
            parentT?.children.Remove(this);
            parentT = null;
        }

        /// <summary>
        /// A root object keeps its place in this stub, unlike Unity, which moves it to the end of
        /// the scene's root objects.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parentT is null)
                return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        /// <summary>
        /// The body is empty, so no size is stored or changed, unlike Unity, which sets the rect's
        /// size along that axis.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { }
    }
}
