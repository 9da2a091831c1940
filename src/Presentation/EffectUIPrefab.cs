/*
 * Holds the scheme asset that builds an EffectsUIController, the per-group settings that
 * controller fills in at runtime, and the icon components it pools. An EffectUIPrefab shows one
 * effect: Init binds a config and effect data and sets the icon and an optional symbol, and
 * Override swaps only the data. TimeEffectUIPrefab adds a fill image driven by a progress
 * condition of the effect.
 */
using System;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Pairs an effect's data (Item1) with the pooled icon showing it (Item2).
    /// </summary>
    public class EffectTuple : Tuple<IEffectData, EffectUIPrefab>
    {
        public EffectTuple(IEffectData p_item1, EffectUIPrefab p_item2) : base(p_item1, p_item2) { }
    }
    
    [CreateAssetMenu(menuName = "UI/Gameplay/Effects/Effects UI Panel Controller Scheme")]
    public class EffectsUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private string _objectGuid;
        [SerializeField] private EffectUIGroupData[] _groups;
        public EffectUIGroupData[] Groups { get => _groups; }

        /// <summary>
        /// Passes the asset's own group objects, so the Parent and Pool that the controller assigns
        /// are stored on them.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new EffectsUIController(ref p_baseData,
                _objectGuid,_groups);
        }
    }
    
    [Serializable]
    public class EffectUIGroupData
    {
        public string GroupName;
        /// <summary>
        /// Sets the pool size, so at most this many effects of the group are shown at once; the
        /// controller queues the rest.
        /// </summary>
        public int MaxEffectsDisplayed;
        public EffectUIPrefab Prefab = null;
        public EffectDefinitionSO[] GroupDefinitions;
        /// <summary>
        /// Set by EffectsUIController: Parent is the panel child named GroupName, and Pool holds
        /// MaxEffectsDisplayed instances created under it.
        /// </summary>
        [HideInInspector] public RectTransform Parent = null;
        [HideInInspector] public EffectUIPrefab[] Pool;

    }
    
    public class EffectUIPrefab : MonoBehaviour
    {
        [SerializeField] protected Image _icon = null;
        [SerializeField] protected Image _symbol = null;
        protected EffectUIConfigSO _config = null;
        protected IEffectData _data = null;
        
        public EffectUIConfigSO Config => _config;
        public IEffectData Data => _data;
        /// <summary>
        /// The controller sorts shown icons by this value in ascending order; the base value is 0.
        /// </summary>
        public virtual int Priority { get; protected set; } = 0;

        public virtual void Init(EffectUIConfigSO p_config, IEffectData p_data, Sprite p_symbol)
        {
            _config = p_config;
            _data = p_data;
            
            SetIcon();
            SetSymbol(p_symbol);
        }

        public virtual void Override(IEffectData p_data, Sprite p_symbol)
        {
            _data = p_data;
            SetIcon();
            SetSymbol(p_symbol);
        } 

        private void SetIcon()
        {
            // With different affection sprites, the affection type picks the plain, positive or
            // negative icon, and any other value throws.
            if(_config.HasDifferentAffectionSprites)
                _icon.sprite = _data.AffectionType switch
                {
                    AffectionType.NoAffection => _config.Icon,
                    AffectionType.SettlerPositiveAffection => _config.PositiveIcon,
                    AffectionType.SettlerNegativeAffection => _config.NegativeIcon,
                    _ => throw new ArgumentOutOfRangeException()
                };
            else
                _icon.sprite = _config.Icon;
        }

        private void SetSymbol(Sprite p_symbol)
        {
            _symbol.sprite = p_symbol;
            _symbol.enabled = p_symbol != null;
        }
    }
    
    public class TimeEffectUIPrefab : EffectUIPrefab
    {
        private IProgressCondition _progressCondition = null;
        /// <summary>
        /// Scales the fill from 0..1 to 0..10000; for example, a fill of 0.25 gives 2500, so icons
        /// sort by progress.
        /// </summary>
        public override int Priority { get => Mathf.RoundToInt(Fill.fillAmount * 10000); }

        public Image Fill = null;
        
        public override void Init(EffectUIConfigSO p_config, IEffectData p_data, Sprite p_symbol)
        {
            base.Init(p_config, p_data, p_symbol);
            Fill.sprite = _config.Icon;
            Subscribe();
        }

        public override void Override(IEffectData p_data, Sprite p_symbol)
        {
            Unsubscribe();
            base.Override(p_data, p_symbol);
            Fill.sprite = _config.Icon;
            Subscribe();
            // Sets the fill straight away; otherwise it would show the previous effect's progress
            // until the next OnProcess. Data without a progress condition keeps the fill it has.
            if (_progressCondition != null)
                UpdateFill();
        }

        private void Subscribe()
        {
            if (_data.Conditions == null || _data.Conditions.Length <= 0)
                return;

            // Only the first progress condition is tracked, because the loop stops at it.
            for (int i = 0; i < _data.Conditions.Length; i++)
            {
                if (_data.Conditions[i] is IProgressCondition progressCondition)
                {
                    _progressCondition = progressCondition;
                    
                    _progressCondition.OnProcess += UpdateFill;
                    // Once the condition is met the icon detaches itself and keeps showing its
                    // last fill value.
                    _progressCondition.OnMet += Unsubscribe;
                    break;
                }
            }
        }

        private void OnDestroy()
        {
            // A destroyed icon lets go of a condition that is still running.
            Unsubscribe();
        }

        private void UpdateFill()
        {
            Fill.fillAmount = _progressCondition.Progress;
        }

        /// <summary>
        /// Returns early when nothing is tracked, so this can run more than once, from OnMet,
        /// Override and OnDestroy.
        /// </summary>
        private void Unsubscribe()
        {
            if (_progressCondition == null)
                return;
            
            _progressCondition.OnProcess -= UpdateFill;
            _progressCondition.OnMet -= Unsubscribe;
            _progressCondition = null;
        }
    }
}
