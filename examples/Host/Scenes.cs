/*
 * Builds the four scenes in code, together with the assets and prefabs they use. The constructor
 * makes the shared pieces once: the save slot, loading canvas and effect icon prefabs, four effect
 * definitions, the effects UI database and the link database. Register passes each Build method to
 * SceneManager with its build index and name. Boot makes only the ProjectContainer with the
 * project installers and both databases; each other scene starts with Context and then lays out
 * its canvas of panels. Each panel is made with Panel, filled with Rect, Text and Button, and
 * given its element list with Elements once its children exist.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.UI;
using ElleLia.VF.UI.Data;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using static Host.Build;
using WwiseEvent = AK.Wwise.Event;

namespace Host
{
    /// <summary>
    /// The build's scenes (0 boot, 1 main menu, 2 loading, 3 gameplay) and the assets they use.
    /// </summary>
    internal class Scenes
    {
        /// <summary>
        /// The GameObject Settler in gameplay carries this guid, the effects scheme is given it as
        /// its object guid, and Game.Effect uses it as the default target.
        /// </summary>
        public const string SettlerGuid = "settler-0001";

        /// <summary>
        /// One scene installer asset is shared by the main menu, loading and gameplay contexts.
        /// </summary>
        private readonly SceneContainerInstallerSO _sceneInstaller = Asset<SceneContainerInstallerSO>("Scene_Container_Installer");
        private readonly GameObject _saveSlotPrefab;
        private readonly GameObject _loadingCanvasPrefab;
        private readonly EffectUIPrefab _effectIconPrefab;
        private readonly TimeEffectUIPrefab _timeEffectIconPrefab;
        private readonly EffectsUIDatabaseSO _effectsDatabase;
        private readonly UrlLinkDatabaseSO _links;

        public Scenes()
        {
            // The save slot prefab is made once and given as the slot prefab to both load panels
            // and the save panel.
            _saveSlotPrefab = Obj("Save_Slot");
            SaveSlot(_saveSlotPrefab.AddComponent<SaveSlotUiReference>());
            // The loading canvas is built here and handed to the loading installer as its canvas
            // prefab.
            _loadingCanvasPrefab = LoadingCanvas();
            _effectIconPrefab = Obj("Effect_Icon").AddComponent<EffectUIPrefab>();
            EffectIcon(_effectIconPrefab);
            _timeEffectIconPrefab = Obj("Time_Effect_Icon").AddComponent<TimeEffectUIPrefab>();
            ((TimeEffectUIPrefab) EffectIcon(_timeEffectIconPrefab)).Fill = Add<Image>("Fill", _timeEffectIconPrefab.transform);

            // These are four definitions with element IDs 1 to 4; Game.Effect finds them by these
            // names.
            Definitions = new[] { Definition("Hunger", 1), Definition("Cold", 2), Definition("Sickness", 3), Definition("Joy", 4) };
            _effectsDatabase = Asset<EffectsUIDatabaseSO>("Effects_UI_Database")
                .Set("_positiveIcon", Sprite("Positive_Symbol")).Set("_negativeIcon", Sprite("Negative_Symbol"));
            // Only Hunger gets a config with separate positive and negative sprites. Joy gets no
            // config and sits in no effects group.
            _effectsDatabase.Elements = new[] { Config(Definitions[0], true), Config(Definitions[1], false), Config(Definitions[2], false) };
            _links = Asset<UrlLinkDatabaseSO>("Url_Database");
            // The link database holds one definition, and the main menu's link button takes
            // element 0.
            _links.Elements = new[] { Asset<UrlLinkDefinitionSO>("Discord_LinkSO").Set("_url", "https://discord.example/village") };
        }

        public EffectDefinitionSO[] Definitions { get; }

        public void Register()
        {
            SceneManager.AddToBuild(0, "Boot", BuildBoot);
            SceneManager.AddToBuild(1, "MainMenu", BuildMainMenu);
            SceneManager.AddToBuild(2, "Loading", BuildLoading);
            SceneManager.AddToBuild(3, "Gameplay", BuildGameplay);
        }

        private void BuildBoot()
        {
            // Both databases made in the constructor go to the project container, beside the core
            // and save installers.
            Obj("Project").AddComponent<ProjectContainer>()
                .Set("_installers", new ScriptableObjectInstaller[] { Asset<CoreProjectInstallerSO>("Core_Project_Installer"), Asset<SaveProjectInstallerSO>("Save_Project_Installer") })
                .Set("_databases", new ScriptableObject[] { _effectsDatabase, _links });
        }

        /// <summary>
        /// The scene's context, the main camera and the EventSystem, each a root of its own.
        /// </summary>
        private static void Context(bool p_eventSystem, params ScriptableObjectInstaller[] p_installers)
        {
            // The context, camera and EventSystem are each made without a parent, so each is a
            // root.
            Obj("SceneContext").AddComponent<SceneContext>().Set("_scriptableObjectInstallers", p_installers);
            Obj("Main Camera", null, typeof(Camera));
            if (p_eventSystem)
                Obj("EventSystem", null, typeof(EventSystem));
        }

        private void BuildMainMenu()
        {
            // The main menu has an EventSystem, so its objects take pointer commands.
            Context(true, _sceneInstaller);
            Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;

            // The main menu panel is the only panel in this scene shown on start.
            PanelReferences menu = Panel("Main_Menu_Panel", canvas, Asset<MainMenuUIControllerSchemeSO>("Main_Menu_Scheme").Set("_sfxCollection", Sfx()), true);
            RectTransform elements = Rect("Menu_Elements", menu.transform);
            Text("Version_Text", elements);
            // Build_Label is the text handed to VersionTextController, while Version_Text is left
            // empty.
            Add<VersionTextController>("Build_Text", elements).Set("_text", Text("Build_Label", elements));
            // Unlike the other menu buttons, Continue is nested inside its own object carrying
            // MenuButtonEventsHandler.
            Button("Continue_Button", Obj("Continue_Button_Events", elements, typeof(MenuButtonEventsHandler)).transform);
            // These names become labels such as "Start", "LoadGame" and "Exit".
            foreach (string name in new[] { "Start_Button", "LoadGame_Button", "Options_Button", "Credits_Button", "Exit_Button" })
                Button(name, elements);
            Button discord = Button("Discord_Button", elements, "Discord");
            discord.gameObject.AddComponent<UrlButtonHandler>().Set("_link", _links.Elements[0]).Set("_button", discord).Set("_sfx", new WwiseEvent("UI_Link"));
            Add<CanvasGroup>("Fader", elements);
            Add<Image>("Background_Shade", elements);
            RectTransform subpanels = Rect("Subpanels", menu.transform, 400, 600);
            RectTransform gameInfo = Rect("Game_Info", menu.transform);
            foreach (string name in new[] { "Save_Name_Text", "Day_Text", "Population_Text" })
                Text(name, gameInfo);
            // The element order is the panel root, then Menu_Elements, Subpanels and Game_Info.
            Elements(menu, Element(elements), Element(subpanels), Element(gameInfo));

            // Load Game, Options and the compendium all sit under Subpanels.
            LoadGamePanel(subpanels);
            PanelReferences options = OptionsPanel(subpanels);
            PanelReferences compendium = Panel("Compendium_Toggle (SubPanel)", subpanels, Asset<CompendiumToggleUIControllerSchemeSO>("Compendium_Scheme"));
            RectTransform compendiumElements = Rect("Compendium_Elements", compendium.transform);
            Text("Compendium_Text", compendiumElements, "Lead your settlers through their first winter.");
            Button("Start_Game_Button", compendiumElements, "Start");
            Elements(compendium, Element(compendiumElements));

            // Credits sits under the menu panel itself, not under Subpanels. Its text block, 300
            // high, is taller than its 200-high mask, and it scrolls at 20 after a delay of 1.
            PanelReferences credits = Panel("Credits_Panel (SubPanel)", menu.transform, Asset<CreditsPanelControllerSchemeSO>("Credits_Scheme")
                .Set("_data", new CreditsPanelData { ScrollDelay = 1, ScrollSpeed = 20 }));
            RectTransform mask = Rect("Credits_Mask", credits.transform, 400, 200);
            RectTransform creditsText = Rect("Credits", mask, 400, 300);
            Text("Credits_Text", creditsText, "Made by the village team");
            // After the root come the scrolling text and then the mask.
            Elements(credits, Element(creditsText), Element(mask));

            CanvasGroup initialFader = Add<CanvasGroup>("Initial_Fader", canvas);
            // The initial fade controller is given the canvas-level fader and a one-second
            // duration.
            Add<MainMenuInitialFadeController>("Initial_Fade", canvas).Set("_initialFader", initialFader).Set("_fadeDuration", 1f);
        }

        private void LoadGamePanel(Transform p_parent)
        {
            PanelReferences panel = Panel("Load_Game_Panel (SubPanel)", p_parent, Asset<LoadGameUIControllerSchemeSO>("Load_Game_Scheme")
                .Set("_sfxCollection", new LoadGameUISFXCollection { SelectButtonSFX = new WwiseEvent("UI_Select") }));
            RectTransform buttons = Rect("Load_Buttons", panel.transform);
            Button("Load_Button", buttons, "Load");
            Button("Delete_Button", buttons, "Delete");
            // The elements are the root, Load_Buttons, and Slots with the save slot prefab, which
            // is the rect the slots are made under.
            Elements(panel, Element(buttons), Element(Rect("Slots", panel.transform), _saveSlotPrefab));
        }

        private PanelReferences OptionsPanel(Transform p_parent)
        {
            // Options has one tab from Section, which also sets its element list.
            PanelReferences panel = Panel("Options_Panel (SubPanel)", p_parent, Asset<SubpanelUIControllerSchemeSO>("Subpanel_Scheme"));
            Section(panel, panel.transform, "Options");
            // Options_Text sits directly under the panel and is not one of its elements.
            Text("Options_Text", panel.transform, "Volume 80%");
            return panel;
        }

        /// <summary>
        /// A sub-panel's tab under p_tabs: its button and the selection mark of SubpanelUIController.
        /// </summary>
        private static void Section(PanelReferences p_panel, Transform p_tabs, string p_label)
        {
            // A tab is named from its label, e.g. "Settlers_Tab", and holds "Button" and
            // "Selection"; PlayerPanels finds "Research_Tab/Button" by exactly these names.
            RectTransform tab = Rect(p_label + "_Tab", p_tabs);
            Button("Button", tab, p_label);
            Add<Image>("Selection", tab);
            // The tab becomes element 1 of p_panel even when it sits under another panel's Tabs
            // rect, as in PlayerPanels. Because Elements replaces the whole list, Section must be
            // a panel's only Elements call.
            Elements(p_panel, Element(tab));
        }

        private static MenuUISFXCollection Sfx() => new MenuUISFXCollection { SelectButtonSFX = new WwiseEvent("UI_Select") };

        private static void SaveSlot(SaveSlotUiReference p_slot)
        {
            Transform transform = p_slot.transform;
            // Each mark is an Image with its own sprite, e.g. "Selection_Mark", and is returned as
            // its GameObject for the slot's fields.
            GameObject Mark(string p_name)
            {
                var mark = Add<Image>(p_name, transform);
                mark.sprite = Sprite(p_name + "_Mark");
                return mark.gameObject;
            }
            // The population and date texts are wrapped in their own group objects, while the
            // other texts sit directly under the slot.
            p_slot.Set("_selection", Mark("Selection")).Set("_damagedFile", Mark("Damaged_File")).Set("_verifying", Mark("Verifying"))
                  .Set("_title", Text("Title", transform)).Set("_day", Text("Day", transform))
                  .Set("_population", Text("Population", Obj("Population_Group", transform).transform))
                  .Set("_saveDate", Text("Save_Date", Obj("Date_Group", transform).transform))
                  .Set("_obsoleteSave", Text("Obsolete_Save", transform))
                  .Set("_obsoleteSaveText", new LocalizedString("Saved by version {0}")).Set("_autoSaveText", new LocalizedString("Autosave"));
            // The marks are found by the names given above and hidden after wiring, so each slot
            // starts with all three off.
            foreach (string mark in new[] { "Selection", "Damaged_File", "Verifying" })
                transform.Find(mark).gameObject.SetActive(false);
        }

        private GameObject LoadingCanvas()
        {
            // The canvas's own CanvasGroup becomes the main group, and Press_To_Continue has a
            // separate group.
            GameObject canvas = Obj("Loading_Canvas", null, typeof(Canvas), typeof(CanvasGroup));
            CanvasGroup pressToContinue = Add<CanvasGroup>("Press_To_Continue", canvas.transform);
            Text("Press_Text", pressToContinue.transform, "Press any key to continue");
            // These scene names are plain strings and must match the names given in Register.
            canvas.AddComponent<LoadingUiRefs>().Set("_mainGroup", canvas.GetComponent<CanvasGroup>()).Set("_pressToContinueGroup", pressToContinue)
                  .Set("_loadingScreen", Add<Image>("Background", canvas.transform))
                  .Set("_tipTitle", Text("Tip_Title", canvas.transform)).Set("_tipText", Text("Tip_Text", canvas.transform))
                  .Set("_iconGO", Obj("Loading_Icon", canvas.transform)).Set("_loadingScene", "Loading").Set("_gameplayScene", "Gameplay");
            return canvas;
        }

        private void BuildLoading()
        {
            var tips = new[]
            {
                Tip("Warmth", "Settlers by a fire lose less heart in the cold."),
                Tip("Stores", "Keep a store of food before the first snow.")
            };
            // Loading has no EventSystem, so Game's pointer commands report this scene's objects
            // as not taking pointer events. The loading installer gets the canvas prefab, the two
            // tips and one screen sprite.
            Context(false, _sceneInstaller, Asset<LoadingPresentationSceneInstallerSO>("Loading_Installer").Set("_canvasPrefab", _loadingCanvasPrefab)
                .Set("_tips", tips).Set("_loadingScreens", new[] { Sprite("Loading_Screen_Village") }));
        }

        private static TipData Tip(string p_title, string p_content) =>
            (TipData) ((object) new TipData()).Set("_tip", new LocalizedString(p_title)).Set("_content", new LocalizedString(p_content));

        private void BuildGameplay()
        {
            Context(true, _sceneInstaller, Asset<GameplaySceneInstallerSO>("Gameplay_Installer").Set("_sceneSounds", new[] { new WwiseEvent("Ambience_Village") }));
            // Settler is a root with only a GuidComponent, so effects by default have this object
            // as their target.
            Obj("Settler").AddComponent<GuidComponent>().Set("_guid", SettlerGuid);
            Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;

            // HUD is shown on start; its fader below starts inactive.
            PanelReferences hud = Panel("HUD_Panel", canvas, Asset<HUDPanelControllerSchemeSO>("HUD_Scheme"), true);
            RectTransform hudElements = Rect("HUD_Elements", hud.transform);
            Add<CanvasGroup>("Fader", hudElements).gameObject.SetActive(false);
            // The elements are the root, Reticle and HUD_Elements; the effects panel is nested in
            // the HUD but is not one of its elements.
            Elements(hud, Element(Rect("Reticle", hud.transform)), Element(hudElements));
            EffectsPanel(hud.transform);

            GameplayMenu(canvas);
            PlayerPanels(canvas);

            // The save failure panel is built last and is not shown on start.
            PanelReferences failure = Panel("Save_Failure_Panel", canvas, Asset<SaveFailureUIControllerScheme>("Save_Failure_Scheme")
                .Set("_sfxCollection", new SaveFailureUISFXCollection { ContinueButtonSFX = new WwiseEvent("UI_Select"), MainMenuButtonSFX = new WwiseEvent("UI_Select") }));
            RectTransform failureElements = Rect("Failure_Elements", failure.transform);
            Text("Failure_Text", failureElements, "The game could not be saved.");
            Button("Continue_Button", failureElements, "Continue");
            Button("Main_Menu_Button", failureElements, "Main menu");
            Elements(failure, Element(failureElements));
        }

        private void GameplayMenu(Transform p_canvas)
        {
            // The config names the HUD by string, which must match the "HUD_Panel" made in
            // BuildGameplay.
            var config = Asset<GameplayMenuUIConfigSO>("Gameplay_Menu_UI_Config").Set("_hudPanelName", "HUD_Panel");
            PanelReferences menu = Panel("Gameplay_Menu_Panel", p_canvas, Asset<GameplayMenuUIControllerSchemeSO>("Gameplay_Menu_Scheme")
                .Set("_config", config).Set("_sfxCollection", Sfx()));
            RectTransform elements = Rect("Menu_Elements", menu.transform);
            Text("Version_Text", elements);
            // These names become labels such as "Continue", "Save" and "Survey".
            foreach (string name in new[] { "Continue_Button", "Save_Button", "Load_Button", "Options_Button", "Menu_Button", "Unstock_Button", "Survey_Button" })
                Button(name, elements);
            Add<Image>("Background_Shade", elements);
            RectTransform subpanels = Rect("Subpanels", menu.transform, 400, 600);
            RectTransform gameInfo = Rect("Game_Info", menu.transform);
            foreach (string name in new[] { "Objective_Text", "Location_Text", "Difficulty_Text" })
                Text(name, gameInfo);
            Elements(menu, Element(elements), Element(subpanels), Element(gameInfo));

            PanelReferences save = Panel("Save_Game_Panel (SubPanel)", subpanels, Asset<SaveGameUIControllerSchemeSO>("Save_Game_Scheme")
                .Set("_sfxCollection", new SaveGameUISFXCollection { SelectButtonSFX = new WwiseEvent("UI_Select"), InputSlotButtonSFX = new WwiseEvent("UI_Input") }));
            RectTransform saveElements = Rect("Save_Elements", save.transform);
            Button("Save_Button", saveElements, "Save");
            Button("Delete_Button", saveElements, "Delete");
            // The new slot gets the same wiring as a save slot, plus the Save_Name_Input field
            // that "type" commands reach.
            var newSlot = Add<NewSaveSlotUiReference>("New_Save_Slot", saveElements);
            SaveSlot(newSlot);
            newSlot.Set("_saveNameInput", Add<TMP_InputField>("Save_Name_Input", newSlot.transform));
            Elements(save, Element(saveElements), Element(Rect("Slots", save.transform), _saveSlotPrefab));
            // This scene holds two objects named Load_Button, the menu's and the Load Game
            // panel's; Find takes the menu's first, so the other needs "Load_Button#2".
            LoadGamePanel(subpanels);
            OptionsPanel(subpanels);
        }

        private void PlayerPanels(Transform p_canvas)
        {
            PanelReferences panels = Panel("Player_Panels", p_canvas, Asset<PlayerPanelsUIControllerSchemeSO>("Player_Panels_Scheme")
                .Set("_sfxCollection", new PlayerPanelsUISFXCollection { TabButtonSFX = new WwiseEvent("UI_Tab") }));
            RectTransform elements = Rect("Player_Elements", panels.transform);
            // These names contain spaces but still work with "click Back Button", since Execute
            // keeps the rest of the line as one argument.
            Button("Back Button", elements, "<");
            Button("Next Button", elements, ">");
            Elements(panels, Element(elements));
            RectTransform tabs = Rect("Tabs", elements);
            foreach (string name in new[] { "Settlers", "Resources", "Research", "Codex" })
            {
                // Each section gets its own Subpanel_Scheme asset and sits under Player_Panels,
                // while its tab goes into the shared Tabs rect.
                PanelReferences section = Panel(name + "_Section (SubPanel)", panels.transform, Asset<SubpanelUIControllerSchemeSO>("Subpanel_Scheme"));
                Section(section, tabs, name);
                // Each section shows one text, e.g. "Settlers of the village".
                Text(name + "_Text", section.transform, name + " of the village");
            }
            // Research is not in the demo, and Codex, the last sub-panel, is no section of
            // PlayerPanelsUIController: their tabs are shown but can't be chosen.
            tabs.Find("Research_Tab/Button").GetComponent<Button>().interactable = false;
            tabs.Find("Codex_Tab/Button").GetComponent<Button>().interactable = false;
            // The tooltip and its text start inactive, so Look does not show them until something
            // activates the object.
            var tooltip = Add<Tooltip>("Unavailable_In_Demo (Tooltip)", panels.transform);
            Text("Tooltip_Text", tooltip.transform, "Unavailable in the demo");
            tooltip.gameObject.SetActive(false);
        }

        private void EffectsPanel(Transform p_hud)
        {
            // Status shows at most one of Hunger and Cold with plain icons; Timed shows up to two
            // Sickness icons with a fill. Joy is in neither group.
            var groups = new[]
            {
                new EffectUIGroupData { GroupName = "Status_Group", MaxEffectsDisplayed = 1, Prefab = _effectIconPrefab, GroupDefinitions = new[] { Definitions[0], Definitions[1] } },
                new EffectUIGroupData { GroupName = "Timed_Group", MaxEffectsDisplayed = 2, Prefab = _timeEffectIconPrefab, GroupDefinitions = new[] { Definitions[2] } }
            };
            PanelReferences panel = Panel("Effects_Panel (SubPanel)", p_hud, Asset<EffectsUIControllerSchemeSO>("Effects_Scheme")
                .Set("_objectGuid", SettlerGuid).Set("_groups", groups), true);
            // The rects carry the groups' GroupName values, "Status_Group" and "Timed_Group".
            Rect("Status_Group", panel.transform);
            Rect("Timed_Group", panel.transform);
            // With no elements given, the list holds only the panel root.
            Elements(panel);
        }

        /// <summary>
        /// Every icon gets an Icon image and a Symbol image as its children.
        /// </summary>
        private static EffectUIPrefab EffectIcon(EffectUIPrefab p_icon) =>
            p_icon.Set("_icon", Add<Image>("Icon", p_icon.transform)).Set("_symbol", Add<Image>("Symbol", p_icon.transform));

        private static EffectDefinitionSO Definition(string p_name, uint p_id) => Asset<EffectDefinitionSO>(p_name).Set("_elementID", p_id);

        private static EffectUIConfigSO Config(EffectDefinitionSO p_definition, bool p_affectionSprites)
        {
            // Assets are named from the definition, e.g. "HungerConfig", "Hunger_Icon" and
            // "Hunger_Positive_Icon".
            var config = Asset<EffectUIConfigSO>(p_definition.name + "Config");
            config.Definition = p_definition;
            config.Icon = Sprite(p_definition.name + "_Icon");
            config.HasDifferentAffectionSprites = p_affectionSprites;
            config.PositiveIcon = Sprite(p_definition.name + "_Positive_Icon");
            config.NegativeIcon = Sprite(p_definition.name + "_Negative_Icon");
            return config;
        }
    }
}
