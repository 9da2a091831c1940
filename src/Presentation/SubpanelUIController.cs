/*
 * A tab subpanel. The constructor looks up its section button and selection highlight in the
 * second panel-element group and starts with the highlight hidden. Activation shows the highlight
 * and every nested subpanel, and deactivation hides them again.
 */
using UnityEngine;
using UnityEngine.UI;

using ElleLia.Core.UI.Logic;

namespace ElleLia.VF.UI.Presentation
{
    public partial class SubpanelUIController : PanelController
    {
        public Button SectionButton { get; private set; }
        public Image Selection { get; private set; }

        public SubpanelUIController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            SectionButton = PanelReferences.PanelElements[1].GetReference<Button>("Button");
            Selection = PanelReferences.PanelElements[1].GetReference<Image>("Selection");
            Selection.gameObject.SetActive(false);
        }

        public override void PreActivationLogic()
        {
            Selection.gameObject.SetActive(true);

            foreach (var subPanel in SubPanels)
            {
                // Nested subpanels use a zero fade time, so they appear together with the tab
                // instead of fading in after it.
                subPanel.Value.ShowHidePanel(true, 0f, false);
            }
        }

        public override void PreDeactivationLogic()
        {
            Selection.gameObject.SetActive(false);

            foreach (var subPanel in SubPanels)
            {
                subPanel.Value.ShowHidePanel(false, 0f, true);
            }
        }
    }
}
