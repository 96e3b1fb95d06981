// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Transform and
// MonoBehaviour): the hierarchy the game's scripts look objects up in, and the calls Unity makes
// on behaviours. Unity is not on these machines; Engine plays its frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity, so a singleton whose object is
        /// gone is replaced by the next one.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null)
            {
                return ReferenceEquals(a, b) || (a ?? b).destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// A game object leaves the scene with its children and components, each behaviour told
        /// through OnDestroy; anything else is only marked as destroyed.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject is null)
            {
                obj.destroyed = true;
                return;
            }
            gameObject.transform.parent = null;
            GameObject.roots.Remove(gameObject);
            foreach (GameObject each in gameObject.Tree())
            {
                each.destroyed = true;
                each.components.ForEach(c => c.destroyed = true);
                each.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call("OnDestroy"));
            }
        }

        /// <summary>
        /// Keeps the root object of obj when a scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
            gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        /// <summary>
        /// A new object stands at the scene root until its transform is given a parent.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            this.transform = new Transform();
            this.transform.gameObject = this;
            this.components.Add(this.transform);
            roots.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return this.active; }
        }

        public bool activeInHierarchy
        {
            get { return this.active && (this.transform.parent is null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            this.active = value;
        }

        public T GetComponent<T>()
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// On an active object a behaviour's Awake runs at once, so the objects it looks up must
        /// exist before it is added.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            this.components.Add(component);
            if (this.activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Call("Awake");
            }
            return component;
        }

        /// <summary>
        /// The first active object of that name anywhere in the scene, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return roots.SelectMany(r => r.Tree()).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of this object that has one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in this.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(this.transform.children.SelectMany(c => c.gameObject.Tree()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Transform parent
        {
            get
            {
                return this.parentTransform;
            }
            set
            {
                if (this.parentTransform is null)
                {
                    GameObject.roots.Remove(this.gameObject);
                }
                else
                {
                    this.parentTransform.children.Remove(this);
                }
                this.parentTransform = value;
                if (value is null)
                {
                    GameObject.roots.Add(this.gameObject);
                }
                else
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>
        /// Follows an "a/b/c" path of child names, inactive ones included; a leading "/" starts at
        /// the root objects. Null when a name is missing.
        /// </summary>
        public Transform Find(string path)
        {
            IEnumerable<Transform> level = path.StartsWith("/") ? GameObject.roots.Select(r => r.transform) : this.children;
            Transform found = null;
            foreach (string part in path.TrimStart('/').Split('/'))
            {
                found = level.FirstOrDefault(t => t.gameObject.name == part);
                if (found is null)
                {
                    return null;
                }
                level = found.children;
            }
            return found;
        }

        public Transform FindChild(string path)
        {
            return this.Find(path);
        }
    }

    public class MonoBehaviour : Component
    {
        private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal bool started;

        /// <summary>
        /// Finds the coroutine by name, as Unity does, and runs it to its first yield at once.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = this.GetType().GetMethod(methodName, Methods);
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            Engine.Run(this, (System.Collections.IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null));
        }

        /// <summary>
        /// Calls the method of that name, with the value when it takes one, if the behaviour has it.
        /// </summary>
        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = this.GetType().GetMethod(methodName, Methods);
            if (method != null)
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }
}
