using System;
using System.Collections.Generic;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Elements looked up by type: the first element that is of the type asked for.
    /// </summary>
    public class ElementsCollection
    {
        private readonly List<object> _elements = new List<object>();

        public IReadOnlyList<object> Elements => _elements;

        public void AddElement(object p_element) => _elements.Add(p_element);

        /// <summary>
        /// Null when no element has the type, unless it is required: then it throws.
        /// </summary>
        public T GetElement<T>(bool p_required = false) where T : class
        {
            foreach (object element in _elements)
            {
                if (element is T found)
                    return found;
            }

            if (p_required)
                throw new InvalidOperationException($"No element of type {typeof(T).Name} in the container.");
            return null;
        }
    }
}
