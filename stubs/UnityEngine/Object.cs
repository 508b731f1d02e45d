// Stand-in for the Unity engine (a host program, not rebuilt here): objects, components and
// behaviours. Destroy is deferred to the end of the frame, and a destroyed object compares equal
// to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.keepOnLoad = true;
        }

        /// <summary>
        /// Only a GameObject can be copied here; Unity also takes a component and returns its copy,
        /// while this throws for one. The copy gets new components of the same types with their
        /// default field values rather than the original's values as in Unity, and new transforms
        /// at the origin.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            if (go == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject copy = go.CopyTree(null);
            copy.name = go.name + "(Clone)";
            return copy;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool inScene;
        private bool active = true;
        private Transform ownTransform;

        public GameObject(string name) : this(name, true)
        {
        }

        // A prefab (inScene false) is not part of the scene until it is instantiated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            if (inScene)
                Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go && go.activeInHierarchy && go.name == name)
                    return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene && c is MonoBehaviour)
                Engine.Awaken((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                    return (T)c;
            }
            return null;
        }

        internal GameObject CopyTree(Transform parent)
        {
            GameObject copy = new GameObject(name, true);
            copy.transform.parent = parent;
            foreach (Component c in components)
            {
                if (!(c is Transform))
                    copy.AddComponent(c.GetType());
            }
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set
            {
                if (gameObject != null)
                    gameObject.name = value;
                else
                    base.name = value;
            }
        }

        public Transform transform { get { return gameObject.transform; } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject == null ? null : gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke(this, methodName, Engine.time + time));
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(p => p.target == this && p.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        private Vector3 euler;
        private Quaternion rot = Quaternion.identity;

        /// <summary>
        /// A plain field: unlike Unity, moving a parent does not move its children here.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Quaternion rotation
        {
            get { return rot; }
            set { rot = value; }
        }

        /// <summary>
        /// Setting rotation leaves this as it was, so it gives back only the last value set here;
        /// Unity works it out from the current rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return euler; }
            set
            {
                euler = value;
                rot = Quaternion.Euler(value);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        /// <summary>
        /// Matches a direct child's exact name only; Unity's Transform.Find also takes a path such
        /// as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                if (child.gameObject.name == name)
                    return child;
            }
            return null;
        }
    }
}
