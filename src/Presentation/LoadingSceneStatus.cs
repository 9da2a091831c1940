/*
 * States of a loading scene, with explicit values from 0 for waiting to 7 for idle.
 */
namespace ElleLia.VF.UI.Presentation
{
    public enum LoadingSceneStatus
    {
        WAITING_FOR_LOAD = 0,
        LOADING_BUILD = 1,
        GET_CONTEXT = 2,
        WAIT_FOR_INITIALIZE = 3,
        WAITING_FOR_LOAD_SAVE = 4,
        WAITING_FOR_USER_COMPLETE = 5,
        UNLOADING = 6,
        IDLE = 7
    }
}
