using ElleLia.Core.Management.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Container of the whole run, on the boot scene's object that outlives every scene: its
    /// installers bind the project managers, and its databases are looked up by type.
    /// </summary>
    public class ProjectContainer : LogicContainer, IProjectContainer
    {
        [SerializeField] private ScriptableObjectInstaller[] _installers = new ScriptableObjectInstaller[0];
        [SerializeField] private ScriptableObject[] _databases = new ScriptableObject[0];

        public static ProjectContainer Instance { get; private set; }

        public ElementsCollection Databases { get; } = new ElementsCollection();

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            foreach (ScriptableObject database in _databases)
                Databases.AddElement(database);

            var container = new DiContainer();
            container.BindInstance<IProjectContainer>(this);
            foreach (ScriptableObjectInstaller installer in _installers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
        }

        /// <summary>
        /// Once the project managers are ready, the boot scene hands over to the main menu.
        /// </summary>
        private void Start()
        {
            InitializeElements();
            GetElement<IScenesProjectManager>(true).LoadSceneAsync((int) LoadScenesType.MENU);
        }
    }
}
