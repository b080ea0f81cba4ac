// Stand-in for LeanTween (tweening library): a small real tweener advanced once per frame by the engine's AfterUpdate; eases, delay, estimated (unscaled) time, onUpdate, onComplete, ping-pong and cancel. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The first value is the default of an unset field, so an unset ease is linear.
public enum LeanTweenType
{
    /// <summary>
    /// Only these eases are declared here, while LeanTween's own enum has many more (easeInCubic,
    /// easeOutBack, punch and others) and begins with notUsed, so each member's number differs from
    /// LeanTween's.
    /// </summary>
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
    easeOutCubic,
    easeInOutQuart,
    easeOutQuint,
    easeInOutQuint,
    easeOutSine,
    easeInOutSine,
    easeInBack,
    easeOutElastic,
    easeOutBounce,
}

public class LTDescr
{
    internal enum Kind
    {
        None,
        Move,
        MoveLocal,
        MoveLocalX,
        MoveLocalY,
        Scale,
        RotateLocal,
        Alpha,
        AlphaCanvas,
        Color,
        Value,
    }

    private static readonly Action NoAction = () => { };

    private readonly Kind kind;
    private readonly bool hasTarget;
    private Vector3 from;
    private Vector3 to;
    private Color fromColor;
    private Color toColor;
    private readonly float duration;
    private float delay;
    private float passed;
    private bool started;
    private bool reversed;
    private int legsLeft;          // ping-pong legs still to run after this one; -1 = forever
    private LeanTweenType ease = LeanTweenType.linear;
    private bool useEstimatedTime;

    // Where the value goes: set at start from the target's components.
    private CanvasGroup canvasGroup;
    private Graphic graphic;
    private SpriteRenderer spriteRenderer;
    private Renderer meshRenderer;

    private Action<float> onUpdateFloat;
    private Action<float, float> onUpdateFloatRatio;
    private Action<Vector2> onUpdateVector2;
    private Action<Vector3> onUpdateVector3;
    private Action onComplete;

    internal LTDescr(int id, Kind kind, GameObject target, CanvasGroup group, Vector3 from, Vector3 to, float duration)
    {
        this.id = id;
        this.kind = kind;
        this.target = target;
        this.hasTarget = !ReferenceEquals(target, null);
        this.canvasGroup = group;
        this.from = from;
        this.to = to;
        this.duration = duration;
    }

    /// <summary>
    /// Ids here are a plain count from 1, set back to 0 when the engine resets (see Clear), unlike
    /// LeanTween, whose ids pack the tween's slot index with a reuse counter.
    /// </summary>
    public int id { get; }

    // The object whose tweens cancel(GameObject) stops; a tween on a destroyed object is dropped.
    internal GameObject target { get; }

    internal bool finished { get; private set; }

    internal Color ToColor
    {
        set { toColor = value; }
    }

    internal Action<float> OnUpdateFloat { set { onUpdateFloat = value; } }
    internal Action<float, float> OnUpdateFloatRatio { set { onUpdateFloatRatio = value; } }
    internal Action<Vector2> OnUpdateVector2 { set { onUpdateVector2 = value; } }

    public LTDescr setDelay(float delay)
    {
        if (!started)
            this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseOutQuint()
    {
        return setEase(LeanTweenType.easeOutQuint);
    }

    // count round trips (to the end and back); 0 or less repeats forever.
    public LTDescr setLoopPingPong(int count)
    {
        legsLeft = count > 0 ? count * 2 - 1 : -1;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    // true: the tween runs on unscaled (real) frame time, so it goes on while Time.timeScale is 0.
    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }

    internal void Kill()
    {
        finished = true;
    }

    // One frame. Returns with finished set when the tween ended (completed, dropped or cancelled).
    internal void Advance(float scaledDelta, float unscaledDelta)
    {
        if (finished)
            return;
        if (hasTarget && target == null)
        {
            // The target was destroyed: the tween is dropped without onComplete.
            finished = true;
            return;
        }

        float dt = useEstimatedTime ? unscaledDelta : scaledDelta;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
                return;
            dt = -delay;
            delay = 0f;
        }

        if (!started)
        {
            started = true;
            Begin();
        }

        passed += dt;
        float raw = duration > 0f ? Mathf.Clamp01(passed / duration) : 1f;
        Apply(reversed ? 1f - raw : raw);
        if (finished)
            return; // cancelled from its own onUpdate

        if (duration > 0f && passed < duration)
            return;

        if (legsLeft != 0)
        {
            if (legsLeft > 0)
                legsLeft--;
            reversed = !reversed;
            passed = duration > 0f ? Mathf.Max(0f, passed - duration) : 0f;
            return;
        }

        finished = true;
        (onComplete ?? NoAction)();
    }

