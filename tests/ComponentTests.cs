/*
 * Checks small UI components one by one, from button, text, link and hover behaviour to the
 * version label, the main menu's opening fade and the effects UI database. Tests fill private
 * serialized fields by name with Set, then call a component directly or build it in Play.OneScene
 * and advance simulated time with Play.Frames, some reading records kept by stubs.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.VF.UI.Data;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void ResetButtonStage_KeepsAnInteractableButtonAndLeavesADisabledOne()
        {
            var refresher = new GameObject("Refresher").AddComponent<ButtonSelectionRefreshController>();
            var enabledButton = new GameObject("A").AddComponent<Button>();
            var disabledButton = new GameObject("B").AddComponent<Button>();
            disabledButton.interactable = false;

            // After ResetButtonStage each button keeps its flag, true for A and false for B, so
            // the call must not re-enable a disabled button.
            refresher.ResetButtonStage(enabledButton);
            refresher.ResetButtonStage(disabledButton);

            Assert.True(enabledButton.interactable);
            Assert.False(disabledButton.interactable);
        }

        [Fact]
        public void TruncatedString_CutsOverflowOnceInLateUpdateAndLeavesTextThatFits()
        {
            TextMeshProUGUI overflowing = null, fitting = null;
            Play.OneScene(() =>
            {
                // Both texts get a capacity of 10: the first has 21 characters and overflows, the
                // second has 8 and fits.
                overflowing = new GameObject("Long").AddComponent<TextMeshProUGUI>().Set("_capacity", 10);
                overflowing.text = "Hello brave new world";
                overflowing.gameObject.AddComponent<TruncatedStringController>().Set("_textElement", overflowing);
                fitting = new GameObject("Short").AddComponent<TextMeshProUGUI>().Set("_capacity", 10);
                fitting.text = "Hi there";
                fitting.gameObject.AddComponent<TruncatedStringController>().Set("_textElement", fitting);
            });
            Play.Frames(0.2f);

            // The cut keeps eight characters plus an ellipsis, 11 in all; as that still exceeds
            // 10, the same result after several frames shows it was cut only once.
            Assert.Equal("Hello br...", overflowing.text);
            Assert.Equal("Hi there", fitting.text);
        }

        [Fact]
        public void UrlButton_OpensBrowserWithoutSteamOverlayWithSteamAndNothingWhenDisabled()
        {
            UrlButtonHandler handler = null;
            Button button = null;
            Play.OneScene(() =>
            {
                new GameObject("Main Camera").AddComponent<Camera>();
                button = new GameObject("Link").AddComponent<Button>();
                var link = ScriptableObject.CreateInstance<UrlLinkDefinitionSO>().Set("_url", "https://example.org/a");
                handler = button.gameObject.AddComponent<UrlButtonHandler>().Set("_link", link).Set("_button", button).Set("_sfx", new AK.Wwise.Event("Click"));
            });

            // Clicks come without Steam, then with SteamManager.Initialized, then with the handler
            // disabled: the URL opens once in the browser and once in the overlay, and the two
            // live clicks post their sound on the Main Camera object.
            button.OnPointerClick(new PointerEventData(null));
            Steamworks.SteamManager.Initialized = true;
            button.OnPointerClick(new PointerEventData(null));
            handler.enabled = false;
            button.OnPointerClick(new PointerEventData(null));

            Assert.Equal(new[] { "https://example.org/a" }, Application.OpenedUrls);
            Assert.Equal(new[] { "https://example.org/a" }, Steamworks.SteamFriends.OpenedPages);
            Assert.Equal(2, AK.Wwise.Event.Posted.Count);
            Assert.All(AK.Wwise.Event.Posted, x => Assert.Equal("Main Camera", x.Target.name));
        }

        [Fact]
        public void HoverPublishers_RaiseTrueOnOverAndEnterFalseOnExit()
        {
            var received = new System.Collections.Generic.List<bool>();
            var tooltip = new GameObject("T").AddComponent<TooltipEventPublisher>();
            tooltip.OnMouseOver += received.Add;
            tooltip.OnMouseExit += received.Add;
            var menuButton = new GameObject("M").AddComponent<MenuButtonEventsHandler>();
            menuButton.OnHover += received.Add;

            tooltip.PublishOnMouseOver();
            tooltip.PublishOnMouseExit();
            // Each call raises one bool in call order; the menu button gets null event data, so
            // its handlers must not read it.
            menuButton.OnPointerEnter(null);
            menuButton.OnPointerExit(null);

            Assert.Equal(new[] { true, false, true, false }, received);
        }

        [Fact]
        public void VersionText_ShowsLabelAndVersionOnAwake()
        {
            TextMeshProUGUI text = null;
            // The version is set before the scene is built and the label is checked right after
            // Play.OneScene; setting it back to 0.1.0 afterwards keeps 1.2.3 out of other tests.
            Application.version = "1.2.3";
            Play.OneScene(() =>
            {
                text = new GameObject("Version").AddComponent<TextMeshProUGUI>();
                text.gameObject.AddComponent<VersionTextController>().Set("_text", text);
            });

            Assert.Equal("<color=#F2B856>Pre-alpha:</color> 1.2.3", text.text);
            Application.version = "0.1.0";
        }

        [Fact]
        public void InitialFade_StartsOpaqueFadesOverItsDurationThenDeactivates()
        {
            CanvasGroup fader = null;
            Play.OneScene(() =>
            {
                fader = new GameObject("Fader").AddComponent<CanvasGroup>();
                // Starting inactive and transparent shows that the controller itself activates the
                // fader and makes it opaque.
                fader.alpha = 0;
                fader.gameObject.SetActive(false);
                new GameObject("Fade").AddComponent<MainMenuInitialFadeController>().Set("_initialFader", fader).Set("_fadeDuration", 1f);
            });

            Assert.True(fader.gameObject.activeSelf);
            Assert.InRange(fader.alpha, 0.9f, 1f);
            // OutQuad at half of the 1 s fade gives progress 1 - (1 - 0.5)² = 0.75, so alpha is
            // about 0.25.
            Play.Frames(0.5f);
            Assert.InRange(fader.alpha, 0.1f, 0.4f); // the default ease, OutQuad, is past its middle
            // 1.05 s in total passes the duration, so the fade has ended with alpha exactly 0 and
            // the fader deactivated.
            Play.Frames(0.55f);
            Assert.False(fader.gameObject.activeSelf);
            Assert.Equal(0, fader.alpha);
        }

        [Fact]
        public void EffectsDatabase_FindsConfigByDefinitionIdAndNamesAreDisplayNames()
        {
            var hunger = ScriptableObject.CreateInstance<EffectDefinitionSO>().Set("_elementID", 7u);
            var config = ScriptableObject.CreateInstance<EffectUIConfigSO>();
            config.name = "HungerConfig";
            config.Definition = hunger;
            var database = ScriptableObject.CreateInstance<EffectsUIDatabaseSO>();
            // The first config has no Definition, so GetConfig must pass it without failing to
            // reach the one with ID 7; ID 8 matches nothing and gives null.
            database.Elements = new[] { ScriptableObject.CreateInstance<EffectUIConfigSO>(), config };
            var link = ScriptableObject.CreateInstance<UrlLinkDefinitionSO>();
            link.name = "Discord_LinkSO";

            Assert.Same(config, database.GetConfig(new UintID(7)));
            Assert.Null(database.GetConfig(new UintID(8)));
            // ElementName comes from the asset name: HungerConfig loses Config, and the link's
            // name loses SO and has its underscore turned into a space.
            Assert.Equal("Hunger", config.ElementName);
            Assert.Equal("Discord Link", link.ElementName);
        }
    }
}
