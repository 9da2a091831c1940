// Stand-in for the Unity engine's object model: UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform and RectTransform. Only the members the game calls, plus
// what the player loop (Engine.cs) needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>
        /// Clones the GameObject tree of the original under the parent (or into the scene being
        /// built or the active scene), remapping references that point inside the tree.
        /// </summary>
        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object
        {
            GameObject source = p_original as GameObject ?? ((Component) (object) p_original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            if (p_parent != null)
                clone.transform.SetParent(p_parent);
            else
                SceneManager.AddRoot(clone);
            Engine.Activate(clone);
            return (T) map[p_original];
        }

        public static T Instantiate<T>(T p_original) where T : Object => Instantiate(p_original, null);

        /// <summary>Destroys a GameObject (with its children) or a component at once.</summary>
        public static void Destroy(Object p_object)
        {
            switch (p_object)
            {
                case GameObject gameObject:
                    Engine.Deactivate(gameObject);
                    if (gameObject.transform.parent != null)
                        gameObject.transform.SetParent(null);
                    SceneManager.RemoveRoot(gameObject);
                    gameObject.Destroyed = true;
                    break;
                case Component component:
                    if (component is Behaviour behaviour)
                        Engine.Disable(behaviour);
                    component.gameObject.Components.Remove(component);
                    break;
            }
        }

        public static void DontDestroyOnLoad(Object p_object)
        {
            GameObject gameObject = p_object as GameObject ?? ((Component) p_object).gameObject;
            SceneManager.MoveToDontDestroyOnLoad(gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        [NonSerialized] internal SceneData Scene;
        [NonSerialized] internal bool Destroyed;
        private bool _activeSelf = true;

        /// <summary>A new object lands in the scene being built, else in the active scene.</summary>
        public GameObject(string p_name, params Type[] p_components)
        {
            name = p_name;
            AttachComponent(new RectTransform());
            SceneManager.AddRoot(this);
            foreach (Type type in p_components)
                AddComponent(type);
        }

        internal GameObject(string p_name, bool p_activeSelf)
        {
            name = p_name;
            _activeSelf = p_activeSelf;
        }

        public Transform transform => (Transform) Components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(Root.Scene);
        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;
        internal bool IsLive => !Destroyed && Root.Scene != null && Root.Scene.IsLoaded;

        public void SetActive(bool p_value)
        {
            if (_activeSelf == p_value)
                return;
            if (!p_value)
                Engine.Deactivate(this);
            _activeSelf = p_value;
            if (p_value)
                Engine.Activate(this);
        }

        internal void AttachComponent(Component p_component)
        {
            p_component.Owner = this;
            Components.Add(p_component);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type p_type)
        {
            var component = (Component) Activator.CreateInstance(p_type, true);
            AttachComponent(component);
            if (component is Behaviour behaviour && activeInHierarchy && IsLive)
                Engine.Enable(behaviour);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, p_includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject p_gameObject, List<T> p_found, bool p_includeInactive)
        {
            if (!p_includeInactive && !p_gameObject.activeInHierarchy)
                return;
            p_found.AddRange(p_gameObject.Components.OfType<T>());
            foreach (Transform child in p_gameObject.transform)
                Collect(child.gameObject, p_found, p_includeInactive);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject Owner;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;
        public override string name { get => Owner.name; set => Owner.name = value; }

        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T[] GetComponents<T>() => Owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => Owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        [NonSerialized] internal bool Awoken, Started, EnableCalled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (!gameObject.activeInHierarchy || !gameObject.IsLive)
                    return;
                if (value)
                    Engine.Enable(this);
                else
                    Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T) Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> Children = new List<Transform>();
        private Quaternion _rotation;

        public Transform parent => _parent;
        public int childCount => Children.Count;
        public Vector3 eulerAngles => _rotation.eulerAngles;
        public Quaternion rotation { set => _rotation = value; }

        public void SetParent(Transform p_parent)
        {
            if (_parent == null)
                SceneManager.RemoveRoot(gameObject);
            else
                _parent.Children.Remove(this);
            _parent = p_parent;
            p_parent?.Children.Add(this);
        }

        /// <summary>Finds a direct child by name; a path "a/b" walks down the children.</summary>
        public Transform Find(string p_name)
        {
            Transform current = this;
            foreach (string part in p_name.Split('/'))
            {
                current = current.Children.FirstOrDefault(x => x.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetSiblingIndex(int p_index)
        {
            if (_parent == null)
                return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Math.Clamp(p_index, 0, _parent.Children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Enumerates a copy of the children, so destroying them while looping is safe.</summary>
        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect { height = sizeDelta.y };
    }
}
