/*
 * Provides the shared helpers the UI tests use to drive a host game. They create per-test data
 * directories under one temporary root for the process, start games and run text commands against
 * them, look up panels and UI components by name, and write JSON save files in the shape the save
 * panels read. Test parallelization is turned off for the assembly, because these helpers and the
 * tests use process-wide state such as SceneManager, Cursor and ProjectContainer.Instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElleLia.Core.UI.Logic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.UI.Tests
{
    /// <summary>
    /// Drives the host's scenes, and makes one-scene worlds for single components.
    /// </summary>
    internal static class Play
    {
        /// <summary>
        /// Including the process id keeps separate test runs from sharing save directories.
        /// </summary>
        private static readonly string s_root = Path.Combine(Path.GetTempPath(), "vf-ui-tests-" + Environment.ProcessId);

        /// <summary>
        /// The whole root is deleted recursively when the process exits, together with every data
        /// directory made during the run.
        /// </summary>
        static Play() => AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(s_root, true);

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every call creates a new, empty
        /// directory.
        /// </summary>
        public static string NewDataDirectory() => Directory.CreateDirectory(Path.Combine(s_root, Guid.NewGuid().ToString("N"))).FullName;

        public static Game Start(string p_dataDirectory, params string[] p_commands)
        {
            // A null directory means a fresh, empty one, so no saves exist. Game output is sent to
            // TextWriter.Null.
            var game = new Game(p_dataDirectory ?? NewDataDirectory(), TextWriter.Null);
            game.Run(p_commands);
            return game;
        }

        /// <summary>
        /// A new game from the main menu, through the loading screen, into the gameplay scene.
        /// </summary>
        public static Game InGame(string p_dataDirectory = null) =>
            Start(p_dataDirectory, "click Start_Button", "wait 0.6", "click Start_Game_Button", "wait 2", "press CompleteLoading", "wait 1");

        /// <summary>
        /// Each command must report success. The failing command becomes the assertion message, and
        /// the commands after it are not run.
        /// </summary>
        public static void Run(this Game p_game, params string[] p_commands)
        {
            foreach (string command in p_commands)
                Assert.True(p_game.Execute(command), command);
        }

        /// <summary>
        /// With the default empty name, the panel is looked up by type alone.
        /// </summary>
        public static T Panel<T>(this Game p_game, string p_scene, string p_name = "") where T : PanelController =>
            p_game.Scene<UiSceneManager>(p_scene).GetPanel<T>(p_name);

        public static string Text(this Game p_game, string p_name) => p_game.Find(p_name).GetComponent<TMPro.TextMeshProUGUI>().text;

        public static bool Interactable(this Game p_game, string p_name) => p_game.Find(p_name).GetComponent<UnityEngine.UI.Button>().interactable;

        public static string[] LoadedScenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(x => SceneManager.GetSceneAt(x).name).ToArray();

        public static string WriteSlot(string p_dataDirectory, string p_file, string p_name, int p_day, DateTime p_time, string p_version = "0.1.0", bool p_autoSave = false)
        {
            string path = Path.Combine(p_dataDirectory, "Saves", p_file + ".save");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // SettlersCount is day × 2 (day 5 gives 10), and SaveUtcTime is stored as DateTime
            // ticks.
            File.WriteAllText(path, JsonSerializer.Serialize(new
            {
                SaveName = p_name, Day = p_day, SettlersCount = p_day * 2, SaveUtcTime = p_time.Ticks,
                GameVersion = p_version, IsAutoSave = p_autoSave, GameData = "data of " + p_name
            }));
            return path;
        }

        /// <summary>
        /// Loads a scene of one build step and runs its first frame.
        /// </summary>
        public static void OneScene(Action p_build)
        {
            // Clears any previous scene state before registering the one-step build at index 0,
            // then runs one 0.05-second frame so the build step takes effect.
            Engine.Reset();
            SceneManager.AddToBuild(0, "Test", p_build);
            SceneManager.LoadSceneAsync(0);
            Engine.Frame(0.05f);
        }

        public static void Frames(float p_seconds)
        {
            // Runs 0.05-second frames until the total reaches the requested time, rounding up. For
            // example, 0.12 runs frames at 0, 0.05 and 0.10, so three frames (0.15 s) in all.
            for (float time = 0; time < p_seconds; time += 0.05f)
                Engine.Frame(0.05f);
        }
    }
}
