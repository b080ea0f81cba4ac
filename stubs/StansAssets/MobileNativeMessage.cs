// Stand-in for Stan's Assets Mobile Native Pop Up (MobileNativeMessage): the pop-up's title and message are logged; nothing is shown. Not the real library.
using UnityEngine;

public class MobileNativeMessage
{
    public string Title { get; private set; }
    public string Message { get; private set; }

    public MobileNativeMessage(string title, string message)
    {
        Title = title;
        Message = message;
        Debug.Log("[NativePopup] " + title + ": " + message);
    }
}
