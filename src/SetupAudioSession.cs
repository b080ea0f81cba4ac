/*
 * Gives lazy access to a single component on a new "AudioSession" GameObject that survives scene
 * loads.
 */
using UnityEngine;

public class SetupAudioSession : MonoBehaviour
{
    private static SetupAudioSession _singleton;

    public static SetupAudioSession singleton
    {
        get
        {
            // Unity's overloaded null check also counts a destroyed component as null, so a new
            // object is made in that case.
            if (!_singleton)
            {
                var obj = new GameObject("AudioSession");
                DontDestroyOnLoad(obj);
                _singleton = obj.AddComponent<SetupAudioSession>();
                _singleton.Setup();
            }

            return _singleton;
        }
    }
    
    public void Boo()
    {
        
    }

    private void Setup()
    {
    }
    
    public void Refresh()
    {
    }
}
