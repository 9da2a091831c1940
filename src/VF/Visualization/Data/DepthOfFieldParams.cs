using DG.Tweening;

namespace ElleLia.VF.Visualization.Data
{
    /// <summary>
    /// A request for depth of field: the focus distance, how to tween to it, and who asked.
    /// </summary>
    public struct DepthOfFieldParams
    {
        /// <summary>
        /// Applies at once even while another request holds the depth of field.
        /// </summary>
        public bool Override;
        public Ease Ease;
        public float Duration;
        public float FocusDistance;
        public object Publisher;
    }
}
