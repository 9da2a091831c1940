/*
 * Zenject installer that instantiates the canvas prefab through the scene container and takes its
 * LoadingUiRefs. It then binds one non-lazy LoadingPresentationSceneManager under its interfaces
 * and its own type, passing the refs, the tips and the loading-screen sprites as constructor
 * arguments.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.UI.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Installer asset that creates the loading screen canvas and binds its scene manager.
    /// </summary>
    [CreateAssetMenu(menuName = "KR/Installers/Loading Presentation Installer")]
    public class LoadingPresentationSceneInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private GameObject _canvasPrefab = null;
        [SerializeField] private TipData[] _tips;
        [Space]
        [SerializeField] private Sprite[] _loadingScreens = null;
        public override void InstallBindings()
        {
            var uiRefs = Container.Resolve<ISceneContainer>().InstantiatePrefab(_canvasPrefab).GetComponent<LoadingUiRefs>();
            Container.BindInterfacesAndSelfTo<LoadingPresentationSceneManager>().AsSingle()
                .WithArguments(uiRefs,_tips,_loadingScreens).NonLazy();
        }
    }
}
