/*
 * Keeps the list of save slots and the game being played, and moves data between them and JSON
 * files in the saves folder. InitializeElement lists the files as unverified slots; each
 * TickElement then either runs every queued write or verifies one slot. Loading takes two calls:
 * SelectSlotToLoadGame accepts only a verified, undamaged slot of the current version and sets
 * GameIsLoaded, then LoadGameSelectedSlot reads that file again into _currentGame. Writes take the
 * day and settler count from _currentGame and the game data from the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Save.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Save.Logic
{
    public interface ISaveProjectManager
    {
        event Action OnSlotsListUpdated, OnFailedGameplaySave, OnBeforeGameplayLoad, OnSuccessGameplayLoad, OnFailedGameplayLoad;

        bool CanLoadLatestSlot { get; }
        bool HasSelectedSaveToLoad { get; }
        /// <summary>
        /// The game played is one loaded from a save, not a new one.
        /// </summary>
        bool GameIsLoaded { get; set; }

        List<SaveSlot> GetSaveSlots();
        SaveSlot GetNewestSlot();
        SaveSlot GetDummySlot();
        bool SelectSlotToLoadGame(SaveSlot p_slot);
        bool SelectNewestSlotToLoadGame();
        void LoadGameSelectedSlot();
        void SaveGameToNewSlot(string p_saveName, string p_gameData, Action p_onFinished);
        void SaveGameToSlot(SaveSlot p_slot, string p_gameData, Action p_onFinished);
        void DeleteSlot(SaveSlot p_slot);
        void BeginLoading();
        void EndLoading();
    }

    /// <summary>
    /// The saved games: one file a slot under Application.persistentDataPath. Files are read one a
    /// frame after start; a file that can't be read makes a Damaged slot, another game version an
    /// Obsolete one. Saves are written on the frame after they are asked for.
    /// </summary>
    public class SaveProjectManager : LogicManager<IProjectContainer>, ISaveProjectManager, ILogicElement
    {
        /// <summary>
        /// Used both to find existing saves and to name new ones; files with other extensions are
        /// never listed.
        /// </summary>
        private const string c_extension = ".save";

        /// <summary>
        /// What a slot's file holds.
        /// </summary>
        private class SaveFile
        {
            public string SaveName { get; set; }
            public int Day { get; set; }
            public int SettlersCount { get; set; }
            public long SaveUtcTime { get; set; }
            public string GameVersion { get; set; }
            public bool IsAutoSave { get; set; }
            public string GameData { get; set; }
        }

        private readonly List<SaveSlot> _slots = new List<SaveSlot>();
        /// <summary>
        /// Runs first-in, first-out on the next TickElement.
        /// </summary>
        private readonly Queue<Action> _pendingSaves = new Queue<Action>();
        private SaveSlot _selectedSlot;
        /// <summary>
        /// Replaced by a successful load, or by BeginLoading when no save is loaded or selected.
        /// </summary>
        private SaveFile _currentGame = NewGame();

        public event Action OnSlotsListUpdated, OnFailedGameplaySave, OnBeforeGameplayLoad, OnSuccessGameplayLoad, OnFailedGameplayLoad;

        public SaveProjectManager(IProjectContainer p_container) : base(p_container) { }

        public static string SavesFolder => Path.Combine(Application.persistentDataPath, "Saves");

        public bool GameIsLoaded { get; set; }
        public bool HasSelectedSaveToLoad => _selectedSlot != null;
        /// <summary>
        /// Stays false until every slot is verified: before that a slot's SaveUtcTime is only its
        /// file's write time. The count check keeps GetNewestSlot from handing null to CanLoad,
        /// which would throw.
        /// </summary>
        public bool CanLoadLatestSlot => _slots.Count > 0 && _slots.All(x => !x.IsVerifying) && CanLoad(GetNewestSlot());

        public void InitializeElement()
        {
            // Does nothing if the folder exists, and keeps GetFiles from throwing on the first
            // run.
            Directory.CreateDirectory(SavesFolder);
            foreach (string file in Directory.GetFiles(SavesFolder, "*" + c_extension))
            {
                // Name and time are provisional, from the file name and write time, until Verify
                // replaces them with the file's contents.
                _slots.Add(new SaveSlot
                {
                    SaveName = Path.GetFileNameWithoutExtension(file),
                    FilePath = file,
                    SaveUtcTime = File.GetLastWriteTimeUtc(file).Ticks,
                    IsVerifying = true
                });
            }
        }

        /// <summary>
        /// Writes the saves asked for, else reads one file still to verify.
        /// </summary>
        public void TickElement()
        {
            // Writes take priority: a tick that writes verifies nothing. The while loop also runs
            // saves queued by callbacks during this tick.
            if (_pendingSaves.Count > 0)
            {
                while (_pendingSaves.Count > 0)
                    _pendingSaves.Dequeue()();
                return;
            }

            // Slots are verified in list order, one per tick.
            SaveSlot slot = _slots.FirstOrDefault(x => x.IsVerifying);
            if (slot == null)
                return;
            Verify(slot);
            // Raised whether or not the file turned out to be damaged.
            OnSlotsListUpdated?.Invoke();
        }

        /// <summary>
        /// A new list, but the same slot objects, so a holder sees later changes made by Verify or
        /// Write.
        /// </summary>
        public List<SaveSlot> GetSaveSlots() => _slots.ToList();

        /// <summary>
        /// Null when there are no slots; on equal times the earlier slot in the list wins, as the
        /// sort is stable.
        /// </summary>
        public SaveSlot GetNewestSlot() => _slots.OrderByDescending(x => x.SaveUtcTime).FirstOrDefault();

        /// <summary>
        /// A slot for the game in memory, timed now; it is not in _slots and its FilePath is null.
        /// </summary>
        public SaveSlot GetDummySlot() => ToSlot(_currentGame);

        public bool SelectSlotToLoadGame(SaveSlot p_slot)
        {
            // On refusal the earlier selection and GameIsLoaded are left unchanged.
            if (p_slot == null || !CanLoad(p_slot))
                return false;
            _selectedSlot = p_slot;
            GameIsLoaded = true;
            return true;
        }

        public bool SelectNewestSlotToLoadGame() => SelectSlotToLoadGame(GetNewestSlot());

        /// <summary>
        /// Reads the selected slot's file again and makes its game the one played.
        /// </summary>
        public void LoadGameSelectedSlot()
        {
            SaveSlot slot = _selectedSlot;
            // Cleared before reading, so a failed load leaves nothing selected.
            _selectedSlot = null;
            OnBeforeGameplayLoad?.Invoke();
            // The file is read again, so one changed or removed since verification fails here.
            SaveFile file = Read(slot?.FilePath);
            if (file == null)
            {
                // Marked damaged so CanLoad refuses it from now on; OnSlotsListUpdated is not
                // raised.
                slot.Damaged = true;
                GameIsLoaded = false;
                OnFailedGameplayLoad?.Invoke();
                return;
            }
            _currentGame = file;
            OnSuccessGameplayLoad?.Invoke();
        }

        public void SaveGameToNewSlot(string p_saveName, string p_gameData, Action p_onFinished)
        {
            // Keeps letters, digits and spaces: "Day 3: Camp!" becomes "Day 3 Camp", giving "Day 3
            // Camp_<ticks>.save". The ticks keep equal names apart, and the slot itself keeps the
            // unfiltered name.
            string name = new string(p_saveName.Where(x => char.IsLetterOrDigit(x) || x == ' ').ToArray()).Trim();
            var slot = new SaveSlot
            {
                SaveName = p_saveName,
                FilePath = Path.Combine(SavesFolder, $"{name}_{DateTime.UtcNow.Ticks}{c_extension}")
            };
            // The slot joins _slots only once its write succeeds.
            _pendingSaves.Enqueue(() => Write(slot, p_gameData, p_onFinished, true));
        }

        public void SaveGameToSlot(SaveSlot p_slot, string p_gameData, Action p_onFinished)
        {
            _pendingSaves.Enqueue(() => Write(p_slot, p_gameData, p_onFinished, false));
        }

        public void DeleteSlot(SaveSlot p_slot)
        {
            // A slot not in the list deletes no file.
            if (p_slot == null || !_slots.Remove(p_slot))
                return;
            File.Delete(p_slot.FilePath);
            OnSlotsListUpdated?.Invoke();
        }

        /// <summary>
        /// A game that is neither loaded nor about to be starts anew.
        /// </summary>
        public void BeginLoading()
        {
            // GameIsLoaded is set by a successful selection, so a new game starts only when no
            // save is selected or loaded.
            if (!GameIsLoaded && !HasSelectedSaveToLoad)
                _currentGame = NewGame();
        }

        public void EndLoading() { }

        /// <summary>
        /// GameData stays null and SettlersCount 0.
        /// </summary>
        private static SaveFile NewGame() => new SaveFile { SaveName = "New Game", Day = 1 };

        /// <summary>
        /// Slots still verifying have IsLoaded false, so they are refused too.
        /// </summary>
        private static bool CanLoad(SaveSlot p_slot) => p_slot.IsLoaded && !p_slot.Damaged && !p_slot.Obsolete;

        private void Write(SaveSlot p_slot, string p_gameData, Action p_onFinished, bool p_newSlot)
        {
            // Day and SettlersCount come from _currentGame, not from p_gameData; a null p_gameData
            // keeps the current game's data.
            var file = new SaveFile
            {
                SaveName = p_slot.SaveName,
                Day = _currentGame.Day,
                SettlersCount = _currentGame.SettlersCount,
                SaveUtcTime = DateTime.UtcNow.Ticks,
                GameVersion = Application.version,
                IsAutoSave = p_slot.IsAutoSave,
                GameData = p_gameData ?? _currentGame.GameData
            };
            try
            {
                Directory.CreateDirectory(SavesFolder);
                File.WriteAllText(p_slot.FilePath, JsonSerializer.Serialize(file));
                // Refreshes the slot from what was written, clearing Damaged and, as the version
                // is the current one, Obsolete.
                Fill(p_slot, file);
                if (p_newSlot)
                    _slots.Add(p_slot);
                OnSlotsListUpdated?.Invoke();
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Debug.LogError($"Failed to save the game to {p_slot.FilePath}: {exception.Message}");
                // The saving screen is called back before the failure closes the panels.
                p_onFinished?.Invoke();
                OnFailedGameplaySave?.Invoke();
                return;
            }
            // On success the callback runs after OnSlotsListUpdated.
            p_onFinished?.Invoke();
        }

        private static void Verify(SaveSlot p_slot)
        {
            // Cleared first, so TickElement moves on to the next slot whatever the read gives.
            p_slot.IsVerifying = false;
            SaveFile file = Read(p_slot.FilePath);
            if (file == null)
                p_slot.Damaged = true;
            else
                Fill(p_slot, file);
        }

        /// <summary>
        /// Null when the file is missing or can't be read as a save.
        /// </summary>
        private static SaveFile Read(string p_path)
        {
            try
            {
                var file = JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(p_path));
                // JSON of null, or an object lacking SaveName or GameVersion, counts as
                // unreadable.
                return file?.SaveName == null || file.GameVersion == null ? null : file;
            }
            catch (Exception exception) when (exception is IOException || exception is JsonException || exception is UnauthorizedAccessException || exception is ArgumentException)
            {
                return null;
            }
        }

        private static void Fill(SaveSlot p_slot, SaveFile p_file)
        {
            p_slot.SaveName = p_file.SaveName;
            p_slot.Day = p_file.Day;
            p_slot.SettlersCount = p_file.SettlersCount;
            p_slot.SaveUtcTime = p_file.SaveUtcTime;
            p_slot.GameVersion = p_file.GameVersion;
            p_slot.IsAutoSave = p_file.IsAutoSave;
            // Any difference in the version string makes the slot obsolete, whether older or
            // newer.
            p_slot.Obsolete = p_file.GameVersion != Application.version;
            p_slot.Damaged = false;
            p_slot.IsLoaded = true;
        }

        /// <summary>
        /// Fill takes the file's values; time, version and the flags are then set as for a save
        /// made now.
        /// </summary>
        private static SaveSlot ToSlot(SaveFile p_file)
        {
            var slot = new SaveSlot();
            Fill(slot, p_file);
            slot.SaveUtcTime = DateTime.UtcNow.Ticks;
            slot.GameVersion = Application.version;
            slot.Obsolete = false;
            slot.IsAutoSave = false;
            return slot;
        }
    }

    /// <summary>
    /// Binds the save manager to the project container.
    /// </summary>
    [CreateAssetMenu(menuName = "KR/Installers/Save Project Installer")]
    public class SaveProjectInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            // One instance, created at install, serves its interfaces and its own type.
            Container.BindInterfacesAndSelfTo<SaveProjectManager>().AsSingle().NonLazy();
        }
    }
}
