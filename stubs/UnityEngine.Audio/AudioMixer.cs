// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerSnapshot): keeps the exposed parameter values; no sound is mixed. Not the real library.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // Every name counts as an exposed parameter here, so the value is always kept.
        public bool SetFloat(string name, float value)
        {
            if (name == null)
                return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value))
                return true;
            value = 0f;
            return false;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        // No sound is mixed, so there is nothing to move to.
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
