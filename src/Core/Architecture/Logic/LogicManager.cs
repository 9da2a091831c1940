using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// Element of a container: called once when the container initializes, then every frame.
    /// </summary>
    public interface ILogicElement
    {
        void InitializeElement();
        void TickElement();
    }

    /// <summary>
    /// Manager that joins its container's elements when it is built.
    /// </summary>
    public abstract class LogicManager<TContainer> where TContainer : IContainer
    {
        protected LogicManager(TContainer p_container)
        {
            Container = p_container;
            p_container.AddElement(this);
        }

        protected TContainer Container { get; }
    }
}
