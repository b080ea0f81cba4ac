// The start of the game here: what the engine's host does in Unity. It registers the scene table,
// loads the first scene, turns the arguments into touches, keys and button presses, and runs the
// player loop on fixed steps of game time. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const string Usage = "usage: player [--scene NAME] [--seconds N] [--data DIR] [--language NAME] [T:tap|T:down|T:up|T:key=Escape|T:drive=X|T:Type.Method|T:Type[N].field ...]";

    public static int Main(string[] args)
    {
        string scene = k.Scenes.BRAVELOR_SPLASH;
        float seconds = 30f;
        string data = Path.Combine(Directory.GetCurrentDirectory(), "saved-data");
        var language = SystemLanguage.English;
        var steps = new List<(float time, string what)>();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--scene": scene = args[++i]; break;
                case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--data": data = args[++i]; break;
                case "--language": language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]); break;
                case "-h": case "--help": Console.WriteLine(Usage); return 0;
                default:
                    int colon = args[i].IndexOf(':');
                    if (colon < 1) { Console.Error.WriteLine(Usage); return 2; }
                    steps.Add((float.Parse(args[i].Substring(0, colon), CultureInfo.InvariantCulture), args[i].Substring(colon + 1)));
                    break;
            }
        }
        Directory.CreateDirectory(data);
        Engine.Reset(data);
        Application.systemLanguage = language;
        SceneTable.RegisterAll();
        SceneManager.LoadScene(scene);
        steps = steps.OrderBy(s => s.time).ToList();
        int next = 0;
        while (Time.unscaledTime < seconds && !Application.quitRequested)
        {
            while (next < steps.Count && steps[next].time <= Time.unscaledTime)
                Perform(steps[next++].what);
            Engine.Step();
        }
        Console.WriteLine("[Player] stopped at " + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " s in " + SceneManager.GetActiveScene().name);
        return 0;
    }

    /// <summary>Turns one step of the arguments into what a player's finger or the scene's button does.</summary>
    static void Perform(string what)
    {
        Console.WriteLine("[Player] " + what);
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        if (what == "tap") { HedgehogTeam.EasyTouch.EasyTouch.Touch(centre); Engine.AfterUpdate += ReleaseOnce; }
        else if (what == "down") HedgehogTeam.EasyTouch.EasyTouch.Touch(centre);
        else if (what == "up") HedgehogTeam.EasyTouch.EasyTouch.Release();
        else if (what.StartsWith("key=")) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), what.Substring(4)));
        else if (what.StartsWith("drive=")) Drive.To(float.Parse(what.Substring(6), CultureInfo.InvariantCulture));
        else Press(what);
    }

    static int tapFrames;
    static void ReleaseOnce()
    {
        // A tap is a touch held for two frames, then released.
        if (++tapFrames < 2) return;
        tapFrames = 0;
        Engine.AfterUpdate -= ReleaseOnce;
        HedgehogTeam.EasyTouch.EasyTouch.Release();
    }

    /// <summary>
    /// Presses the button whose handler is Type.Method on the scene's active component of that type: through
    /// the scene's button wired to it, if there is one, and refused while that button isn't shown or
    /// isn't interactable; a handler with no such button is called as its button would call it.
    /// </summary>
    public static void Press(string handler)
    {
        int dot = handler.LastIndexOf('.');
        int bracket = handler.IndexOf('[');
        if (bracket > 0)
        {
            PressCell(handler.Substring(0, bracket), int.Parse(handler.Substring(bracket + 1, handler.IndexOf(']') - bracket - 1)), handler.Substring(dot + 1));
            return;
        }
        var type = typeof(Game).Assembly.GetType(handler.Substring(0, dot));
        var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
        var method = type?.GetMethod(handler.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance);
        if (target == null || method == null)
        {
            Debug.LogWarning("[Player] no active " + handler);
            return;
        }
        // A toggle calls its handler with its new value: the scene's toggle wired to this handler flips.
        var toggle = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Toggle>().FirstOrDefault(t => Calls(t.onValueChanged, method, target));
        if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
            return;
        }
        // The scene's buttons wired to this handler: the press goes through one that is shown and interactable.
        var buttons = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(true).Where(b => Calls(b.onClick, method, target)).ToArray();
        var shown = buttons.FirstOrDefault(b => b.IsActive() && b.IsInteractable());
        if (buttons.Length > 0 && shown == null)
        {
            Debug.LogWarning("[Player] the button of " + handler + (buttons[0].IsActive() ? " is not interactable" : " is not shown"));
            return;
        }
        var parameters = method.GetParameters();
        try
        {
            if (shown != null)
                shown.OnPointerClick(null);
            else
                method.Invoke(target, parameters.Select(p => p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray());
        }
        catch (Exception e)
        {
            // As the engine does with a button handler that throws: logged, and the game goes on.
            Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
    }

    /// <summary>
    /// Presses the Button in the field of the N-th (from 1, in the order the game made them) active
    /// component of that type: a cell that the game fills with its own listener, such as a calendar day.
    /// </summary>
    static void PressCell(string typeName, int n, string field)
    {
        var type = typeof(Game).Assembly.GetType(typeName);
        var cells = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
        var button = n < 1 || n > cells.Length ? null : type.GetField(field)?.GetValue(cells[n - 1]) as UnityEngine.UI.Button;
        if (button == null)
            Debug.LogWarning("[Player] no active " + typeName + "[" + n + "]." + field);
        else
            button.OnPointerClick(null);
    }

    /// <summary>Whether the event calls the method on the target: a listener added in code, or one wired in the scene.</summary>
    static bool Calls(UnityEngine.Events.UnityEventBase unityEvent, MethodInfo method, Component target)
    {
        var field = typeof(UnityEngine.Events.UnityEventBase).GetField("m_Listeners", BindingFlags.NonPublic | BindingFlags.Instance);
        var listeners = field.GetValue(unityEvent) as IEnumerable<Delegate> ?? Enumerable.Empty<Delegate>();
        return listeners.Any(d => d.Method == method && d.Target == (object)target)
            || Enumerable.Range(0, unityEvent.GetPersistentEventCount()).Any(i => unityEvent.GetPersistentTarget(i) == target && unityEvent.GetPersistentMethodName(i) == method.Name);
    }
}
