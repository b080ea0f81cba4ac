// The physics engine's part for the player's car alone, on request (the player's `T:drive=X` step).
// No physics is simulated here (shared/DESIGN.md): from the step on, each frame carries the car along
// the ground toward x, as a ground-layer ray cast finds it, and sends the trigger messages of what its
// colliders enter and leave. It decides nothing that the game decides: it drives only while the game
// lets the car drive, and where the game moves the car itself (to a checkpoint's stop, or flung by its
// target joint) it carries the car there instead.
using UnityEngine;

public static class Drive
{
    // CarControl clamps the body's velocity to 40, and halves it above 10 while it steers to a stop.
    const float TopSpeed = 40f, StopSpeed = 10f;

    static float goalX;

    static Drive()
    {
        Engine.Resetting += () => Stop(null);
    }

    /// <summary>Carries the player's car toward x, from the next frame until it is there or the game stops it.</summary>
    public static void To(float x)
    {
        goalX = x;
        Engine.BeforeFrame -= Carry;
        Engine.BeforeFrame += Carry;
    }

    static void Carry()
    {
        var game = Game.singleton;
        var car = game == null ? null : game.playerCar;
        if (car == null)
        {
            Stop(null);
            return;
        }
        Vector2 from = car.position;
        float dt = Time.deltaTime;
        Vector2 to;
        bool arrived;
        if (car.targetJoint.enabled)
        {
            // The joint pulls the car straight at its target; the game ends the fling.
            Vector2 pull = car.targetJoint.target - from;
            to = from + Vector2.ClampMagnitude(pull, TopSpeed * dt);
            arrived = false;
        }
        else if (car.targetTransform != null)
        {
            to = Along(car, car.targetTransform.position.x, StopSpeed * dt);
            arrived = Mathf.Abs(car.targetTransform.position.x - to.x) < 0.4f;
        }
        else if (LetsDrive(game, car))
        {
            to = Along(car, goalX, TopSpeed * dt);
            arrived = to.x >= goalX;
        }
        else
        {
            Stop(car);
            return;
        }
        car.body.transform.position = to;
        car.body.velocity = dt > 0f ? Vector2.ClampMagnitude((to - from) / dt, TopSpeed) : Vector2.zero;
        Physics2D.SendTriggers(car.gameObject);
        if (arrived)
            Stop(car);
    }

    /// <summary>The game lets the car drive: its motor is on, it is whole, and the race runs (a checkpoint's stop once left).</summary>
    static bool LetsDrive(Game game, CarControl car)
    {
        var state = game.menuState;
        return car.motorEnabled && !car.combatTarget.crashed && !car.physicsDisabled && !game.finished
            && (state == MenuState.Start || state == MenuState.Game || state == MenuState.CheckPoint);
    }

    /// <summary>
    /// The car moved toward x along the ground by at most distance, standing on the ground there and
    /// turned with its slope; where no ground is under it, it keeps its height, as over a jump.
    /// </summary>
    static Vector2 Along(CarControl car, float x, float distance)
    {
        Vector2 from = car.position;
        float dx = Mathf.Clamp(x - from.x, -distance, distance);
        var hit = Ground(from.x + dx);
        if (hit.collider == null)
            return new Vector2(from.x + dx, from.y);
        // The car stands on its wheels: its body is the back wheel's radius above the wheel's anchor.
        // (Raised straight up, so that a steep face that the ray meets never pushes it back.)
        float height = car.backWheel.GetComponent<CircleCollider2D>().radius - car.backWheelJoint.anchor.y;
        car.body.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        return hit.point + Vector2.up * height;
    }

    static RaycastHit2D Ground(float x)
    {
        return Physics2D.Raycast(new Vector2(x, (int)GameValues.TRACK_MAX_Y), Vector2.down, 500f, (int)R.Layer.GroundMask);
    }

    static void Stop(CarControl car)
    {
        Engine.BeforeFrame -= Carry;
        if (car != null)
            car.body.velocity = Vector2.zero;
    }
}
