using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.UI.Data
{
    /// <summary>
    /// Wrapper for a list of url definitions that can be accessed in code.
    /// </summary>
    [CreateAssetMenu(menuName = "Databases/Url Database")]
    public sealed class UrlLinkDatabaseSO : DatabaseSO<UrlLinkDefinitionSO>
    {
        [field: SerializeField]
        public override UrlLinkDefinitionSO[] Elements { get; set; }
    }
}
