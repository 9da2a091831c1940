/*
 * A Zenject installer asset that registers three scene managers as single instances under their
 * interfaces and own types, each created at install rather than on first request.
 */
using ElleLia.Core.Audio.Logic;
using ElleLia.VF.Tutorial.Entrance.Logic;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.VF
{
    /// <summary>
    /// Binds the gameplay scene's own managers: post-processing, the tutorial's entrance and the
    /// scene's audio.
    /// </summary>
    [CreateAssetMenu(menuName = "KR/Installers/Gameplay Scene Installer")]
    public class GameplaySceneInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private float _defaultFocusDistance = 10f;
        [SerializeField] private AK.Wwise.Event[] _sceneSounds = new AK.Wwise.Event[0];

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<PostProcessingSceneManager>().AsSingle().WithArguments(_defaultFocusDistance).NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialEntranceSceneManager>().AsSingle().NonLazy();
            // The array is wrapped in an object array because WithArguments takes params object[];
            // passed bare, its elements would become separate arguments.
            Container.BindInterfacesAndSelfTo<SceneAudioManager>().AsSingle().WithArguments(new object[] { _sceneSounds }).NonLazy();
        }
    }
}
