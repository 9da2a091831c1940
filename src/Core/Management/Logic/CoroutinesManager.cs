using System;
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    public interface ICoroutinesProjectManager
    {
        void StartCoroutine(IEnumerator p_routine, object p_owner);
    }

    public interface ICoroutinesSceneManager
    {
        void StartCoroutine(IEnumerator p_routine, object p_owner);
    }

    /// <summary>
    /// Runs coroutines frame by frame: a routine runs to its first yield at once, then goes on a
    /// frame after a null, or once a WaitUntil's condition holds.
    /// </summary>
    public abstract class CoroutinesManager<TContainer> : LogicManager<TContainer>, ILogicElement where TContainer : IContainer
    {
        private readonly List<IEnumerator> _routines = new List<IEnumerator>();

        protected CoroutinesManager(TContainer p_container) : base(p_container) { }

        public void StartCoroutine(IEnumerator p_routine, object p_owner)
        {
            if (Step(p_routine))
                _routines.Add(p_routine);
        }

        public void InitializeElement() { }

        public void TickElement()
        {
            foreach (IEnumerator routine in _routines.ToArray())
            {
                if (!Step(routine))
                    _routines.Remove(routine);
            }
        }

        /// <summary>
        /// False once the routine has ended; an exception is logged and ends it.
        /// </summary>
        private static bool Step(IEnumerator p_routine)
        {
            try
            {
                return p_routine.Current is WaitUntil wait && wait.keepWaiting || p_routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                return false;
            }
        }
    }

    public class CoroutinesProjectManager : CoroutinesManager<IProjectContainer>, ICoroutinesProjectManager
    {
        public CoroutinesProjectManager(IProjectContainer p_container) : base(p_container) { }
    }

    public class CoroutinesSceneManager : CoroutinesManager<ISceneContainer>, ICoroutinesSceneManager
    {
        public CoroutinesSceneManager(ISceneContainer p_container) : base(p_container) { }
    }
}
