/*
 * Loads scenes by build index for the whole run; ProjectContainer's Start uses it to leave the
 * boot scene for the menu.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElleLia.Core.Management.Logic
{
    /// <summary>
    /// Build indexes of the scenes the game switches between.
    /// </summary>
    public enum LoadScenesType
    {
        /// <summary>
        /// These are build indexes, so reordering scenes in the build settings changes which scene
        /// each value loads.
        /// </summary>
        MENU = 1,
        GAME = 2
    }

    public interface IScenesProjectManager
    {
        AsyncOperation LoadSceneAsync(int p_sceneIndex);
    }

    public class ScenesProjectManager : LogicManager<IProjectContainer>, IScenesProjectManager
    {
        public ScenesProjectManager(IProjectContainer p_container) : base(p_container) { }

        /// <summary>
        /// The default single mode replaces the open scenes; objects kept with DontDestroyOnLoad,
        /// such as the ProjectContainer, survive the switch.
        /// </summary>
        public AsyncOperation LoadSceneAsync(int p_sceneIndex) => SceneManager.LoadSceneAsync(p_sceneIndex);
    }
}
