/*
 * Shows the effects on one scene object as pooled icons split into groups; the object is found by
 * GUID at start. The constructor finds each group's parent, sizes its pool, and subscribes to the
 * effects manager's add, remove and override events and to the save manager's pre-load event.
 * OnStart clears each parent and fills the pools with inactive instances. An added effect takes a
 * free icon in its group or else waits in a queue, and a removal frees an icon and offers the
 * queue again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.UI.Data;
using JetBrains.Annotations;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace ElleLia.VF.UI.Presentation
{
    public partial class EffectsUIController : PanelController
    {
        private readonly EffectUIGroupData[] _groups;
        private readonly string _objGuid;
        /// <summary>
        /// Kept sorted by icon Priority after each add, override and removal; OrderEffects replaces
        /// the list with a sorted copy.
        /// </summary>
        private List<EffectTuple> _displayedEffects;
        /// <summary>
        /// Holds effects that found their group's pool full, in arrival order.
        /// </summary>
        private readonly Queue<EffectArgs> _effectsQueue;
        private readonly EffectsUIDatabaseSO _effectsUiDatabase;
        private readonly IEffectsSceneManager _effectsSceneManager;
        private readonly ISaveProjectManager _saveProjectManager;
        private GameObject _object;

        public EffectsUIController(ref PanelControllerBaseData p_baseData, string p_objGuid, EffectUIGroupData[] p_groups) : base(ref p_baseData)
        {
            _groups = p_groups;
            _objGuid = p_objGuid;

            _displayedEffects = new List<EffectTuple>();
            _effectsQueue = new Queue<EffectArgs> ();
            
            for (int i = 0; i < _groups.Length; i++)
            {
                // Transform.Find looks for a child by name or path, so each group needs a child
                // named GroupName under the panel.
                var transform = PanelReferences.PanelTransform.Find(_groups[i].GroupName);

                if (transform == null)
                {
                    // A missing child is only logged, and that group is left without a Parent or
                    // Pool.
                    Debug.LogError("No transform found for " + _groups[i].GroupName);
                }
                else
                {
                    _groups[i].Parent = transform as RectTransform;
                    _groups[i].Pool = new EffectUIPrefab[_groups[i].MaxEffectsDisplayed];
                }
            }
            
            _effectsUiDatabase = SceneContainer.Project.Databases.GetElement<EffectsUIDatabaseSO>(true);
            _effectsSceneManager = SceneContainer.GetElement<IEffectsSceneManager>(true);
            
            _effectsSceneManager.OnEffectAdded += AddEffectHandler;
            _effectsSceneManager.OnEffectRemoved += RemoveEffectHandler;
            _effectsSceneManager.OnEffectOverriden += OverrideEffectHandler;
            _saveProjectManager = SceneContainer.Project.GetElement<ISaveProjectManager>(true);
            _saveProjectManager.OnBeforeGameplayLoad += RemoveAllEffects;
        }

        #region OVERRIDES
        public override void OnStart()
        {
            var guidSceneManager = SceneContainer.GetElement<IGuidSceneManager>(true);
            
            _object = guidSceneManager.ResolveGuid(_objGuid);

            if (_object == null)
            {
                throw new NullReferenceException("Can't find object with GUID: ");
            }

            for (int i = 0; i < _groups.Length; i++)
            {
                // Existing children under each parent are destroyed; Destroy takes effect at the
                // end of the frame, so the new instances are created next to them until then.
                foreach (Transform child in _groups[i].Parent)
                {
                    UObject.Destroy(child.gameObject);
                }
                
                for (int j = 0; j < _groups[i].Pool.Length; j++)
                {
                    // Instances are parented to the group's transform and stay inactive until an
                    // effect takes them.
                    _groups[i].Pool[j] = UObject.Instantiate(_groups[i].Prefab, _groups[i].Parent);
                    _groups[i].Pool[j].gameObject.SetActive(false);
                }
            }
        }

        public override void OnDispose()
        {
            _saveProjectManager.OnBeforeGameplayLoad -= RemoveAllEffects;
        }

        #endregion
        
        #region PRIVATE METHODS

        private void AddEffectHandler(EffectArgs p_args)
        {
            // Only effects whose container is this panel's object are handled, here and in the
            // remove and override handlers.
            if (p_args.Data.Container != _object)
            {
                return;
            }
            var group = GetGroup(p_args.Controller.Definition);
            if (group == null)
            {
                Debug.Log("Effect with definition that is not handled by UI: " + p_args.Controller.Definition.ElementName);
                return;
            }

            // A group's pool holds MaxEffectsDisplayed icons, so one with no free icon is at its
            // limit; excess effects wait in a queue.
            if (GetInactiveFromPool(group) == null)
            {
                _effectsQueue.Enqueue(p_args);
                return;
            }

            // The controller holds the current data, which replaces the queued one on an override.
            CreateEffect(group, p_args.Controller.Data, p_args.Controller.Definition);
        }

        private void CreateEffect(EffectUIGroupData p_group, IEffectData p_data, IEffectDefinition p_definition)
        {
            // The config is looked up by the definition's ID; if there is none, the effect is
            // logged and dropped, not queued.
            var effectConfig = _effectsUiDatabase.GetConfig(p_definition.ElementID);

            if (effectConfig == null)
            {
                Debug.LogError("Null config for effect!");
                return;
            }

            // AddEffectHandler has just checked for a free icon, so one is found here.
            var pooledObject = GetInactiveFromPool(p_group);

            // No affection shows no symbol, positive and negative affection use the database's
            // icons, and any other value throws.
            var sprite = p_data.AffectionType switch
            {
                AffectionType.NoAffection => null,
                AffectionType.SettlerPositiveAffection => _effectsUiDatabase.PositiveIcon,
                AffectionType.SettlerNegativeAffection => _effectsUiDatabase.NegativeIcon,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            // Activating the icon marks its slot as taken, because GetInactiveFromPool looks only
            // for inactive instances.
            pooledObject.gameObject.SetActive(true);
            
            
            pooledObject.Init(effectConfig, p_data, sprite);

            // The tuple keeps the data given now; a later override updates the icon's data but not
            // Item1.
            var pair = new EffectTuple(p_data, pooledObject);
            _displayedEffects.Add(pair);
            OrderEffects();
        }

        private void RemoveEffectHandler(EffectArgs p_args)
        {
            if (p_args.Data.Container != _object)
            {
                return;
            }
            
            RemoveEffect(p_args.Controller.Definition);
        }

        
        /// <summary>
        /// Only the first shown icon with the same definition ID is removed; others with that ID
        /// stay. An effect not shown is removed from the queue instead.
        /// </summary>
        private void RemoveEffect(IEffectDefinition p_definition)
        {
            bool removed = false;
            for (int i = 0; i < _displayedEffects.Count; i++)
            {
                if (_displayedEffects[i].Item2.Config.Definition.ElementID.Value == p_definition.ElementID.Value)
                {
                    // Deactivating the icon returns it to its pool; it keeps its old data until it
                    // is reused.
                    _displayedEffects[i].Item2.gameObject.SetActive(false);
                    _displayedEffects.RemoveAt(i);
                    removed = true;
                    break;
                }
            }

            // Each queued effect is offered again in its turn, so one whose group now has room is
            // shown and the others keep their order in the queue.
            for (int i = _effectsQueue.Count; i > 0; i--)
            {
                // Counting down from the starting count visits each queued item once, even when
                // AddEffectHandler puts one back. For example, with three effects queued for a
                // group that freed one slot, the first is shown and the other two are queued again
                // in order.
                var args = _effectsQueue.Dequeue();
                // If no icon was removed, the first queued effect with this definition is dropped
                // instead; after a removal, matching queued effects are offered like any other.
                if (!removed && args.Controller.Definition.ElementID.Value == p_definition.ElementID.Value)
                {
                    removed = true;
                    continue;
                }
                AddEffectHandler(args);
            }
            OrderEffects();
        }
        
        private void OverrideEffectHandler(EffectArgs p_args)
        {
            if (p_args.Data.Container != _object)
            {
                return;
            }
            
            // Only the first shown icon with the same definition is updated; a queued effect takes
            // its new data when it is shown.
            for (int i = 0; i < _displayedEffects.Count; i++)
            {
                if (_displayedEffects[i].Item2.Config.Definition.ElementID.Value == p_args.Controller.Definition.ElementID.Value)
                {
                    var sprite = p_args.Data.AffectionType switch
                    {
                        AffectionType.NoAffection => null,
                        AffectionType.SettlerPositiveAffection => _effectsUiDatabase.PositiveIcon,
                        AffectionType.SettlerNegativeAffection => _effectsUiDatabase.NegativeIcon,
                        _ => throw new ArgumentOutOfRangeException()
                    };

                    _displayedEffects[i].Item2.Override(p_args.Data, sprite);
                    
                    OrderEffects();
                    break;
                }
            }
            
        }

        private void RemoveAllEffects()
        {
            // The queue is emptied first, so no waiting effect takes a freed place; the walk is
            // backwards because each removal shrinks the list.
            _effectsQueue.Clear();
            for (int i = _displayedEffects.Count - 1; i >= 0; i--)
            {
                // Each call removes exactly one icon, the first with that definition, which may
                // sit before i; the list shrinks by one each time, so i stays valid and every icon
                // goes.
                RemoveEffect(_displayedEffects[i].Item2.Config.Definition);
            }
        }

        private void OrderEffects()
        {
            // OrderBy is a stable ascending sort, so icons with equal Priority, such as base icons
            // at 0, keep the order they were added in.
            _displayedEffects = _displayedEffects.OrderBy(x => x.Item2.Priority).ToList();
        }

        [CanBeNull]
        private EffectUIGroupData GetGroup(IEffectDefinition p_definition)
        {
            for (int i = 0; i < _groups.Length; i++)
            {
                // The first group listing the definition's ElementID wins, so a definition listed
                // in two groups shows only in the earlier one.
                if (_groups[i].GroupDefinitions.Any(x => x.ElementID == p_definition.ElementID))
                {
                    return _groups[i];
                }
            }

            return null;
        }
        
        [CanBeNull]
        private EffectUIPrefab GetInactiveFromPool(EffectUIGroupData p_group)
        {
            for (int i = 0; i < p_group.Pool.Length; i++)
            {
                // An inactive instance is a free slot: icons are activated when shown and
                // deactivated when removed.
                if (!p_group.Pool[i].gameObject.activeSelf)
                {
                    return p_group.Pool[i];
                }
            }

            return null;
        }

        #endregion
    }
}
