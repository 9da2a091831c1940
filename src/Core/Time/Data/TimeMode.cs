namespace ElleLia.Core.Time.Data
{
    /// <summary>
    /// How game time runs: Paused and WAIT stop it, the others let it run.
    /// </summary>
    public enum TimeMode
    {
        Normal,
        RealTime,
        Play,
        Move,
        FLOW,
        Paused,
        WAIT
    }
}
