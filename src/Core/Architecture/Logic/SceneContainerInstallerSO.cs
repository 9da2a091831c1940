using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// The framework's installer, first in every SceneContext: makes the scene's container, binds
    /// it as ISceneContainer before any other installer runs, then the core scene managers.
    /// </summary>
    [CreateAssetMenu(menuName = "KR/Installers/Scene Container Installer")]
    public class SceneContainerInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            var sceneContainer = Container.Resolve<SceneContext>().gameObject.AddComponent<SceneContainer>();
            Container.BindInstance<ISceneContainer>(sceneContainer);
            Container.BindInterfacesAndSelfTo<InputSceneManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CoroutinesSceneManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GuidSceneManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EffectsSceneManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<UiSceneManager>().AsSingle().NonLazy();
        }
    }
}
