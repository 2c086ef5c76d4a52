/*
 * A plain stand-in for the Unity engine's object model: objects that compare equal to null once
 * destroyed, game objects holding components, and behaviours with an enabled flag. MonoBehaviour's
 * Awake runs when it is added; PlayerLoop runs Start and Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Destruction takes effect at once here, unlike Unity, which defers it to the end of the
        /// frame. Only game objects take their children and components with them.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                PlayerLoop.Remove(gameObject);
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Components on inactive game objects are returned too, unlike Unity, whose
        /// FindObjectsOfType skips inactive objects by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component => PlayerLoop.Live().SelectMany(gameObject => gameObject.components.OfType<T>()).Where(component => !component.destroyed).ToArray();

        /// <summary>Keeps the object when the host clears the scene.</summary>
        public static void DontDestroyOnLoad(Object target) => PlayerLoop.Keep(target as GameObject);

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            PlayerLoop.Add(this);
            foreach (Type type in components.Where(type => !typeof(Transform).IsAssignableFrom(type)))
                AddComponent(type);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;

        public void SetActive(bool value) => active = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                PlayerLoop.Awake(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(component => !component.destroyed && type.IsInstanceOfType(component));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }
}
