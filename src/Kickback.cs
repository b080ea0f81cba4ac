/*
 * Triggers a haptic impact, then knocks the player camera's kickback target opposite the car's
 * velocity and eases it back to rest.
 */
using UnityEngine;

public class Kickback
{
    public static void Kick(CarControl car, float strength)
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);

        // The haptic still fires when there is no Game instance.
        if (Game.singleton == null) return;

        var pc = Game.singleton.playerCamera;
        var target = pc.kickbackTarget;

        // Running tweens are cancelled so a new kick doesn't fight the return from the previous
        // one.
        LeanTween.cancel(target);

        // The velocity is converted to the target's local space and normalized, so strength alone
        // sets the offset distance.
        var direction = target.transform.InverseTransformDirection((Vector3) car.body.velocity).normalized;
        LeanTween.moveLocalX(target, -direction.x * strength, 0.1f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.moveLocalY(target, -direction.y * strength, 0.1f).setEase(LeanTweenType.easeOutQuint);

        // The return starts after 0.2 seconds. Since the outward move takes 0.1 seconds, the
        // offset holds briefly and then eases back over 4 seconds.
        LeanTween.moveLocalX(target, 0f, 4f).setDelay(0.2f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.moveLocalY(target, 0f, 4f).setDelay(0.2f).setEase(LeanTweenType.easeOutQuint);
    }
}
