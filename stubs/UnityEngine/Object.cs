// Stands in for the Unity engine: objects, game objects, components and transforms of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // Live scene objects only, in the order they were made.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Scene.objects.SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone(null);
        }

        // Runs OnDestroy and takes the object and its children out of the scene at once.
        public static void Destroy(GameObject obj)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
            {
                behaviour.Call("OnDestroy");
            }
            foreach (Transform child in obj.transform.Cast<Transform>().ToList())
            {
                Destroy(child.gameObject);
            }
            obj.transform.parent = null;
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            Scene.objects.Remove(obj);
        }

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Scene.objects.FirstOrDefault(go => go.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs a script's Awake as soon as the script is added; this stub runs no
            // message here, and Start waits for the next Scene.Frame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // A live copy with fresh components that take the public fields of the original's.
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.transform.parent = parent;
            foreach (Component c in components)
            {
                Component target = copy.transform;
                if (!(c is Transform))
                {
                    target = (Component)Activator.CreateInstance(c.GetType());
                    target.gameObject = copy;
                    copy.components.Add(target);
                }
                foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Values are copied as they are, so an array or list field is shared with the
                    // original, and a reference into the original's hierarchy still points there;
                    // Unity's Instantiate gives the copy its own serialized collections and remaps
                    // such references to the copy.
                    field.SetValue(target, field.GetValue(c));
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls one of the engine's messages (Start, Update, OnDestroy) when the script has it.
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    // Only position and scale: a child's position is its parent's plus its local position.
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Keeps the world position, as the engine does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = p;
            }
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }
}
