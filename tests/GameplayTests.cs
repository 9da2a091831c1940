/*
 * End-to-end tests that play the game with scripted clicks on named buttons, presses of input
 * actions and waits in simulated seconds, then check panels, time mode, cursor, input, loaded
 * scenes and posted sounds. They cover the loading hand-over, the HUD and its fader, the gameplay
 * menu, the player panels and a waiter that fires once the HUD is the only active panel.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Tutorial.Entrance.Logic;
using ElleLia.VF.UI.Logic;
using ElleLia.VF.UI.Presentation;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Read afresh on each access, so each assertion sees the current mode.
        /// </summary>
        private static TimeMode TimeMode => ProjectContainer.Instance.GetElement<ITimeProjectManager>().CurrentTimeMode;

        [Fact]
        public void LoadingScreen_ShowsATipLoadsTheGameWaitsForCompleteLoadingThenHandsOver()
        {
            Host.Game game = Play.Start(null, "click Start_Button", "wait 0.6", "click Start_Game_Button", "wait 0.45");
            Assert.Contains(game.Text("Tip_Title"), new[] { "Warmth", "Stores" });
            Assert.Equal("Loading_Screen_Village", game.Find("Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // 0.45 s after starting the game only the loading scene is up, with a tip and the
            // village background.
            Assert.Equal(new[] { "Loading" }, Play.LoadedScenes());

            game.Run("wait 0.5");
            // Half a second later gameplay has loaded beside it, yet input, the EventSystem and
            // time stay held until loading completes, even after two more seconds.
            Assert.Equal(new[] { "Loading", "Gameplay" }, Play.LoadedScenes());
            Assert.False(game.Scene<IInputSceneManager>("Gameplay").IsInputEnabled);
            Assert.False(game.Find("EventSystem").GetComponent<EventSystem>().enabled);
            Assert.Equal(TimeMode.WAIT, TimeMode);
            game.Run("wait 2");
            Assert.Contains("Loading", Play.LoadedScenes());
            Assert.InRange(game.Find("Press_To_Continue").GetComponent<CanvasGroup>().alpha, 0, 1);

            game.Run("press CompleteLoading", "wait 1");
            // Pressing CompleteLoading unloads the loading scene, lets time flow, starts the
            // tutorial, re-enables input and the EventSystem and posts the village ambience.
            Assert.Equal(new[] { "Gameplay" }, Play.LoadedScenes());
            Assert.Equal(TimeMode.FLOW, TimeMode);
            Assert.True(game.Scene<TutorialEntranceSceneManager>("Gameplay").IsPlaying);
            Assert.True(game.Scene<IInputSceneManager>("Gameplay").IsInputEnabled);
            Assert.True(game.Find("EventSystem").GetComponent<EventSystem>().enabled);
            Assert.Contains(AK.Wwise.Event.Posted, x => x.Name == "Ambience_Village");
        }

        [Fact]
        public void Hud_IsShownAtStartSetsTheReticleAndFadesWithCallbacks()
        {
            Host.Game game = Play.InGame();
            var hud = game.Panel<HUDPanelController>("Gameplay");
            Assert.True(hud.IsActive);
            hud.SetReticle(false);
            Assert.False(game.Find("Reticle")?.activeSelf ?? false);

            int calls = 0;
            hud.FadeOut(0.5f, () => calls++);
            game.Run("wait 0.25");
            // The fader's alpha runs opposite to the HUD: FadeOut takes it to 1 and FadeIn back to
            // 0, each over 0.5 s, and each callback runs once.
            Assert.InRange(hud.Fader.alpha, 0.2f, 0.8f);
            game.Run("wait 0.35");
            Assert.Equal(1, hud.Fader.alpha);
            hud.FadeIn(0.5f, () => calls++);
            game.Run("wait 0.6");
            Assert.Equal(0, hud.Fader.alpha);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void GameplayMenu_TogglesWithPauseAndDepthOfFieldContinuesOptionsAndMainMenu()
        {
            Host.Game game = Play.InGame();
            var menu = game.Panel<GameplayMenuUIController>("Gameplay");
            var hud = game.Panel<HUDPanelController>("Gameplay");
            var postProcessing = game.Scene<PostProcessingSceneManager>("Gameplay");

            // The second press comes while the opening fade runs and does not close the menu.
            game.Run("press ToggleGameplayMenu", "press ToggleGameplayMenu", "wait 0.6");
            Assert.True(menu.IsActive);
            Assert.False(hud.IsActive);
            Assert.Equal(TimeMode.Paused, TimeMode);
            Assert.True(Cursor.visible);
            // The open menu pauses time, shows the cursor and drops the depth-of-field focus
            // distance to 0.1; closing it sets 10 and RealTime.
            Assert.Equal(0.1f, postProcessing.FocusDistance, 3);

            game.Run("press ToggleGameplayMenu", "wait 0.6");
            Assert.False(menu.IsActive);
            Assert.True(hud.IsActive);
            Assert.Equal(TimeMode.RealTime, TimeMode);
            Assert.Equal(10f, postProcessing.FocusDistance, 3);

            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Options_Button", "wait 0.6");
            Assert.True(game.Panel<SubpanelUIController>("Gameplay", "Options_Panel (SubPanel)").IsActive);
            game.Run("click Continue_Button", "wait 0.6");
            Assert.False(menu.IsActive);
            Assert.False(game.Panel<SubpanelUIController>("Gameplay", "Options_Panel (SubPanel)").IsActive);

            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Menu_Button", "wait 0.5");
            // The menu button starts a HUD fade, midway at 0.5 s, and a second later only MainMenu
            // is loaded.
            Assert.InRange(hud.Fader.alpha, 0.3f, 0.7f);
            game.Run("wait 1");
            Assert.Equal(new[] { "MainMenu" }, Play.LoadedScenes());
        }

        [Fact]
        public void PlayerPanels_OpenSwitchSectionsSkipUnavailableRefuseToCloseThenClose()
        {
            Host.Game game = Play.InGame();
            var panels = game.Panel<PlayerPanelsUIController>("Gameplay");
            // Single throws unless exactly one subpanel is active, so each check also proves only
            // one section shows.
            string Shown() => panels.PlayerSubpanels.Single(x => x.IsActive).Name;

            game.Run("press TogglePlayerPanel", "wait 0.5");
            Assert.Equal(TimeMode.Paused, TimeMode);
            Assert.Equal("Settlers_Section (SubPanel)", Shown());

            game.Run("click Next Button", "wait 0.6");
            // Next goes from Settlers to Resources and then wraps back to Settlers.
            Assert.Equal("Resources_Section (SubPanel)", Shown());
            game.Run("click Next Button", "wait 0.6");
            Assert.Equal("Settlers_Section (SubPanel)", Shown());
            game.Run("click Back Button", "wait 0.6", "click Button#1", "wait 0.6");
            Assert.Equal("Settlers_Section (SubPanel)", Shown());
            // Two Next clicks, one Back and one Button#1 make four tab changes, each posting
            // UI_Tab once.
            Assert.Equal(4, AK.Wwise.Event.Posted.Count(x => x.Name == "UI_Tab"));

            bool canClose = false;
            // With one predicate true and the other false the toggle is refused, so every
            // OnCanBeClosed predicate must hold for the panel to close.
            panels.OnCanBeClosed += () => true;
            panels.OnCanBeClosed += () => canClose;
            game.Run("press TogglePlayerPanel", "wait 0.5");
            Assert.True(panels.IsActive);

            canClose = true;
            panels.Tooltips["Unavailable_In_Demo (Tooltip)"].gameObject.SetActive(true);
            game.Run("press TogglePlayerPanel", "wait 0.5");
            Assert.False(panels.IsActive);
            Assert.Equal(TimeMode.Play, TimeMode);
            // Closing resumes play, hides the demo tooltip shown just before and hides the cursor.
            Assert.False(panels.Tooltips["Unavailable_In_Demo (Tooltip)"].gameObject.activeSelf);
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void PanelActivationWait_CallsBackOnlyOnceTheHudIsTheOnlyActivePanel()
        {
            Host.Game game = Play.InGame();
            game.Run("press ToggleGameplayMenu", "wait 0.6");
            var waiter = new GameObject("Waiter").AddComponent<PanelActivationCoroutineController>();
            int calls = 0;
            waiter.OnReadyToBeActivated += () => calls++;

            // The menu opened above keeps the HUD from being the only active panel, so nothing
            // fires in 0.5 s; closing the menu fires the callback exactly once.
            waiter.WaitUntilReadyToBeActivated(game.Scene<IUiSceneManager>("Gameplay"), game.Scene<ICoroutinesSceneManager>("Gameplay"));
            game.Run("wait 0.5");
            Assert.Equal(0, calls);
            game.Run("press ToggleGameplayMenu", "wait 0.6");
            Assert.Equal(1, calls);
        }
    }
}
