// Stand-in for the Unity engine, not Unity's own code: the scene's objects and components that the
// app's scripts call, doing their plain work so those scripts run unchanged outside the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>
        /// Clones the object with its children and components. References that point inside the
        /// original point at the clone's own parts, [Serializable] plain objects are copied, and
        /// everything else is shared; Awake runs on the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in source.Tree()) {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
            GameObject clone = (GameObject)map[source];
            // Only the position is applied here; the rotation argument is ignored and the name is
            // copied unchanged, while Unity also applies the rotation and appends "(Clone)" to the
            // clone's name.
            clone.transform.position = position;
            Player.Add(clone);
            return (T)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map) {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map) {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is Object || (value.GetType().Attributes & TypeAttributes.Serializable) == 0) return value;
            object clone = RuntimeHelpers.GetUninitializedObject(value.GetType());
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        private bool active = true;
        public Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<RectTransform>();
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// This stub only sets the flag; Unity's SetActive also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            // Unity calls Awake at once on a component added to an active object; this stub runs
            // Awake only when Player loads or instantiates the object.
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The active object of that name in the loaded scene.</summary>
        public static GameObject Find(string name) {
            return Player.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal IEnumerable<GameObject> Tree() {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) {
            return Player.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position {
            // Adds only the parents' local positions, while Unity's position also applies the
            // parents' rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Keeps the world position, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform p) {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
            position = world;
        }

        public void SetSiblingIndex(int index) {
            parent.children.Remove(this);
            parent.children.Insert(Math.Min(index, parent.children.Count), this);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class Camera : Behaviour {
        public Color backgroundColor;

        /// <summary>The first camera in the loaded scene.</summary>
        public static Camera main { get { return Player.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
    }
}
