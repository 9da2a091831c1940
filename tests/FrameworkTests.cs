/*
 * Unit tests for the core pieces the UI builds on: a scene container's element lifecycle, input
 * layouts gated by enable state and predicates, coroutines stepped by a scene manager, panel show
 * and hide around a fade, and an element reference that clones a prefab into a list. Helper
 * classes record the calls made on them, and NewSceneContainer builds the container inside
 * Play.OneScene so later frames drive it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Being constructed with the container is enough for the container to find it, as the
        /// GetElement assertion shows.
        /// </summary>
        private class Counter : LogicManager<ISceneContainer>, ILogicElement, IDisposable
        {
            public int Initialized, Ticks, Disposed;
            public Counter(ISceneContainer p_container) : base(p_container) { }
            public void InitializeElement() => Initialized++;
            public void TickElement() => Ticks++;
            public void Dispose() => Disposed++;
        }

        private class RecordingPanel : PanelController
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Hooks and OnSetActive append to one list, so the test can check their order.
            /// </summary>
            public RecordingPanel(ref PanelControllerBaseData p_data) : base(ref p_data) => OnSetActive += x => Calls.Add("OnSetActive " + x);
            public override void PreActivationLogic() => Calls.Add("PreActivation");
            public override void ActivationLogic() => Calls.Add("Activation");
            public override void PreDeactivationLogic() => Calls.Add("PreDeactivation");
            public override void DeactivationLogic() => Calls.Add("Deactivation");
        }

        private static SceneContainer NewSceneContainer(Action<SceneContainer> p_elements = null)
        {
            SceneContainer container = null;
            Play.OneScene(() =>
            {
                container = new GameObject("Context").AddComponent<SceneContainer>();
                p_elements?.Invoke(container);
            });
            return container;
        }

        [Fact]
        public void SceneContainer_InitializesOnceTicksEveryFrameAndStopsWhenDisposed()
        {
            Counter counter = null;
            SceneContainer container = NewSceneContainer(x => counter = new Counter(x));
            Play.Frames(0.1f);
            // Ticks are sampled before Dispose, so the later equality shows no tick ran after it.
            int ticks = counter.Ticks;

            container.Dispose();
            Play.Frames(0.1f);

            Assert.Equal(1, counter.Initialized);
            Assert.Equal(3, ticks);
            Assert.Equal(ticks, counter.Ticks);
            Assert.Equal(1, counter.Disposed);
            // Passing true makes a missing element throw InvalidOperationException, while without
            // it a missing element gives null.
            Assert.Same(counter, container.GetElement<Counter>(true));
            Assert.Null(container.GetElement<IUiSceneManager>());
            Assert.Throws<InvalidOperationException>(() => container.GetElement<IUiSceneManager>(true));
        }

        [Fact]
        public void Input_GameplayLayoutActsOnlyWhileEnabledAndUiLayoutAlsoWhileAPredicateHolds()
        {
            var input = new InputSceneManager(NewSceneContainer());
            int menu = 0, close = 0;
            bool panelOpen = false;
            input.TogglePanelsInputLayout.ToggleGameplayMenu.OnPerformed += () => menu++;
            input.UiInputLayout.ClosePanel.OnPerformed += () => close++;
            // One predicate returns false and the other follows panelOpen; the UI layout still
            // acts once panelOpen is true, so one true predicate is enough.
            input.EnableUiInput += () => false;
            input.EnableUiInput += () => panelOpen;

            // With input disabled, ToggleGameplayMenu never counts and ClosePanel counts only once
            // panelOpen is true; after EnableInput the toggle counts, so each counter ends at 1.
            input.DisableInput();
            input.PerformAction("ToggleGameplayMenu");
            input.PerformAction("ClosePanel");
            panelOpen = true;
            input.PerformAction("ToggleGameplayMenu");
            input.PerformAction("ClosePanel");
            input.EnableInput();
            input.PerformAction("ToggleGameplayMenu");

            Assert.Equal(1, menu);
            Assert.Equal(1, close);
        }

        [Fact]
        public void Coroutines_RunToTheFirstYieldAtOnceThenFrameByFrameAndWaitUntilItsCondition()
        {
            var coroutines = new CoroutinesSceneManager(NewSceneContainer());
            var steps = new List<string>();
            bool ready = false;
            IEnumerator Routine()
            {
                steps.Add("start");
                yield return null;
                steps.Add("next frame");
                yield return new WaitUntil(() => ready);
                steps.Add("ready");
            }

            // StartCoroutine runs the body up to its first yield at once, so start is recorded
            // before any frame.
            coroutines.StartCoroutine(Routine(), this);
            Assert.Equal(new[] { "start" }, steps);
            // 0.2 s of frames passes the null yield but stops at WaitUntil while ready is false.
            Play.Frames(0.2f);
            Assert.Equal(new[] { "start", "next frame" }, steps);
            ready = true;
            Engine.Frame(0.05f);
            Assert.Equal(new[] { "start", "next frame", "ready" }, steps);
        }

        [Fact]
        public void ShowHidePanel_RunsItsLogicAroundTheFadeIgnoresRepeatsAndForceActsAtOnce()
        {
            SceneContainer container = NewSceneContainer();
            var root = new GameObject("Panel").AddComponent<PanelReferences>();
            var data = new PanelControllerBaseData { SceneContainer = container, PanelReferences = root, AdditionalPanelData = root.AdditionalPanelData };
            var panel = new RecordingPanel(ref data);

            panel.ShowHidePanel(true, 0.2f);
            // The second call comes while the fade runs and is ignored: the tween stays and Calls
            // gets one PreActivation.
            panel.ShowHidePanel(true);
            Assert.NotNull(panel.CurrentTween);
            Assert.False(panel.IsActive);
            // IsActive turns true and CurrentTween clears only once the 0.2 s fade ends.
            Play.Frames(0.25f);
            Assert.True(panel.IsActive);
            Assert.Null(panel.CurrentTween);

            panel.ShowHidePanel(false, 0.2f);
            // The forced hide ends the running hide fade at once, leaving the panel, its
            // GameObject and its alpha hidden without a wait, with the deactivation logic run
            // once.
            panel.ShowHidePanel(false, true);

            Assert.False(panel.IsActive);
            Assert.False(root.gameObject.activeSelf);
            Assert.Equal(0, root.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(new[] { "PreActivation", "Activation", "OnSetActive True", "PreDeactivation", "Deactivation", "OnSetActive False" }, panel.Calls);
        }

        [Fact]
        public void ElementReference_FindsNamedDescendantsAndClonesItsPrefabWithInnerReferences()
        {
            SceneContainer container = NewSceneContainer();
            var list = (RectTransform) new GameObject("List").transform;
            list.SetParent(container.transform);
            var prefab = new GameObject("Slot");
            var slot = prefab.AddComponent<NewSaveSlotUiReference>();
            var input = new GameObject("Input").AddComponent<TMPro.TMP_InputField>();
            input.transform.SetParent(prefab.transform);
            slot.Set("_saveNameInput", input);
            // The prefab's component points at the prefab's own Input child; each clone must point
            // at its own copy.
            var element = new ElementReference(list, prefab);

            GameObject first = element.AddRuntimeElement();
            element.AddRuntimeElement();
            // Text set on the prefab after cloning must not reach the clones, as the first clone's
            // empty text shows.
            input.text = "prefab only";

            Assert.Equal(2, list.childCount);
            Assert.NotSame(input, first.GetComponent<NewSaveSlotUiReference>().SaveNameInput);
            Assert.Same(first.transform.Find("Input").GetComponent<TMPro.TMP_InputField>(), first.GetComponent<NewSaveSlotUiReference>().SaveNameInput);
            Assert.Equal("", first.GetComponent<NewSaveSlotUiReference>().SaveNameInput.text);
            // With two clones, lookup by name gives the first clone's component, and an unknown
            // name throws KeyNotFoundException.
            Assert.Same(first.GetComponent<NewSaveSlotUiReference>().SaveNameInput, element.GetReference<TMPro.TMP_InputField>("Input"));
            Assert.Throws<KeyNotFoundException>(() => element.GetReference<TMPro.TMP_InputField>("Missing"));

            // Destroying the clones empties both the list's children and RuntimeElements.
            element.DestroyAllRuntimeElements();
            Assert.Equal(0, list.childCount);
            Assert.Empty(element.RuntimeElements);
        }
    }
}
