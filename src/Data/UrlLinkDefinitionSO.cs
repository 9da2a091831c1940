using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.UI.Data
{
    /// <summary>
    /// Holder for a single url link data to be used by elsewhere.
    /// </summary>
    [CreateAssetMenu(menuName = "Definitions/Url Definitions")]
    public sealed class UrlLinkDefinitionSO : DatabaseElementSO
    {
        [SerializeField] private string _url;
        
        public string Url => _url;
        
        /// <summary>
        /// Display name strips every "SO" and turns underscores into spaces, e.g. "Discord_LinkSO"
        /// becomes "Discord Link".
        /// </summary>
        public override string ElementName => name.Replace("SO", "").Replace("_", " ");
    }
}
