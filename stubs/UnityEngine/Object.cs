// Stand-in for Unity: objects, game objects, components and transforms. Only what the scripts and
// the host call; lifecycle messages are sent by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each new game object in Engine.objects, with its Transform as component 0, and leaves
    /// lifecycle work to Engine. Instantiate and AddComponent build objects and then let Engine
    /// awaken what is pending, and Destroy only queues the object. SetActive sends OnEnable or
    /// OnDisable to the part of the subtree whose active state changed. Transforms carry position
    /// and scale only, and a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Engine.building++;
            GameObject clone = Clone(source, parent, "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.building--;
            Engine.AwakePending();
            return original is GameObject ? (T)(object)clone : (T)(object)clone.GetComponent(original.GetType());
        }

        static GameObject Clone(GameObject source, Transform parent, string suffix)
        {
            var clone = new GameObject(source.name + suffix) { tag = source.tag, layer = source.layer };
            clone.active = source.active;
            clone.transform.parent = parent;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => c is not Transform))
            {
                // The fields below are copied as they stand, unlike Unity: a list or array stays
                // shared with the original, and a reference to an object inside the copied
                // hierarchy still points into the original, not into the clone.
                Component copy = clone.Add(c.GetType());
                // Serialized fields (public or [SerializeField]) are copied, as the engine does.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            f.SetValue(copy, f.GetValue(c));
            }
            foreach (Transform child in source.transform.children.ToList())
                Clone(child.gameObject, clone.transform, "");
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, isPrefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Add(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy && !isPrefab)
            {
                if (value)
                {
                    foreach (GameObject go in transform.Subtree().Where(g => g.activeInHierarchy).ToList())
                        Engine.Send(go, "OnEnable");
                    Engine.AwakePending();
                }
                else
                {
                    active = true;
                    List<GameObject> leaving = transform.Subtree().Where(g => g.activeInHierarchy).ToList();
                    active = false;
                    leaving.ForEach(g => Engine.Send(g, "OnDisable"));
                }
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Add(typeof(T));
            Engine.AwakePending();
            return c;
        }

        internal Component Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // Look-ups see active objects of the scenes only, never prefabs.
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that no live object has gives null here, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: unlike Unity, setting it sends no OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.Resume(co);
            return co;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The world position stays, as with the engine's default.
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform root => parent == null ? this : parent.root;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 up => rotation * Vector3.up;

        // Rotations in the scenes are the identity, so a child is placed by its parent's position and scale.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, d = value - parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        // A direct child by name, active or not.
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        internal IEnumerable<GameObject> Subtree() => children.SelectMany(c => c.Subtree()).Prepend(gameObject);
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
