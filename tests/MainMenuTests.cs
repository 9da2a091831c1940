/*
 * Plays the main menu scene through the host's command runner and checks what the player sees: the
 * first fade, the version label, the disabled Continue button, sliding subpanels, scrolling
 * credits, exit and starting a new game. Each test starts a game with a fresh, empty data
 * directory, so no save exists and Continue has nothing to load. Timings in the wait commands are
 * picked to land either mid-animation or after an animation has finished.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class MainMenuTests
    {
        /// <summary>
        /// Casts to RectTransform because the tests read anchoredPosition, which is where the
        /// subpanel slide is seen.
        /// </summary>
        private static RectTransform Subpanels(Host.Game p_game) => (RectTransform) p_game.Find("Subpanels").transform;

        [Fact]
        public void MenuOpens_FadesInShowsVersionDisablesContinueShowsCursorInRealTime()
        {
            // After 1.2 seconds the opening fade is expected to be over, so the fader is either
            // inactive or gone.
            Host.Game game = Play.Start(null, "wait 1.2");

            Assert.False(game.Find("Initial_Fader")?.activeSelf ?? false);
            Assert.Equal(Application.version, game.Text("Version_Text"));
            Assert.False(game.Interactable("Continue_Button"));
            // Continue stays visible with grey text rather than hidden, because a fresh data
            // directory has no save to continue from.
            Assert.Equal(Color.gray, game.Find("Continue_Button").GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
            Assert.True(Cursor.visible);
            Assert.Equal(TimeMode.RealTime, ProjectContainer.Instance.GetElement<ITimeProjectManager>().CurrentTimeMode);
        }

        [Fact]
        public void SubpanelButtons_SlideTheirPanelInOutAndSwapAfterTheSlide()
        {
            Host.Game game = Play.Start(null, "click Options_Button", "wait 0.6");
            var options = game.Panel<SubpanelUIController>("MainMenu", "Options_Panel (SubPanel)");
            var load = game.Panel<LoadGameUIController>("MainMenu", "Load_Game_Panel (SubPanel)");
            Assert.True(options.IsActive);
            // The open position is x = 0. After closing, the strip sits at -480, compared to one
            // decimal place because the slide is interpolated.
            Assert.Equal(0, Subpanels(game).anchoredPosition.x);

            game.Run("click Options_Button", "wait 0.9");
            Assert.False(options.IsActive);
            Assert.Equal(-480, Subpanels(game).anchoredPosition.x, 1);

            // Options is clicked 0.3 seconds after Load Game opened. The old panel stays active
            // until the slide back finishes, so the swap is only seen after the further one-second
            // wait.
            game.Run("click LoadGame_Button", "wait 0.6", "click Options_Button", "wait 0.3");
            Assert.True(load.IsActive);
            Assert.False(options.IsActive);
            game.Run("wait 1");
            Assert.False(load.IsActive);
            Assert.True(options.IsActive);
            Assert.Equal(0, Subpanels(game).anchoredPosition.x);

            // Clicking a second button 0.2 seconds into the Options slide leaves Load Game as the
            // only active panel once everything settles.
            game.Run("click Options_Button", "wait 0.2", "click LoadGame_Button", "wait 1");
            Assert.False(options.IsActive);
            Assert.True(load.IsActive);
        }

        [Fact]
        public void Credits_WaitScrollAndCloseAtTheEndOrOnClosePanel()
        {
            Host.Game game = Play.Start(null, "click Credits_Button", "wait 0.5");
            var credits = game.Panel<CreditsPanelController>("MainMenu");
            var text = (RectTransform) game.Find("Credits").transform;
            Assert.True(credits.IsActive);
            // The credits text starts at y = -200, and scrolling only begins after a short delay.
            Assert.Equal(-200, text.anchoredPosition.y);

            game.Run("wait 1");
            Assert.True(text.anchoredPosition.y > -200);
            game.Run("wait 3");
            // Four seconds after opening, the scroll has reached its end and the panel has closed
            // by itself.
            Assert.False(credits.IsActive);

            game.Run("click Credits_Button", "wait 0.5", "press ClosePanel", "wait 0.3");
            Assert.False(credits.IsActive);
            // Closing early through ClosePanel puts the text back at or below its start position,
            // ready for the next opening.
            Assert.True(text.anchoredPosition.y <= -200);
        }

        [Fact]
        public void Exit_RaisesSaveOptionsAndQuits()
        {
            Host.Game game = Play.Start(null);
            bool saved = false;
            // Subscribes before the click, because OnSaveOptions is raised during the Exit click
            // and before the quit.
            game.Panel<MainMenuUIPanelController>("MainMenu").OnSaveOptions += () => saved = true;

            game.Run("click Exit_Button");

            Assert.True(saved);
            Assert.True(game.HasQuit);
        }

        [Fact]
        public void StartNewGame_OpensCompendiumThenFadesDisposesAndLoadsTheLoadingScene()
        {
            Host.Game game = Play.Start(null, "click Start_Button", "wait 0.6");
            Assert.True(game.Panel<CompendiumToggleUIController>("MainMenu").IsActive);
            var save = ProjectContainer.Instance.GetElement<ISaveProjectManager>();
            // Set to true first so the next assertion can show that starting a new game clears the
            // loaded flag.
            save.GameIsLoaded = true;
            var container = game.Find("SceneContext").GetComponent<SceneContainer>();

            game.Run("click Start_Game_Button", "wait 0.1");
            Assert.False(save.GameIsLoaded);
            // Only 0.1 seconds in, the fade is still running and MainMenu is still loaded.
            Assert.InRange(game.Find("Fader").GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
            Assert.Contains("MainMenu", Play.LoadedScenes());

            game.Run("wait 0.3");
            // After another 0.3 seconds the scene container has been disposed, and Loading has
            // replaced MainMenu.
            Assert.False(container.IsInitialized);
            Assert.Contains("Loading", Play.LoadedScenes());
            Assert.DoesNotContain("MainMenu", Play.LoadedScenes());
        }
    }
}
