/*
 * Posts a fixed set of Wwise events when InitializeAudio is called. The manager joins its scene
 * container through LogicManager, but it is not an ILogicElement, so the container neither
 * initializes nor ticks it.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Audio.Logic
{
    public interface ISceneAudioManager
    {
        void InitializeAudio();
    }

    /// <summary>
    /// Starts the scene's sounds, posted on the main camera.
    /// </summary>
    public class SceneAudioManager : LogicManager<ISceneContainer>, ISceneAudioManager
    {
        private readonly AK.Wwise.Event[] _sounds;

        public SceneAudioManager(ISceneContainer p_container, AK.Wwise.Event[] p_sounds) : base(p_container)
        {
            _sounds = p_sounds;
        }

        public void InitializeAudio()
        {
            // Each event is posted on the main camera's object, so the scene needs a camera tagged
            // MainCamera when this runs.
            foreach (AK.Wwise.Event sound in _sounds)
                sound.Post(Camera.main.gameObject);
        }
    }
}
