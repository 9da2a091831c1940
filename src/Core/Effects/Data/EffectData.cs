using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Whom an effect favours: nobody, or the settlers for good or ill.
    /// </summary>
    public enum AffectionType
    {
        NoAffection,
        SettlerPositiveAffection,
        SettlerNegativeAffection
    }

    public interface IEffectDefinition
    {
        UintID ElementID { get; }
        string ElementName { get; }
    }

    [CreateAssetMenu(menuName = "Definitions/Effects/Effect Definition")]
    public class EffectDefinitionSO : DatabaseElementSO, IEffectDefinition { }

    /// <summary>
    /// A condition an effect waits on.
    /// </summary>
    public interface IEffectCondition
    {
    }

    /// <summary>
    /// A condition met over time: Progress goes from 0 to 1, OnProcess is raised while it runs and
    /// OnMet once at the end.
    /// </summary>
    public interface IProgressCondition : IEffectCondition
    {
        float Progress { get; }
        event Action OnProcess;
        event Action OnMet;
    }

    /// <summary>
    /// One effect on one object.
    /// </summary>
    public interface IEffectData
    {
        GameObject Container { get; }
        AffectionType AffectionType { get; }
        IEffectCondition[] Conditions { get; }
    }

    public class EffectData : IEffectData
    {
        public EffectData(GameObject p_container, AffectionType p_affectionType, params IEffectCondition[] p_conditions)
        {
            Container = p_container;
            AffectionType = p_affectionType;
            Conditions = p_conditions;
        }

        public GameObject Container { get; }
        public AffectionType AffectionType { get; }
        public IEffectCondition[] Conditions { get; }
    }

    /// <summary>
    /// Met after a duration in seconds of game time.
    /// </summary>
    public class TimedCondition : IProgressCondition
    {
        private readonly float _duration;
        private float _elapsed;

        public TimedCondition(float p_duration) => _duration = p_duration;

        public float Progress => _duration <= 0 ? 1 : Math.Min(_elapsed / _duration, 1);
        public bool IsMet { get; private set; }
        public event Action OnProcess;
        public event Action OnMet;

        public void Tick(float p_deltaTime)
        {
            if (IsMet)
                return;
            _elapsed += p_deltaTime;
            OnProcess?.Invoke();
            if (Progress < 1)
                return;
            IsMet = true;
            OnMet?.Invoke();
        }
    }
}
