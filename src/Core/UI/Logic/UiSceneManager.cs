/*
 * Turns every PanelReferences in the container's scene into a controller, keeping top panels in
 * _panels and every controller, sub-panels included, in _allPanels. InitializeElement finds the
 * top panels, and Build recurses through CollectChildren, so a panel's sub-panels are built and
 * stored in its base data before its own scheme runs. Start then takes three passes over
 * _allPanels, and TickElement and Dispose reach every controller. The container must be a
 * Component, or the cast in InitializeElement throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public interface IUiSceneManager
    {
        /// <summary>
        /// The scene's top panels that are active, sub-panels left out.
        /// </summary>
        List<PanelController> GetActivePanels();

        /// <summary>
        /// The panel of type T with that object name; an empty name takes the first of the type.
        /// </summary>
        T GetPanel<T>(string p_name) where T : PanelController;
    }

    /// <summary>
    /// Builds the controllers of the scene's panels, starts them, updates them every frame and
    /// shows those that open with the scene.
    /// </summary>
    public class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager, ILogicElement, IDisposable
    {
        /// <summary>
        /// Only panels with no PanelReferences above them; GetActivePanels reads these alone.
        /// </summary>
        private readonly List<PanelController> _panels = new List<PanelController>();
        /// <summary>
        /// Every controller in build order: children come before their parent, because Build adds a
        /// controller only after its sub-panels.
        /// </summary>
        private readonly List<PanelController> _allPanels = new List<PanelController>();

        public UiSceneManager(ISceneContainer p_container) : base(p_container) { }

        public void InitializeElement()
        {
            GameObject[] roots = ((Component) Container).gameObject.scene.GetRootGameObjects();
            // The true argument includes inactive objects, and sub-panels are listed here too,
            // which is why IsTopPanel filters them: each is built once, by its parent's Build.
            foreach (PanelReferences references in roots.SelectMany(x => x.GetComponentsInChildren<PanelReferences>(true)))
            {
                if (IsTopPanel(references))
                    _panels.Add(Build(references));
            }

            // Panels are hidden before any OnStart runs and shown only after every OnStart call,
            // so no ShowHidePanel call from here comes before a controller's OnStart.
            foreach (PanelController panel in _allPanels.Where(x => !x.PanelReferences.ShowOnStart))
                panel.HideAtStart();
            foreach (PanelController panel in _allPanels)
                panel.OnStart();
            foreach (PanelController panel in _allPanels.Where(x => x.PanelReferences.ShowOnStart))
                panel.ShowHidePanel(true, true);
        }

        public void TickElement()
        {
            // A copy is walked, so a change to _allPanels during an update doesn't break the loop.
            foreach (PanelController panel in _allPanels.ToArray())
                panel.OnUpdate();
        }

        public void Dispose()
        {
            foreach (PanelController panel in _allPanels)
                panel.OnDispose();
        }

        public List<PanelController> GetActivePanels() => _panels.Where(x => x.IsActive).ToList();

        /// <summary>
        /// OfType also matches subclasses of T, and the first match in build order wins, so with a
        /// null or empty name a sub-panel built before its parent is returned ahead of it.
        /// </summary>
        public T GetPanel<T>(string p_name) where T : PanelController =>
            _allPanels.OfType<T>().FirstOrDefault(x => string.IsNullOrEmpty(p_name) || x.Name == p_name);

        private static bool IsTopPanel(PanelReferences p_references)
        {
            // Any ancestor, not only the direct parent, makes this a sub-panel.
            for (Transform parent = p_references.transform.parent; parent != null; parent = parent.parent)
            {
                if (parent.GetComponent<PanelReferences>() != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sub-panels are built first, so the panel's controller gets them by their object names.
        /// </summary>
        private PanelController Build(PanelReferences p_references)
        {
            var baseData = new PanelControllerBaseData
            {
                SceneContainer = Container,
                PanelReferences = p_references,
                AdditionalPanelData = p_references.AdditionalPanelData,
                SubPanels = new Dictionary<string, PanelController>(),
                Tooltips = new Dictionary<string, Tooltip>()
            };
            CollectChildren(p_references.transform, ref baseData);
            // A null Scheme throws here; the scheme receives the dictionaries already filled.
            PanelController controller = p_references.Scheme.CreatePanelController(ref baseData);
            _allPanels.Add(controller);
            return controller;
        }

        /// <summary>
        /// Descends until it meets a sub-panel, whose own descendants go to that sub-panel's Build
        /// instead. A Tooltip under a plain child is still found. A repeated object name overwrites
        /// the earlier entry, so two children named Info leave only the second.
        /// </summary>
        private void CollectChildren(Transform p_transform, ref PanelControllerBaseData p_baseData)
        {
            foreach (Transform child in p_transform)
            {
                var subPanel = child.GetComponent<PanelReferences>();
                if (subPanel != null)
                {
                    p_baseData.SubPanels[child.name] = Build(subPanel);
                    continue;
                }
                var tooltip = child.GetComponent<Tooltip>();
                if (tooltip != null)
                    p_baseData.Tooltips[child.name] = tooltip;
                CollectChildren(child, ref p_baseData);
            }
        }
    }
}
