/*
 * Turns an interactable button's interactable flag off and then on again, so Unity's Selectable
 * runs its state transition anew; a button that is not interactable is left as it is.
 */
using UnityEngine.UI;
using UnityEngine;

namespace ElleLia.VF.UI
{
    public class ButtonSelectionRefreshController : MonoBehaviour
    {
        public void ResetButtonStage(Button p_button)
        {
            if (!p_button.interactable)
                return;
            
            p_button.interactable = false;
            p_button.interactable = true;
        }
    }
}