    // Captures the start values when the tween starts (after its delay), as LeanTween does.
    private void Begin()
    {
        Transform t = hasTarget ? target.transform : null;
        switch (kind)
        {
            case Kind.Move:
                from = t.position;
                to = new Vector3(to.x, to.y, from.z);
                break;
            case Kind.MoveLocal:
                from = t.localPosition;
                break;
            case Kind.MoveLocalX:
                from = new Vector3(t.localPosition.x, 0f, 0f);
                break;
            case Kind.MoveLocalY:
                from = new Vector3(t.localPosition.y, 0f, 0f);
                break;
            case Kind.Scale:
                from = t.localScale;
                break;
            case Kind.RotateLocal:
                from = t.localEulerAngles;
                // Each angle turns the short way round to its target.
                to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x),
                    from.y + Mathf.DeltaAngle(from.y, to.y),
                    from.z + Mathf.DeltaAngle(from.z, to.z));
                break;
            case Kind.Alpha:
                FindAlphaTarget();
                from = new Vector3(CurrentAlpha(), 0f, 0f);
                break;
            case Kind.AlphaCanvas:
                if (canvasGroup != null)
                    from = new Vector3(canvasGroup.alpha, 0f, 0f);
                break;
            case Kind.Color:
                if (hasTarget)
                    graphic = Find<Graphic>(target);
                fromColor = graphic != null ? graphic.color : toColor;
                break;
        }
    }

    private void Apply(float ratio)
    {
        float e = LeanTween.Ease(ease, ratio);
        Vector3 v = from + (to - from) * e;
        Transform t = hasTarget ? target.transform : null;

        switch (kind)
        {
            case Kind.Move:
                t.position = v;
                break;
            case Kind.MoveLocal:
                t.localPosition = v;
                break;
            case Kind.MoveLocalX:
            {
                var p = t.localPosition;
                t.localPosition = new Vector3(v.x, p.y, p.z);
                break;
            }
            case Kind.MoveLocalY:
            {
                var p = t.localPosition;
                t.localPosition = new Vector3(p.x, v.x, p.z);
                break;
            }
            case Kind.Scale:
                t.localScale = v;
                break;
            case Kind.RotateLocal:
                t.localEulerAngles = v;
                break;
            case Kind.Alpha:
                SetAlpha(v.x);
                break;
            case Kind.AlphaCanvas:
                if (canvasGroup != null)
                    canvasGroup.alpha = v.x;
                break;
            case Kind.Color:
                if (graphic != null)
                    graphic.color = new Color(
                        fromColor.r + (toColor.r - fromColor.r) * e,
                        fromColor.g + (toColor.g - fromColor.g) * e,
                        fromColor.b + (toColor.b - fromColor.b) * e,
                        fromColor.a + (toColor.a - fromColor.a) * e);
                break;
        }

        if (onUpdateFloat != null)
            onUpdateFloat(kind == Kind.Value ? v.x : e);
        if (onUpdateFloatRatio != null)
            onUpdateFloatRatio(v.x, ratio);
        if (onUpdateVector2 != null)
            onUpdateVector2(new Vector2(v.x, v.y));
        if (onUpdateVector3 != null)
            onUpdateVector3(v);
    }

    // alpha(GameObject) fades, in this order of preference, the object's CanvasGroup, UI Graphic,
    // SpriteRenderer or other renderer's material colour.
    private void FindAlphaTarget()
    {
        if (!hasTarget)
            return;
        canvasGroup = Find<CanvasGroup>(target);
        if (canvasGroup != null)
            return;
        graphic = Find<Graphic>(target);
        if (graphic != null)
            return;
        spriteRenderer = Find<SpriteRenderer>(target);
        if (spriteRenderer != null)
            return;
        meshRenderer = Find<Renderer>(target);
    }

    private float CurrentAlpha()
    {
        if (canvasGroup != null) return canvasGroup.alpha;
        if (graphic != null) return graphic.color.a;
        if (spriteRenderer != null) return spriteRenderer.color.a;
        if (meshRenderer != null) return meshRenderer.material.color.a;
        return 1f;
    }

    private void SetAlpha(float a)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = a;
        }
        else if (graphic != null)
        {
            var c = graphic.color;
            graphic.color = new Color(c.r, c.g, c.b, a);
        }
        else if (spriteRenderer != null)
        {
            var c = spriteRenderer.color;
            spriteRenderer.color = new Color(c.r, c.g, c.b, a);
        }
        else if (meshRenderer != null)
        {
            var m = meshRenderer.material;
            var c = m.color;
            m.color = new Color(c.r, c.g, c.b, a);
        }
    }

    // Only a component the object already has (GetComponent on a placeholder would add one).
    private static T Find<T>(GameObject go) where T : Component
    {
        foreach (var c in go.GetComponents<Component>())
            if (c is T found && found != null)
                return found;
        return null;
    }
}

public static class LeanTween
{
    /// <summary>
    /// In this stub the list grows without limit, unlike LeanTween, which holds a fixed number of
    /// tween slots (400 unless init sets another) and logs an error when they run out.
    /// </summary>
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    static LeanTween()
    {
        Engine.AfterUpdate += Update;
        Engine.Resetting += Clear;
    }

