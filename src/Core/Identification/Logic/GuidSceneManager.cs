using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Identification.Logic
{
    /// <summary>
    /// Gives a scene object a GUID that other objects and saves refer to it by.
    /// </summary>
    public class GuidComponent : MonoBehaviour
    {
        [SerializeField] private string _guid = string.Empty;

        public string Guid => _guid;
    }

    public interface IGuidSceneManager
    {
        GameObject ResolveGuid(string p_guid);
    }

    public class GuidSceneManager : LogicManager<ISceneContainer>, IGuidSceneManager
    {
        public GuidSceneManager(ISceneContainer p_container) : base(p_container) { }

        /// <summary>
        /// The object of the scene carrying the GUID, inactive ones included; null when none does.
        /// </summary>
        public GameObject ResolveGuid(string p_guid) =>
            ((Component) Container).gameObject.scene.GetRootGameObjects()
                                   .SelectMany(x => x.GetComponentsInChildren<GuidComponent>(true))
                                   .FirstOrDefault(x => x.Guid == p_guid)?.gameObject;
    }
}
