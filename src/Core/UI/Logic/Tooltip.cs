using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// Tooltip of a panel, found among the panel's descendants by its object's name.
    /// </summary>
    public class Tooltip : MonoBehaviour
    {
        public void HideTooltip() => gameObject.SetActive(false);
    }
}
