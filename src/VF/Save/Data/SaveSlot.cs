namespace ElleLia.VF.Save.Data
{
    /// <summary>
    /// One saved game, as listed on the save and load screens.
    /// </summary>
    public class SaveSlot
    {
        public string SaveName;
        public int Day;
        public int SettlersCount;
        /// <summary>
        /// Ticks of the UTC time of the save.
        /// </summary>
        public long SaveUtcTime;
        public string GameVersion;
        public bool IsAutoSave;
        /// <summary>
        /// The file could not be read.
        /// </summary>
        public bool Damaged;
        /// <summary>
        /// The file is still being read.
        /// </summary>
        public bool IsVerifying;
        /// <summary>
        /// The file was read and its details are known.
        /// </summary>
        public bool IsLoaded;
        /// <summary>
        /// Saved by another game version.
        /// </summary>
        public bool Obsolete;
        /// <summary>
        /// The slot's file; null for a game not saved yet.
        /// </summary>
        public string FilePath;
    }
}
