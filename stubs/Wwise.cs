// Stand-in for the Wwise sound engine's AK.Wwise.Event: posting an event prints and records it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public class Event
    {
        /// <summary>Every event posted, with the object it was posted on.</summary>
        public static readonly List<(string Name, GameObject Target)> Posted = new List<(string, GameObject)>();

        [SerializeField] private string _name = string.Empty;

        public Event(string p_name) => _name = p_name;

        public void Post(GameObject p_gameObject)
        {
            Posted.Add((_name, p_gameObject));
            Debug.Write($"[sound] {_name} on {p_gameObject.name}");
        }
    }
}
