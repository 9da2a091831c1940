using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// The loading screen's manager: an element of the loading scene's container.
    /// </summary>
    public interface ILoadingPresentationSceneManager : ILogicElement
    {
    }
}
