/*
 * Keeps the current TimeMode for the whole run and sets Unity's global time scale from it.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;

namespace ElleLia.Core.Time.Logic
{
    public interface ITimeProjectManager
    {
        TimeMode CurrentTimeMode { get; }
        void SetTimeMode(TimeMode p_mode);
    }

    public class TimeProjectManager : LogicManager<IProjectContainer>, ITimeProjectManager
    {
        public TimeProjectManager(IProjectContainer p_container) : base(p_container) { }

        public TimeMode CurrentTimeMode { get; private set; } = TimeMode.Normal;

        public void SetTimeMode(TimeMode p_mode)
        {
            CurrentTimeMode = p_mode;
            // Paused and WAIT give a scale of 0, every other mode 1; at 0, Time.deltaTime is 0, so
            // the timed effect conditions stop advancing until another mode is set.
            UnityEngine.Time.timeScale = p_mode == TimeMode.Paused || p_mode == TimeMode.WAIT ? 0 : 1;
        }
    }
}
