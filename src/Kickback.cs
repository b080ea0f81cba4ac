using UnityEngine;

public class Kickback
{
    public static void Kick(CarControl car, float strength)
    {
        // The haptic fires even when no game is running.
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);

        if (Game.singleton == null) return;

        var pc = Game.singleton.playerCamera;
        var objy = pc.kickbackTarget;

        // Drops earlier kick tweens so kicks do not stack.
        LeanTween.cancel(objy);

        // Velocity direction in the target's local frame. Zero velocity normalizes to zero and
        // gives no kick.
        var pos = objy.transform.InverseTransformDirection((Vector3) car.body.velocity).normalized;
        LeanTween.moveLocalX(objy, -pos.x * strength, 0.1f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.moveLocalY(objy, -pos.y * strength, 0.1f).setEase(LeanTweenType.easeOutQuint);

        // After a 0.2 s hold the offset eases back to rest over 4 s.
        LeanTween.moveLocalX(objy, 0f, 4f).setDelay(0.2f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.moveLocalY(objy, 0f, 4f).setDelay(0.2f).setEase(LeanTweenType.easeOutQuint);
    }
}
