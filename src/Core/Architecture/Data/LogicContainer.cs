using System;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Holds elements; initializes them once, then ticks them every frame until disposed.
    /// </summary>
    public abstract class LogicContainer : MonoBehaviour, IContainer
    {
        private readonly ElementsCollection _elements = new ElementsCollection();

        public bool IsInitialized { get; private set; }

        public T GetElement<T>(bool p_required = false) where T : class => _elements.GetElement<T>(p_required);

        public void AddElement(object p_element) => _elements.AddElement(p_element);

        protected void InitializeElements()
        {
            foreach (ILogicElement element in _elements.Elements.OfType<ILogicElement>().ToArray())
                element.InitializeElement();
            IsInitialized = true;
        }

        private void Update()
        {
            foreach (ILogicElement element in _elements.Elements.OfType<ILogicElement>().ToArray())
            {
                // An element may dispose the container while it ticks.
                if (!IsInitialized)
                    return;
                element.TickElement();
            }
        }

        /// <summary>
        /// Disposes the elements and stops ticking them.
        /// </summary>
        public void Dispose()
        {
            IsInitialized = false;
            foreach (IDisposable element in _elements.Elements.OfType<IDisposable>().ToArray())
                element.Dispose();
        }
    }
}
