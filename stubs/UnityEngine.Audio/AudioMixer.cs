// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerSnapshot): keeps the exposed parameter values and the snapshot last transitioned to; no sound is mixed. Not the real library.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        // The snapshot that the last TransitionTo on one of this mixer's snapshots moved to.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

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

        public bool ClearFloat(string name)
        {
            return name != null && parameters.Remove(name);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        // A blank snapshot belongs to no mixer; the scene may give it one.
        public AudioMixer audioMixer { get; set; }

        // The snapshot that the last TransitionTo (on any snapshot) moved to, and its time.
        public static AudioMixerSnapshot Active { get; private set; }
        public static float LastTransitionTime { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            Active = this;
            LastTransitionTime = timeToReach;
            if (audioMixer != null)
                audioMixer.currentSnapshot = this;
        }
    }
}
