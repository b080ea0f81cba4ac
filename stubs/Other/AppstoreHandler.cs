// Stand-in for the AppstoreHandler plugin: opening an app's store page becomes Application.OpenURL of its Play Store URL. Not the real library.
using UnityEngine;

public class AppstoreHandler : MonoBehaviour
{
    public void openAppInStore(string id)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + System.Uri.EscapeDataString(id ?? ""));
    }
}
