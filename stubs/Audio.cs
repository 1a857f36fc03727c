// Stand-in for the game engine's audio mixer: exposed parameters held as numbers, no sound
// (see shared/ENGINE.md).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            this.parameters[name] = value;
            return true;
        }

        /// <summary>
        /// False for a parameter never set.
        /// </summary>
        public bool GetFloat(string name, out float value) => this.parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
