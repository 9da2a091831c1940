using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using UnityEngine;

namespace ElleLia.Core.Effects.Logic
{
    /// <summary>
    /// An effect of one definition on one object; its data changes when it is overridden.
    /// </summary>
    public class EffectController
    {
        public EffectController(IEffectDefinition p_definition, IEffectData p_data)
        {
            Definition = p_definition;
            Data = p_data;
        }

        public IEffectDefinition Definition { get; }
        public IEffectData Data { get; internal set; }
    }

    public class EffectArgs
    {
        public EffectArgs(IEffectData p_data, EffectController p_controller)
        {
            Data = p_data;
            Controller = p_controller;
        }

        public IEffectData Data { get; }
        public EffectController Controller { get; }
    }

    public interface IEffectsSceneManager
    {
        event Action<EffectArgs> OnEffectAdded, OnEffectRemoved, OnEffectOverriden;
    }

    /// <summary>
    /// Holds the effects on the scene's objects, one a definition an object, and ticks their timed
    /// conditions.
    /// </summary>
    public class EffectsSceneManager : LogicManager<ISceneContainer>, IEffectsSceneManager, ILogicElement
    {
        private readonly List<EffectController> _effects = new List<EffectController>();

        public event Action<EffectArgs> OnEffectAdded, OnEffectRemoved, OnEffectOverriden;

        public EffectsSceneManager(ISceneContainer p_container) : base(p_container) { }

        /// <summary>
        /// Adds the effect, or overrides the data of the one of that definition on the object.
        /// </summary>
        public void AddEffect(IEffectDefinition p_definition, IEffectData p_data)
        {
            EffectController controller = Find(p_definition, p_data.Container);
            if (controller != null)
            {
                controller.Data = p_data;
                OnEffectOverriden?.Invoke(new EffectArgs(p_data, controller));
                return;
            }

            controller = new EffectController(p_definition, p_data);
            _effects.Add(controller);
            OnEffectAdded?.Invoke(new EffectArgs(p_data, controller));
        }

        /// <summary>
        /// False when the object has no effect of that definition.
        /// </summary>
        public bool RemoveEffect(IEffectDefinition p_definition, GameObject p_container)
        {
            EffectController controller = Find(p_definition, p_container);
            if (controller == null)
                return false;
            _effects.Remove(controller);
            OnEffectRemoved?.Invoke(new EffectArgs(controller.Data, controller));
            return true;
        }

        public void InitializeElement() { }

        public void TickElement()
        {
            foreach (TimedCondition condition in _effects.SelectMany(x => x.Data.Conditions).OfType<TimedCondition>().ToArray())
                condition.Tick(UnityEngine.Time.deltaTime);
        }

        private EffectController Find(IEffectDefinition p_definition, GameObject p_container) =>
            _effects.FirstOrDefault(x => x.Definition.ElementID == p_definition.ElementID && x.Data.Container == p_container);
    }
}
