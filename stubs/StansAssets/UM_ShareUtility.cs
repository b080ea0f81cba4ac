// Stand-in for Stan's Assets Ultimate Mobile (sharing and mail): each request is logged; nothing is sent. Not the real library.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void SendMail(string subject, string body, string recipients)
    {
        Debug.Log("[Share] mail to " + recipients + ": " + subject + (string.IsNullOrEmpty(body) ? "" : " / " + body));
    }

    public static void ShareMedia(string caption, string message)
    {
        Debug.Log("[Share] " + caption + ": " + message);
    }

    public static void ShareMedia(string caption, string message, Texture2D texture)
    {
        Debug.Log("[Share] " + caption + ": " + message + (texture != null ? " with image " + texture.width + "x" + texture.height : " without image"));
    }
}
