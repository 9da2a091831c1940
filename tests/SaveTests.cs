/*
 * Checks the save and load panels against real save files written to a per-test data directory. It
 * covers how slots are ordered and marked (obsolete version, damaged file, autosave), how
 * selection enables or disables the Load, Save and Delete buttons, and how loading travels through
 * the Loading scene into Gameplay. Slots are written with times offset from one fixed UTC base, so
 * the newest-first order is known in advance. Save failure is produced by putting a directory
 * where a save file belongs.
 */
using System;
using System.IO;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Tutorial.Entrance.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.UI.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Fixed UTC base for slot times. Each test adds days or hours to it to set the listing
        /// order.
        /// </summary>
        private static readonly DateTime s_time = new DateTime(2026, 11, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Reads the title text of each slot under the panel's Slots child, in hierarchy order,
        /// skipping slots whose Title object is inactive.
        /// </summary>
        private static string[] Titles(Host.Game p_game, string p_panel) =>
            p_game.Find(p_panel).transform.Find("Slots").Cast<Transform>().Select(x => x.Find("Title")).Where(x => x.gameObject.activeSelf)
                  .Select(x => x.GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();

        [Fact]
        public void LoadGame_ListsNewestFirstWithMarksSelectsDeletesAndLoadsThroughTheLoadingScreen()
        {
            string data = Play.NewDataDirectory();
            Play.WriteSlot(data, "a", "Old Camp", 3, s_time);
            Play.WriteSlot(data, "b", "New Camp", 5, s_time.AddDays(2));
            Play.WriteSlot(data, "c", "Older Version", 4, s_time.AddDays(1), "0.0.9");
            // Slot times are base+2d for b, base+1d for c, base+1h for e, and the base for a.
            // Newest first, that gives b, c, e, a, which is the order asserted below.
            Play.WriteSlot(data, "e", "Auto", 6, s_time.AddHours(1), p_autoSave: true);
            string damaged = Path.Combine(data, "Saves", "d.save");
            // d.save holds text that is not JSON, so it should be listed as a damaged file rather
            // than as a titled slot.
            File.WriteAllText(damaged, "not a save");

            Host.Game game = Play.Start(data, "wait 0.3", "click LoadGame_Button", "wait 0.6");
            // The autosave slot is titled "Autosave" instead of its stored name "Auto".
            Assert.Equal(new[] { "New Camp", "Older Version", "Autosave", "Old Camp" }, Titles(game, "Load_Game_Panel (SubPanel)"));
            Assert.Equal("Saved by version 0.0.9", game.Text("Obsolete_Save"));
            // Population comes from the SettlersCount that WriteSlot stores as day × 2, so New
            // Camp on day 5 shows 10.
            Assert.Equal("10", game.Text("Population"));
            Assert.NotNull(game.Find("Damaged_File"));
            // A separate copy of a slot view is used so the Verifying and IsLoaded states can be
            // driven directly, without touching the listed slots.
            var verifying = UnityEngine.Object.Instantiate(game.Find("Save_Slot(Clone)").GetComponent<SaveSlotUiReference>());
            verifying.SetSlot(new SaveSlot { IsVerifying = true });
            Assert.True(verifying.transform.Find("Verifying").gameObject.activeSelf);
            verifying.SaveSlot.IsVerifying = false;
            verifying.SaveSlot.IsLoaded = true;
            verifying.RefreshSlotData();
            Assert.False(verifying.transform.Find("Verifying").gameObject.activeSelf);
            Assert.True(verifying.transform.Find("Title").gameObject.activeSelf);

            game.Run("click Obsolete_Save");
            // An obsolete slot can be selected but not loaded.
            Assert.False(game.Interactable("Load_Button"));
            game.Run("click Damaged_File");
            Assert.False(game.Interactable("Load_Button"));
            // A damaged file cannot be loaded, but it can still be deleted.
            Assert.True(game.Interactable("Delete_Button"));
            game.Run("click Delete_Button");
            Assert.False(File.Exists(damaged));
            Assert.Null(game.Find("Damaged_File"));

            // The first Title is New Camp, as the day-5 check at the end confirms. The game stays
            // in Loading alongside Gameplay until CompleteLoading is pressed.
            game.Run("click Title", "click Load_Button", "wait 3");
            Assert.Equal(new[] { "Loading", "Gameplay" }, Play.LoadedScenes());
            game.Run("press CompleteLoading", "wait 1");
            Assert.Equal(new[] { "Gameplay" }, Play.LoadedScenes());
            // Loading a save does not start the tutorial entrance.
            Assert.False(game.Scene<TutorialEntranceSceneManager>("Gameplay").IsPlaying);
            Assert.Equal(5, ProjectContainer.Instance.GetElement<ISaveProjectManager>().GetDummySlot().Day);
        }

        [Fact]
        public void LoadingADamagedFile_FailsBackToTheMainMenu()
        {
            string data = Play.NewDataDirectory();
            string path = Play.WriteSlot(data, "a", "Camp", 3, s_time);
            Host.Game game = Play.Start(data, "click LoadGame_Button", "wait 0.6", "click Title", "click Load_Button");
            // The file is corrupted after it was selected but before the three-second load runs,
            // so the failure happens while loading.
            File.WriteAllText(path, "{");

            game.Run("wait 3");

            Assert.Equal(new[] { "MainMenu" }, Play.LoadedScenes());
        }

        [Fact]
        public void Continue_EnabledForALoadableNewestSlotShowsItsInfoOnHoverAndLoadsIt()
        {
            string data = Play.NewDataDirectory();
            Play.WriteSlot(data, "a", "Old Camp", 3, s_time);
            Play.WriteSlot(data, "b", "New Camp", 5, s_time.AddDays(1));
            Host.Game game = Play.Start(data, "wait 0.2", "hover Continue_Button");

            Assert.True(game.Interactable("Continue_Button"));
            // Hover info comes from the newest slot, New Camp: day 5 and population 5 × 2 = 10.
            Assert.Equal(new[] { "New Camp", "5", "10" }, new[] { game.Text("Save_Name_Text"), game.Text("Day_Text"), game.Text("Population_Text") });
            game.Run("leave Continue_Button");
            // Leaving the button removes the info objects altogether instead of just hiding them.
            Assert.Null(game.Find("Save_Name_Text"));

            game.Run("click Continue_Button", "wait 3", "press CompleteLoading", "wait 1");
            Assert.Equal(5, ProjectContainer.Instance.GetElement<ISaveProjectManager>().GetDummySlot().Day);
        }

        [Fact]
        public void SaveGame_NewNamedSlotLockedWhileSavingOverwriteAndDelete()
        {
            string data = Play.NewDataDirectory();
            string manual = Play.WriteSlot(data, "m", "Manual", 2, s_time);
            Play.WriteSlot(data, "x", "Auto", 4, s_time.AddDays(1), p_autoSave: true);
            File.WriteAllText(Path.Combine(data, "Saves", "d.save"), "");
            Host.Game game = Play.InGame(data);
            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Save_Button", "wait 0.6");
            // The first slot entry describes the current game, a new one on day 1.
            Assert.Equal(new[] { "New Game", "1" }, new[] { game.Text("Title"), game.Text("Day") });

            // A name made only of spaces and punctuation leaves the Save button disabled.
            game.Run("click New_Save_Slot", "type Save_Name_Input  !?");
            Assert.False(game.Interactable("Save_Button#2"));
            // Selecting another slot and then choosing the new slot again must not leave Save
            // enabled without a valid name.
            game.Run("click Title#2", "click New_Save_Slot");
            Assert.False(game.Interactable("Save_Button#2"));
            game.Run("type Save_Name_Input Camp 1");
            Assert.True(game.Interactable("Save_Button#2"));
            // The click is sent directly, with no frame run, so the state during the save can be
            // seen before it completes.
            game.Find("Save_Button#2").GetComponent<Button>().OnPointerClick(null);
            Assert.False(game.Interactable("Continue_Button"));
            Assert.True(game.Find("Title#2").transform.parent.GetComponent<SaveSlotUiReference>().DisableSelection);
            // While a save is in progress, Continue, slot selection and gameplay input are all
            // locked. One 0.05-second frame later they are released.
            Assert.False(game.Scene<IInputSceneManager>("Gameplay").IsInputEnabled);
            Engine.Frame(0.05f);
            Assert.True(game.Interactable("Continue_Button"));
            Assert.True(game.Scene<IInputSceneManager>("Gameplay").IsInputEnabled);
            // The new slot sorts first because its time is the newest. The damaged d.save is
            // listed without a title.
            Assert.Equal(new[] { "Camp 1", "Autosave", "Manual" }, Titles(game, "Save_Game_Panel (SubPanel)"));

            // The third title is the autosave, which cannot be overwritten by a manual save.
            game.Run("click Title#3");
            Assert.False(game.Interactable("Save_Button#2"));
            game.Run("click Damaged_File");
            Assert.False(game.Interactable("Save_Button#2"));
            string before = File.ReadAllText(manual);
            game.Run("click Title#4", "click Save_Button#2");
            Assert.NotEqual(before, File.ReadAllText(manual));
            // Overwriting Manual rewrites its file and moves it to the top, because its save time
            // is now the newest.
            Assert.Equal(new[] { "Manual", "Camp 1", "Autosave" }, Titles(game, "Save_Game_Panel (SubPanel)"));

            game.Run("click Title#2", "click Delete_Button");
            Assert.False(File.Exists(manual));
            // Files left: the new Camp 1 slot, the autosave and the damaged d.save.
            Assert.Equal(3, Directory.GetFiles(Path.Combine(data, "Saves")).Length);
        }

        [Fact]
        public void LoadGameFromTheGameplayMenu_FadesTheHudAndReloadsTheGameWithTheSave()
        {
            string data = Play.NewDataDirectory();
            Play.WriteSlot(data, "a", "Camp", 7, s_time);
            Host.Game game = Play.InGame(data);
            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Load_Button", "wait 0.6", "click Title", "click Load_Button#2", "wait 0.5");
            // Half a second after the load starts, the HUD fader is partway through its fade.
            Assert.InRange(game.Panel<HUDPanelController>("Gameplay").Fader.alpha, 0.3f, 0.7f);

            game.Run("wait 3", "press CompleteLoading", "wait 1");
            Assert.Equal(new[] { "Gameplay" }, Play.LoadedScenes());
            Assert.Equal(7, ProjectContainer.Instance.GetElement<ISaveProjectManager>().GetDummySlot().Day);
        }

        [Fact]
        public void SaveFailure_ClosesPanelsShowsTheNoticeThenContinuesOrReturnsToTheMenu()
        {
            string data = Play.NewDataDirectory();
            string path = Play.WriteSlot(data, "m", "Manual", 2, s_time);
            Host.Game game = Play.InGame(data);
            var time = ProjectContainer.Instance.GetElement<ITimeProjectManager>();
            var input = game.Scene<IInputSceneManager>("Gameplay");
            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Save_Button", "wait 0.6", "click Title#2");
            // Replacing the file with a directory of the same path makes the next write to it
            // fail.
            File.Delete(path);
            Directory.CreateDirectory(path);

            game.Run("click Save_Button#2", "wait 0.5");
            Assert.False(game.Panel<GameplayMenuUIController>("Gameplay").IsActive);
            Assert.True(game.Panel<SaveFailureUIController>("Gameplay").IsActive);
            Assert.False(input.IsInputEnabled);
            Assert.True(Cursor.visible);
            // Time switches to Move mode and input is disabled while the failure notice is up.
            Assert.Equal(TimeMode.Move, time.CurrentTimeMode);

            game.Run("click Continue_Button", "wait 0.5");
            Assert.False(game.Panel<SaveFailureUIController>("Gameplay").IsActive);
            Assert.True(input.IsInputEnabled);
            Assert.Equal(TimeMode.Normal, time.CurrentTimeMode);

            // The same failure again, but this time the notice's Main Menu button is used, which
            // unloads everything except MainMenu.
            game.Run("press ToggleGameplayMenu", "wait 0.6", "click Save_Button", "wait 0.6", "click Title#2", "click Save_Button#2", "wait 0.5", "click Main_Menu_Button", "wait 2");
            Assert.Equal(new[] { "MainMenu" }, Play.LoadedScenes());
        }
    }
}
