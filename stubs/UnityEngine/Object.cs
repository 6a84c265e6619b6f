// Stand-in for Unity's object model. The scene is a plain list of the level's GameObjects; the
// host (the example or a test) creates them and sends the messages that Unity would send.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        /// <summary>
        /// Unity also destroys components and children and waits for the frame's end. This stub
        /// takes only a GameObject (a component throws on the cast) and removes it at once, leaving
        /// its children in the scene.
        /// </summary>
        public static void Destroy(Object obj) {
            GameObject gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
            GameObject.scene.Remove(gameObject);
        }
    }

    public class GameObject : Object {
        // the objects of the loaded level
        internal static readonly List<GameObject> scene = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();

        public string name;
        public string tag;
        public int layer;
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        internal bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        /// <summary>
        /// Unity calls Awake at once on a component added to an active object; this stub calls
        /// nothing, so the host sends Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type) {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>() {
            if (!activeInHierarchy)
                return default(T);
            return components.OfType<T>()
                .Concat(transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()))
                .FirstOrDefault(component => component != null);
        }

        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        // calls the named method, public or private, on each MonoBehaviour of an active object
        public void SendMessage(string methodName, object value = null) {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    // position is the world position; a child does not move with its parent here
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Transform parent { get; private set; }

        public void SetParent(Transform parent) {
            if (this.parent != null)
                this.parent.children.Remove(this);
            this.parent = parent;
            if (parent != null)
                parent.children.Add(this);
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
    }
}
