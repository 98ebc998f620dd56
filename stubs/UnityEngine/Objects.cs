// A plain stand-in for the Unity engine: objects, components, behaviours, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool gone => false;

        static bool Dead(Object o) => (object)o == null || o.gone;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

        // Copies the hierarchy, pointing each reference into it at its copy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copies = new Dictionary<Object, Object>();
            foreach (GameObject o in original.Tree())
            {
                var copy = (GameObject)o.MemberwiseClone();
                copies[o] = copy;
                Engine.objects.Add(copy);
                foreach (Component c in o.components)
                    copies[c] = (Component)c.MemberwiseClone();
            }
            foreach (Object copy in copies.Values)
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        switch (f.GetValue(copy))
                        {
                            case Object value when copies.TryGetValue(value, out Object mapped):
                                f.SetValue(copy, mapped);
                                break;
                            case List<Component> list:
                                f.SetValue(copy, list.ConvertAll(c => (Component)copies[c]));
                                break;
                        }
            var clone = (GameObject)copies[original];
            clone.name += "(Clone)";
            // The clone is always made active, whereas Unity's clone of an inactive object stays
            // inactive.
            clone.active = true;
            clone.transform.parent = parent;
            clone.transform.SetPositionAndRotation(position, rotation);
            foreach (GameObject o in clone.Tree())
                o.Send("Awake");
            return clone;
        }

        /// <summary>
        /// This destroys at once rather than at the end of the frame as Unity does, and it sends no
        /// OnDestroy. For a component or any other non-GameObject it does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                foreach (GameObject o in gameObject.Tree())
                {
                    o.destroyed = true;
                    Engine.objects.Remove(o);
                }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool gone => destroyed;
        public Transform transform => GetComponent<Transform>();
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag. Unlike Unity, switching an object on sends no Awake or
        /// OnEnable, so a component added while its object was inactive never gets Awake.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        bool Under(GameObject root) => (object)this == root || transform.parent != null && transform.parent.gameObject.Under(root);
        internal List<GameObject> Tree() => Engine.objects.Where(o => o.Under(this)).ToList();

        internal void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                b.Send(message, args);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool gone => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    // A child keeps its offset from its parent; scale and rotation are not passed down.
    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                parentTransform = value;
                position = p;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Engine messages are found by name, public or private.
        internal void Send(string message, params object[] args)
        {
            if (enabled && gameObject.activeInHierarchy)
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            coroutine.Next();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Coroutine awaited;
        internal float wakeTime;
        internal int frame;
        internal bool done;

        /// <summary>
        /// Only a destroyed owner ends a coroutine here; Unity also stops coroutines when the
        /// owner's object is deactivated.
        /// </summary>
        internal bool Ready => !done && !owner.gone && frame != Engine.frame && Time.time >= wakeTime && (awaited == null || awaited.done);

        internal void Next()
        {
            frame = Engine.frame;
            done = !routine.MoveNext();
            // A yielded IEnumerator is not run as a nested coroutine as Unity would run it; like
            // any other yielded value, it just waits one frame.
            awaited = routine.Current as Coroutine;
            wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Not Unity's: the scene and the frame loop that Unity would run, one fixed step a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        public static List<GameObject> Live => objects.Where(o => o.activeInHierarchy).ToList();
        internal static List<T> Components<T>() => Live.SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            Physics2D.contacts.Clear();
            frame = 0;
            Time.time = 0;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)MathF.Round(seconds / Time.deltaTime); i > 0; i--)
                Step();
        }

        public static void Step()
        {
            Time.time = ++frame * Time.deltaTime;
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (!b.started && b.enabled)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (GameObject o in Live)
                o.Send("FixedUpdate");
            Physics2D.Simulate();
            foreach (GameObject o in Live)
                o.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready)
                    c.Next();
            coroutines.RemoveAll(c => c.done || c.owner.gone);
            foreach (Animator a in Components<Animator>())
                a.Advance();
        }
    }
}
