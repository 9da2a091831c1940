/*
 * Binds the time, scenes and coroutines managers into the DiContainer that ProjectContainer
 * creates and hands to each of its installers.
 */
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// Binds the framework's project managers: time, scenes and coroutines.
    /// </summary>
    [CreateAssetMenu(menuName = "KR/Installers/Core Project Installer")]
    public class CoreProjectInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            // BindInterfacesAndSelfTo maps the manager's interfaces and its own type to one shared
            // instance; NonLazy has Zenject create it without waiting for a request, and its
            // LogicManager constructor then adds it to the bound IProjectContainer.
            Container.BindInterfacesAndSelfTo<TimeProjectManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScenesProjectManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CoroutinesProjectManager>().AsSingle().NonLazy();
        }
    }
}
