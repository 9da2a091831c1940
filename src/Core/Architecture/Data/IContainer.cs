using System;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public interface IContainer
    {
        T GetElement<T>(bool p_required = false) where T : class;
        void AddElement(object p_element);
    }

    /// <summary>
    /// The container of the whole run: project managers and databases.
    /// </summary>
    public interface IProjectContainer : IContainer
    {
        ElementsCollection Databases { get; }
    }

    /// <summary>
    /// The container of one scene: its managers, with the project container behind them.
    /// </summary>
    public interface ISceneContainer : IContainer, IDisposable
    {
        IProjectContainer Project { get; }
        GameObject InstantiatePrefab(GameObject p_prefab);
    }
}
