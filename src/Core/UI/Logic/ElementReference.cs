/*
 * Finds named components below one UI element and manages the copies of its prefab made under it.
 * GetReference searches breadth first from the element itself, so the shallowest match wins.
 * Spawned copies live in a list that AddRuntimeElement fills and the destroy methods empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// One element of a panel: its transform, the references below it by name, and the runtime
    /// elements made from its prefab under it.
    /// </summary>
    [Serializable]
    public class ElementReference
    {
        [SerializeField] private RectTransform _transform;
        [SerializeField] private GameObject _prefab;
        /// <summary>
        /// Not serialized, so copies made at runtime are never saved with the panel.
        /// </summary>
        [NonSerialized] private List<RectTransform> _runtimeElements = new List<RectTransform>();

        public ElementReference(RectTransform p_transform, GameObject p_prefab = null)
        {
            _transform = p_transform;
            _prefab = p_prefab;
        }

        public RectTransform Transform => _transform;
        public IReadOnlyList<RectTransform> RuntimeElements => _runtimeElements;

        /// <summary>
        /// The component T of the nearest descendant named p_name, inactive ones included.
        /// </summary>
        public T GetReference<T>(string p_name)
        {
            // Level by level: the element, its children, then grandchildren; enumerating a
            // Transform yields inactive children too.
            var level = new List<Transform> { _transform };
            while (level.Count > 0)
            {
                foreach (Transform candidate in level.Where(x => x.name == p_name))
                {
                    T reference = candidate.GetComponent<T>();
                    // A transform with the right name but without T is skipped, and the search
                    // goes on.
                    if (reference != null)
                        return reference;
                }
                level = level.SelectMany(x => x.Cast<Transform>()).ToList();
            }
            // Reached only after the whole subtree has been searched.
            throw new KeyNotFoundException($"No {typeof(T).Name} named '{p_name}' under '{_transform.name}'.");
        }

        public GameObject AddRuntimeElement()
        {
            // Activated after parenting, so a prefab saved inactive still shows.
            GameObject element = UObject.Instantiate(_prefab, _transform);
            element.SetActive(true);
            // The cast needs the prefab's root to carry a RectTransform.
            _runtimeElements.Add((RectTransform) element.transform);
            return element;
        }

        public void DestroyRuntimeElement(RectTransform p_element)
        {
            _runtimeElements.Remove(p_element);
            UObject.Destroy(p_element.gameObject);
        }

        public void DestroyAllRuntimeElements()
        {
            // Iterates a copy because DestroyRuntimeElement removes each element from the list.
            foreach (RectTransform element in _runtimeElements.ToArray())
                DestroyRuntimeElement(element);
        }
    }
}
