/*
 * Leaves gameplay for the main menu or a new game scene: the cursor is hidden, the HUD panel fades
 * out, and the fade's completion callback loads the scene. LoadScene disables input, disposes the
 * scene container if it is initialized, starts save loading and then requests the async scene
 * load.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;

namespace ElleLia.VF.UI.Presentation
{
    public static class GameplayMenuSceneLoader
    {
        public static void LoadMainMenu(ISceneContainer p_sceneContainer)
        {
            PanelController.SetCursorAvailability(false);
            p_sceneContainer.GetElement<UiSceneManager>(true).GetPanel<HUDPanelController>(string.Empty)
                .FadeOut(1,()=> LoadScene(p_sceneContainer,(int)LoadScenesType.MENU));
        }

        public static void LoadGame(ISceneContainer p_sceneContainer)
        {
            PanelController.SetCursorAvailability(false);
            p_sceneContainer.GetElement<UiSceneManager>(true).GetPanel<HUDPanelController>(string.Empty)
                .FadeOut(1,()=> LoadScene(p_sceneContainer,(int)LoadScenesType.GAME));
        }

        /// <summary>
        /// p_sceneIndex is a LoadScenesType value cast to int and is handed to the scene manager's
        /// async load.
        /// </summary>
        private static void LoadScene(ISceneContainer p_sceneContainer,int p_sceneIndex)
        {
            IInputSceneManager inputManager = p_sceneContainer
                .GetElement<IInputSceneManager>(true);
            IScenesProjectManager sceneManager = p_sceneContainer.Project
                .GetElement<IScenesProjectManager>(true);
            ISaveProjectManager saveManager = p_sceneContainer.Project
                .GetElement<ISaveProjectManager>(true);
            
            // Input is disabled before the scene container it came from is disposed.
            inputManager.DisableInput();
            
            // This is a mediocre solution to avoid throwing exceptions with Zenject context / containers
            // The only way of triggering a save OnReturnToTitleMenu event, without throwing an exception.
            SceneContainer sceneContainer = (SceneContainer) p_sceneContainer;

            if (sceneContainer.IsInitialized)
                sceneContainer.Dispose();
            
            saveManager.BeginLoading();
            
            sceneManager.LoadSceneAsync(p_sceneIndex);
        }
    }
}
