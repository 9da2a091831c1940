/*
 * Contract for objects that raise an event asking to start a new game.
 */
using System;

namespace ElleLia.VF.UI.Presentation
{
    public interface IMenuStartGameRequester
    {
        event Action OnStartNewGameRequest;
    }
}
