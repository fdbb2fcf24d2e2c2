/*
 * Stand-in for the Unity engine, which can't run here: a plain engine with no rendering and no
 * physics, holding only the members that the game's scripts call, with Unity's behaviour where
 * the scripts depend on it. This file: objects, game objects, components and transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a || !b) ? (!a && !b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        // Destruction happens at the end of the frame.
        public static void Destroy(Object o) { if (o) Host.destroyQueue.Add(o); }

        public static void DontDestroyOnLoad(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).dontDestroy = true;

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, live, dontDestroy;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            live = Host.loading == 0;
            Host.objects.Add(this);
            // Every game object gets a RectTransform here, while in Unity a new GameObject gets a
            // plain Transform.
            transform = new RectTransform();
            Host.Attach(this, transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Host.SetDefaults(c, 0);
            Host.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Depth first, on active objects only, as Unity does.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Renderer renderer => GetComponent<Renderer>();

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// position and localPosition are separate fields here, unlike Unity, where setting one
        /// updates the other through the parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub ignores worldPositionStays and changes no position on reparenting, unlike
        /// Unity, which with true recomputes the local values to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            Host.Refresh(gameObject);
        }

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) =>
            Host.StartCoroutine(this, (System.Collections.IEnumerator)Host.FindMethod(GetType(), methodName).Invoke(this, null), methodName);
        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Host.StopCoroutines(this, null);
    }
}
