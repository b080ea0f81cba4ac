// Stand-in for the iOS Haptic Feedback plugin: each requested vibration is logged; no device vibrates. Not the real library.
using UnityEngine;

/// <summary>Instance is made once on its own GameObject kept with DontDestroyOnLoad, and again if destroyed.</summary>
public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
    }

    private static iOSHapticFeedback instance;

    public static iOSHapticFeedback Instance
    {
        get
        {
            if (instance == null)
            {
                var holder = new GameObject("iOSHapticFeedback");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<iOSHapticFeedback>();
            }
            return instance;
        }
    }

    public void Trigger(iOSFeedbackType type)
    {
        Debug.Log("[Haptics] " + type);
    }
}
