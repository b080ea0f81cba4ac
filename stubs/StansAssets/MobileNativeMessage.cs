// Stand-in for Stan's Assets Mobile Native Pop Up (MobileNativeMessage): the pop-up's title and message are logged; nothing is shown. Not the real library.
using UnityEngine;

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message)
    {
        Debug.Log("[NativePopup] " + title + ": " + message);
    }
}
