using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Container of one scene, made by the scene's SceneContainerInstallerSO.
    /// </summary>
    public class SceneContainer : LogicContainer, ISceneContainer
    {
        public IProjectContainer Project => ProjectContainer.Instance;

        /// <summary>
        /// The instance belongs to this container's scene, so it is unloaded with it.
        /// </summary>
        public GameObject InstantiatePrefab(GameObject p_prefab)
        {
            GameObject instance = Instantiate(p_prefab);
            SceneManager.MoveGameObjectToScene(instance, gameObject.scene);
            return instance;
        }

        private void Start() => InitializeElements();
    }
}
