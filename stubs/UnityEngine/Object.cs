// A plain stand-in for the Unity engine: objects, components, the hierarchy and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's objects, components, transform hierarchy and cloning, with each GameObject
    /// added to an engine list. The notes mark where destruction and transforms do other than
    /// Unity.
    /// </summary>
    public class Object
    {
        public string name;
        [NonSerialized] internal bool _destroyed;

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

        public static void Destroy(Object obj, float seconds = 0)
        {
            // Destroys at once, unlike Unity, which delays destruction until after the current
            // frame's update loop. A Transform is also removed like any other component, while
            // Unity refuses to destroy a Transform and logs an error.
            if(seconds > 0)
                Engine.DestroyLater(obj, seconds);
            else if(obj is GameObject)
                ((GameObject)obj).Kill();
            else if(obj is Component && obj)
            {
                ((Component)obj)._gameObject._components.Remove((Component)obj);
                obj._destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefab;
        public int layer;

        public GameObject(string name) : this(name, true) {}
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if(withTransform)
                AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            if(value)
                Engine.Wake(this);
        }

        /// <summary>A RectTransform takes the place of the Transform; RequireComponent adds what it names.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            foreach(RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
                if(!_components.Any(c => r.type.IsInstanceOfType(c)))
                    typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(r.type).Invoke(this, null);
            T component = new T();
            component._gameObject = this;
            if(component is RectTransform)
                _components[0] = component;
            else
                _components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : Component { return _components.OfType<T>().FirstOrDefault(); }

        internal void Kill()
        {
            if(_destroyed)
                return;
            foreach(Transform child in transform._children.ToArray())
                child.gameObject.Kill();
            transform.parent = null;
            foreach(Component c in _components)
                c._destroyed = true;
            _destroyed = true;
            Engine.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        [NonSerialized] internal bool _awake, _started;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() where T : Component
        {
            if(!_gameObject.activeInHierarchy)
                return null;
            return GetComponent<T>() ?? transform._children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Behaviour : Component {}

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke() { Engine.Invokes.RemoveAll(i => i.owner == this); }
    }

    public class Transform : Component
    {
        [NonSerialized] Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Keeps the world pose, as the engine does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if(_parent != null)
                    _parent._children.Remove(this);
                _parent = value;
                if(value != null)
                    value._children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 position
        {
            // Combines only the parent's position and rotation, because this stub has no scale,
            // while Unity also applies each parent's scale.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
            set { rotation = Quaternion.LookRotation(value); }
        }
    }

    public class RectTransform : Transform
    {
        public void SetParent(Transform parent) { this.parent = parent; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class SerializeField : Attribute {}
    public class RPC : Attribute {}
}