    // ---- Transform tweens ----------------------------------------------------------------

    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        return Add(LTDescr.Kind.Move, gameObject, null, Vector3.zero, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.MoveLocal, gameObject, null, Vector3.zero, to, time);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(LTDescr.Kind.MoveLocalX, gameObject, null, Vector3.zero, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(LTDescr.Kind.MoveLocalY, gameObject, null, Vector3.zero, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.Scale, gameObject, null, Vector3.zero, to, time);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.RotateLocal, gameObject, null, Vector3.zero, to, time);
    }

    // ---- Colour and alpha ----------------------------------------------------------------

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(LTDescr.Kind.Alpha, gameObject, null, Vector3.zero, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        GameObject go = canvasGroup != null ? canvasGroup.gameObject : null;
        return Add(LTDescr.Kind.AlphaCanvas, go, canvasGroup, Vector3.zero, new Vector3(to, 0f, 0f), time);
    }

    // Tweens the colour of the UI Graphic on the RectTransform's object.
    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        GameObject go = rectTransform != null ? rectTransform.gameObject : null;
        var d = Add(LTDescr.Kind.Color, go, null, Vector3.zero, Vector3.zero, time);
        d.ToColor = to;
        return d;
    }

    // ---- Values --------------------------------------------------------------------------

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(LTDescr.Kind.Value, gameObject, null, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        return Add(LTDescr.Kind.Value, gameObject, null, from, to, time);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = value(gameObject, from, to, time);
        d.OnUpdateFloat = callOnUpdate;
        return d;
    }

    // The callback gets the value and the share of the time passed (0..1).
    public static LTDescr value(GameObject gameObject, Action<float, float> callOnUpdateRatio, float from, float to, float time)
    {
        var d = value(gameObject, from, to, time);
        d.OnUpdateFloatRatio = callOnUpdateRatio;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        var d = value(gameObject, (Vector3)from, (Vector3)to, time);
        d.OnUpdateVector2 = callOnUpdate;
        return d;
    }

    // ---- Cancel --------------------------------------------------------------------------

    // Stops every tween of the object; their onComplete is not called.
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
            return;
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(tweens[i].target, gameObject))
            {
                tweens[i].Kill();
                tweens.RemoveAt(i);
            }
        }
    }

    // Stops the tween with that id if it is still running; its onComplete is not called.
    public static void cancel(int uniqueId)
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (tweens[i].id == uniqueId)
            {
                tweens[i].Kill();
                tweens.RemoveAt(i);
            }
        }
    }

    // ---- Player loop ---------------------------------------------------------------------

    private static LTDescr Add(LTDescr.Kind kind, GameObject target, CanvasGroup group, Vector3 from, Vector3 to, float time)
    {
        // A transform tween needs its object; without one it only runs its time out.
        if (ReferenceEquals(target, null) && kind != LTDescr.Kind.Value)
            kind = LTDescr.Kind.None;
        var d = new LTDescr(++lastId, kind, target, group, from, to, time);
        tweens.Add(d);
        return d;
    }

    // Runs at AfterUpdate each frame, on the tweens that existed when it began, in the order they
    // were made. A tween made in a callback starts on the next frame.
    private static void Update()
    {
        if (tweens.Count == 0)
            return;
        float scaled = Time.deltaTime;
        float unscaled = Engine.FrameTime;
        foreach (var t in tweens.ToArray())
        {
            if (t.finished)
                continue;
            try
            {
                t.Advance(scaled, unscaled);
            }
            catch (Exception e)
            {
                // As Unity logs an exception thrown by a callback and goes on with the frame.
                t.Kill();
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(t => t.finished);
    }

    private static void Clear()
    {
        foreach (var t in tweens)
            t.Kill();
        tweens.Clear();
        lastId = 0;
    }

    // Eased share of the way (0..1 in; may overshoot for back and elastic eases).
    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
            case LeanTweenType.easeOutCubic:
                return 1f - Pow(1f - t, 3);
            case LeanTweenType.easeInOutQuart:
                return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
            case LeanTweenType.easeOutQuint:
                return 1f - Pow(1f - t, 5);
            case LeanTweenType.easeInOutQuint:
                return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine:
                return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInBack:
            {
                const float c1 = 1.70158f;
                const float c3 = c1 + 1f;
                return c3 * t * t * t - c1 * t * t;
            }
            case LeanTweenType.easeOutElastic:
            {
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                const float c4 = 2f * Mathf.PI / 3f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
            }
            case LeanTweenType.easeOutBounce:
            {
                const float n1 = 7.5625f;
                const float d1 = 2.75f;
                if (t < 1f / d1)
                    return n1 * t * t;
                if (t < 2f / d1)
                {
                    t -= 1.5f / d1;
                    return n1 * t * t + 0.75f;
                }
                if (t < 2.5f / d1)
                {
                    t -= 2.25f / d1;
                    return n1 * t * t + 0.9375f;
                }
                t -= 2.625f / d1;
                return n1 * t * t + 0.984375f;
            }
            default:
                return t;
        }
    }

    private static float Pow(float x, int n)
    {
        float r = 1f;
        for (int i = 0; i < n; i++)
            r *= x;
        return r;
    }
}
