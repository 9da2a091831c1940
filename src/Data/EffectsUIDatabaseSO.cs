/*
 * Database asset of effect UI configs that is searched by effect ID. It also holds one shared
 * positive sprite and one shared negative sprite.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.UI.Data
{
    [CreateAssetMenu(menuName = "Databases/Effects/Effects UI Database")]
    public class EffectsUIDatabaseSO : DatabaseSO<EffectUIConfigSO>
    {
        [field: SerializeField] public override EffectUIConfigSO[] Elements { get; set; }

        public string SaveNewDataPath = "Assets";
        [SerializeField] private Sprite _positiveIcon;
        [SerializeField] private Sprite _negativeIcon;


        public EffectUIConfigSO GetConfig(UintID p_id)
        {
            // Scans the configs in order and returns the first match. Configs with no definition
            // are skipped, and null comes back when none match.
            return Elements.FirstOrDefault(x => x.Definition != null && x.Definition.ElementID == p_id);
        }

        public Sprite PositiveIcon => _positiveIcon;

        public Sprite NegativeIcon => _negativeIcon;
    }
}
