/*
 * Turns off redirect for a while when an enabled player control enters this trigger, unless
 * redirect is already disabled.
 */
using UnityEngine;

public class TempRedirectDisabler : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        PlayerControl playerControl = collider.GetComponentInParent<PlayerControl>();
        if (playerControl != null && playerControl.enabled)
        {
            if (!playerControl.disabledRedirect)
            {
                playerControl.TempDisableRedirect();
            }
        }
    }
}
