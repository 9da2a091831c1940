/*
 * Asset created from the editor menu. It pairs one effect definition with the sprites the UI shows
 * for that effect.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using UnityEngine;

namespace ElleLia.VF.UI.Data
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Effects/Effect UI Config")]
    public class EffectUIConfigSO : DatabaseElementSO
    {
        public EffectDefinitionSO Definition;
        public Sprite Icon;
        public bool HasDifferentAffectionSprites;
        public Sprite PositiveIcon;
        public Sprite NegativeIcon;
        
        /// <summary>
        /// Removes every "Config" from the asset name, so "BurnConfig" is listed as "Burn".
        /// </summary>
        public override string ElementName => name.Replace("Config", "");
    }
}
