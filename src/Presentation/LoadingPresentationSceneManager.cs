/*
 * Runs the loading screen as a per-tick state machine. After a short delay it loads the gameplay
 * scene additively, finds that scene's SceneContext and container, and waits for the container to
 * initialize. It then loads the selected save if there is one, and waits for the player's continue
 * input before fading out. While loading, time is held in WAIT mode and the gameplay scene's
 * EventSystem and input stay off; the exit turns them back on, starts time flow, the tutorial
 * entrance and audio, and unloads the loading scene. A failed save load disposes both containers
 * and returns to the menu.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Tutorial.Entrance.Logic;
using ElleLia.VF.UI.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace ElleLia.VF.UI.Presentation
{
    internal class LoadingPresentationSceneManager : LogicManager<ISceneContainer>, ILoadingPresentationSceneManager
    {
        private readonly LoadingUiRefs _refs;
        private readonly TipData[] _tips = null;
        private readonly Sprite[] _loadingScreens = null;
        private ITimeProjectManager _timeManager = null;
        private ISaveProjectManager _saveManager = null;
        private IInputSceneManager _inputManager = null;
        /// <summary>
        /// Counts unscaled seconds from the second tick on; it drives the start delay, the icon
        /// spin and the prompt blink.
        /// </summary>
        private float _loadingTimer = 0;
        private AsyncOperation _loadingScene = null;
        private EventSystem _buildEventSystem = null;
        private SceneContext _buildSceneContext = null;
        private SceneContainer _buildSceneContainer = null;
        /// <summary>
        /// Changed only through SetStatus, which also runs the entry work for UNLOADING.
        /// </summary>
        private LoadingSceneStatus _status;
        private bool _firstLoop = true;
        /// <summary>
        /// Seconds of unscaled time to wait before the gameplay scene load starts.
        /// </summary>
        private float _loadingThreshold = .3f;
        public LoadingPresentationSceneManager(ISceneContainer p_container, LoadingUiRefs p_refs, TipData[] p_tips,
            Sprite[] p_loadingScreens) : base(p_container)
        {
            _refs = p_refs;
            _tips = p_tips;
            _loadingTimer = 0;
            _refs.MainGroup.alpha = 1;
            SetStatus(LoadingSceneStatus.WAITING_FOR_LOAD);
            SetTipText();
           
            _loadingScreens = p_loadingScreens;
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Length-1 can be picked.
            _refs.LoadingScreen.sprite = _loadingScreens[UnityEngine.Random.Range (0, _loadingScreens.Length)];
            
            _refs.PressToContinueGroup.alpha = 0f;
        }
        public void InitializeElement()
        {
            _timeManager = Container.Project.GetElement<ITimeProjectManager>(true);
            _saveManager = Container.Project.GetElement<ISaveProjectManager>(true);
            _inputManager = Container.GetElement<IInputSceneManager>(true);
            // Time is held in WAIT mode while loading, and OnLoadingExit sets it back to FLOW.
            _timeManager.SetTimeMode(TimeMode.WAIT);
        }
        public void TickElement()
        {
            // The first loop is skipped.
            if (_firstLoop)
            {
                _firstLoop = false;
                return;
            }
            
            // Uses the unscaled delta, so the timer keeps running while game time is held.
            _loadingTimer += Time.unscaledDeltaTime;
            
            RotateIcons();
            
            // Statuses without a case here, LOADING_BUILD and IDLE, do nothing on a tick and wait
            // for a callback to move them on.
            switch (_status)
            {
                case LoadingSceneStatus.WAITING_FOR_LOAD:
                    if(_loadingTimer >= _loadingThreshold)
                        LoadBuild();
                    break;
                // Reached from OnLoadedBuildScene once the additive load completes.
                case LoadingSceneStatus.GET_CONTEXT:
                    TryResolveSceneContext();
                    break;
                case LoadingSceneStatus.WAIT_FOR_INITIALIZE:
                    if (_buildSceneContainer.IsInitialized)
                    {
                        // The handlers are subscribed before LoadGameSelectedSlot is called, so a
                        // result raised during that call still reaches them.
                        _saveManager.OnFailedGameplayLoad += FailedLoadSaveHandler;
                        _saveManager.OnSuccessGameplayLoad += SuccessLoadSaveHandler;
                        if (_saveManager.HasSelectedSaveToLoad)
                        {
                            _saveManager.LoadGameSelectedSlot();
                            SetStatus(LoadingSceneStatus.WAITING_FOR_LOAD_SAVE);
                        }
                        else
                        {
                            // With no save selected, the handlers are removed again and the player
                            // is asked to continue at once.
                            _saveManager.OnFailedGameplayLoad -= FailedLoadSaveHandler;
                            _saveManager.OnSuccessGameplayLoad -= SuccessLoadSaveHandler;
                            WaitForUserContinue();
                        }
                    }
                    break;
                case LoadingSceneStatus.WAITING_FOR_USER_COMPLETE:
                    // |cos t| makes the prompt blink between alpha 0 and 1 with a period of π
                    // seconds; for example, t = π/2 gives 0 and t = π gives 1.
                    _refs.PressToContinueGroup.alpha = Mathf.Abs(Mathf.Cos(_loadingTimer));
                    break;
                case LoadingSceneStatus.UNLOADING:
                    // At 1.5 per second, the group fades from alpha 1 to 0 in about 0.67 seconds.
                    _refs.MainGroup.alpha -= Time.unscaledDeltaTime*1.5f;
                    if (_refs.MainGroup.alpha <= 0)
                    {
                        _saveManager.EndLoading();
                        OnLoadingExit();
                        // The scene unloads over the next frames, and the exit runs only once.
                        SetStatus(LoadingSceneStatus.IDLE);
                    }
                    break;
            }
        }

        private void RotateIcons()
        {
            var eulers = _refs.IconGO.transform.eulerAngles;
            // Angle = t/π·360 degrees, which is one full turn every π seconds; for example, t =
            // π/2 gives 180°.
            eulers.y = _loadingTimer / Mathf.PI * 360;
            _refs.IconGO.transform.rotation = Quaternion.Euler(eulers);
        }

        private void WaitForUserContinue()
        {
            SetStatus(LoadingSceneStatus.WAITING_FOR_USER_COMPLETE);

            // The handler removes itself on the first press, so later presses change nothing.
            _inputManager.UiInputLayout.CompleteLoading.OnPerformed += CompleteLoadingHandler;
        }

        private void CompleteLoadingHandler()
        {
            _inputManager.UiInputLayout.CompleteLoading.OnPerformed -= CompleteLoadingHandler;
            SetStatus(LoadingSceneStatus.UNLOADING);
        }

        private void OnLoadingExit()
        {
            // Turns back on what loading held back: the scene's EventSystem, time flow and input.
            _buildEventSystem.enabled = true;
            _timeManager.SetTimeMode(TimeMode.FLOW);
            _buildSceneContainer.GetElement<ITutorialEntranceSceneManager>(true).TryPlay();
            _buildSceneContainer.GetElement<IInputSceneManager>(true).EnableInput();
            _buildSceneContainer.GetElement<ISceneAudioManager>(true).InitializeAudio();
            SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(_refs.LoadingScene));
        }

        private void OnPreLoadingExit()
        {
            // Entering UNLOADING stops the tutorial entrance only when a save was loaded, and
            // OnLoadingExit then calls TryPlay.
            if(_saveManager.GameIsLoaded)
                _buildSceneContainer.GetElement<ITutorialEntranceSceneManager>(true).Stop();
        }

        private void SuccessLoadSaveHandler()
        {
            _saveManager.OnFailedGameplayLoad -= FailedLoadSaveHandler;
            _saveManager.OnSuccessGameplayLoad -= SuccessLoadSaveHandler;
            Debug.Log("Finished loading save");
            WaitForUserContinue();
        }

        private void FailedLoadSaveHandler()
        {
            _saveManager.OnFailedGameplayLoad -= FailedLoadSaveHandler;
            _saveManager.OnSuccessGameplayLoad -= SuccessLoadSaveHandler;
            Debug.Log("Failed to load gameplay save file -> going back to main menu!");
            // Both containers are disposed before returning to the main menu so neither scene
            // keeps running.
            _buildSceneContainer.Dispose();
            ((SceneContainer) Container).Dispose();
            // LoadSceneAsync without a mode loads in single mode, which replaces the scenes that
            // are open.
            SceneManager.LoadSceneAsync((int)LoadScenesType.MENU);
        }
        
        private void SetStatus(LoadingSceneStatus p_status)
        {
            _status = p_status;

            // UNLOADING is the only status with entry work, so OnPreLoadingExit runs each time the
            // status switches to it.
            switch (_status)
            {
                case LoadingSceneStatus.UNLOADING:
                    OnPreLoadingExit();
                    break;
            }
        }

        private void SetTipText()
        {
            if (_tips.Length == 0)
                return;

            var random = new System.Random();
            // Next() is never negative, so the modulo gives 0..Length-1; for example, Next() = 17
            // with 5 tips picks index 2.
            var rIndex = random.Next() % _tips.Length;
            
            _refs.TipTitle.SetText(_tips[rIndex].Title.GetLocalizedString());
            _refs.TipText.SetText(_tips[rIndex].Content.GetLocalizedString());
        }

        private void LoadBuild()
        {
            _loadingScene = SceneManager.LoadSceneAsync(_refs.GameplayScene, LoadSceneMode.Additive);
            _loadingScene.allowSceneActivation = true;
            _loadingScene.completed += OnLoadedBuildScene;
            SetStatus(LoadingSceneStatus.LOADING_BUILD);
        }

        private void OnLoadedBuildScene(AsyncOperation p_operation)
        {
            // Makes the gameplay scene the active one, so objects created from now on go into it.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(_refs.GameplayScene));
            SetStatus(LoadingSceneStatus.GET_CONTEXT);
        }
        private void TryResolveSceneContext()
        {
            // The scene's EventSystem, on whichever root it stands, is disabled, and the first root
            // with a SceneContext ends the search.
            GameObject[] roots = SceneManager.GetSceneByName(_refs.GameplayScene).GetRootGameObjects();
            _buildEventSystem = roots.Select(x => x.GetComponentInChildren<EventSystem>()).FirstOrDefault(x => x != null);
            if (_buildEventSystem != null && _buildEventSystem.enabled)
                _buildEventSystem.enabled = false;
            foreach (GameObject root in roots)
            {
                _buildSceneContext = root.GetComponentInChildren<SceneContext>();
                if (_buildSceneContext != null)
                {
                    // If the context has already resolved, the container is read now; otherwise
                    // ticks stay idle until OnPostResolve calls GetSceneContainer.
                    if (_buildSceneContext.HasResolved)
                        GetSceneContainer();
                    else
                    {
                        _buildSceneContext.OnPostResolve.AddListener(GetSceneContainer);
                        SetStatus(LoadingSceneStatus.IDLE);
                    }
                    return;
                }
            }
            // With no SceneContext found yet, the status stays GET_CONTEXT and the search runs
            // again on the next tick.
            Debug.LogError("Failed to find scene context :<");
        }

        private void GetSceneContainer()
        {
            // RemoveListener does nothing when the listener was never added, so both the direct
            // call and the OnPostResolve call can run this.
            _buildSceneContext.OnPostResolve.RemoveListener(GetSceneContainer);
            _buildSceneContainer = (SceneContainer) _buildSceneContext.Container.Resolve<ISceneContainer>();
            // The gameplay scene's input stays off until OnLoadingExit turns it on.
            _buildSceneContainer.GetElement<IInputSceneManager>(true).DisableInput();
            SetStatus(LoadingSceneStatus.WAIT_FOR_INITIALIZE);
        }
    }
}
