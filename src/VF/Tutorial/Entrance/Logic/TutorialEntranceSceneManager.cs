using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.VF.Tutorial.Entrance.Logic
{
    public interface ITutorialEntranceSceneManager
    {
        void TryPlay();
        void Stop();
    }

    /// <summary>
    /// The tutorial's entrance of a new game: it plays unless it was stopped first, as for a loaded
    /// game.
    /// </summary>
    public class TutorialEntranceSceneManager : LogicManager<ISceneContainer>, ITutorialEntranceSceneManager
    {
        public TutorialEntranceSceneManager(ISceneContainer p_container) : base(p_container) { }

        public bool IsPlaying { get; private set; }
        public bool IsStopped { get; private set; }

        public void TryPlay()
        {
            if (IsStopped || IsPlaying)
                return;
            IsPlaying = true;
            Debug.Log("Tutorial entrance plays");
        }

        public void Stop()
        {
            IsStopped = true;
            IsPlaying = false;
        }
    }
}
