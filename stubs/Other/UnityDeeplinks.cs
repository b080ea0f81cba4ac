// Stand-in for UnityDeeplinks: deep links come from the device, and none come here; the component only exists. Not the real library.
using UnityEngine;

/// <summary>singleton is made once on its own GameObject kept with DontDestroyOnLoad (and again if destroyed).</summary>
public class UnityDeeplinks : MonoBehaviour
{
    private static UnityDeeplinks _singleton;

    public static UnityDeeplinks singleton
    {
        get
        {
            if (_singleton == null)
            {
                var holder = new GameObject("UnityDeeplinks");
                DontDestroyOnLoad(holder);
                _singleton = holder.AddComponent<UnityDeeplinks>();
            }
            return _singleton;
        }
    }

    /// <summary>Makes sure the component exists (the game's boot idiom).</summary>
    public void Boo()
    {
    }
}
