// Stand-in for UnityEngine (engine core): the player loop (Engine host API, messages, Time, coroutines, Invoke, destruction). Not the real engine.
// Game time advances in fixed frames of Engine.FrameTime; nothing reads the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host side of the engine stand-in (not a Unity type): the player and the tests drive the game through it.
    /// </summary>
    public static class Engine
    {
        /// <summary>Unscaled seconds of one frame.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Raised at the start of each frame, before Start/FixedUpdate/Update (input stand-ins advance here).</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised after Update and the coroutines/invokes of the frame, before LateUpdate (LeanTween ticks here).</summary>
        public static event Action AfterUpdate;
        /// <summary>Raised by Reset after every object is gone, so other stand-ins clear their static state.</summary>
        public static event Action Resetting;

        // ---- registries (creation order; destroyed entries are compacted at the end of each frame) ----
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();

        // While > 0, Awake/OnEnable/OnDisable are held back (scene build, Instantiate, placeholder filling).
        internal static int s_Suppress;
        private static List<MonoBehaviour> s_PendingActivation = new List<MonoBehaviour>();

        private static bool s_InFrame;
        private static bool s_QuitMessagesSent;

        /// <summary>True while Engine.Step runs.</summary>
        public static bool InFrame
        {
            get { return s_InFrame; }
        }

        // =====================================================================
        // Host API
        // =====================================================================

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad ones too, with OnDisable/OnDestroy), keeps the registered
        /// scenes, resets Time, Input, coroutines, invokes and pending loads, points persistentDataPath at
        /// dataDir and reloads PlayerPrefs from it, clears Debug.Lines, then raises Resetting.
        /// </summary>
        public static void Reset(string dataDir)
        {
            s_Suppress = 0;
            s_PendingActivation = new List<MonoBehaviour>();

            // OnDestroy code may make new objects (lazy singletons): a few rounds, then the rest go silently.
            for (int round = 0; round < 3; round++)
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_Objects)
                {
                    if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null))
                        roots.Add(go);
                }
                if (roots.Count == 0)
                    break;
                foreach (GameObject go in roots)
                {
                    try
                    {
                        DestroyNow(go);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            PlayerPrefs.FlushIfDirty();

            s_Objects.Clear();
            s_Behaviours.Clear();
            s_StartQueue = new List<MonoBehaviour>();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Camera.s_Cameras.Clear();
            Collider2D.s_Colliders.Clear();
            Resources.ClearCache();
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            s_QuitMessagesSent = false;
            Application.ResetState();

            if (dataDir != null)
                Application.persistentDataPath = dataDir;
            PlayerPrefs.Reload();

            lock (Debug.Lines)
                Debug.Lines.Clear();

            Raise(Resetting);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step()
        {
            if (s_InFrame)
                throw new InvalidOperationException("Engine.Step called from inside a frame.");
            s_InFrame = true;
            try
            {
                // A load asked for between frames (e.g. by the host before the first frame) happens first.
                if (SceneManager.HasPendingLoadFromHost)
                    SceneManager.ProcessPendingLoad();

                Time.BeginFrame();
                Input.BeginFrame();
                Raise(BeforeFrame);

                RunStarts();
                RunFixedUpdates();

                Time.s_Phase = 0;
                RunStarts();
                RunMessage(MessageTable.Update);

                Coroutines.RunFramePass();
                Invokes.Run();
                ProcessDelayedDestroys();

                Raise(AfterUpdate);

                RunMessage(MessageTable.LateUpdate);

                Coroutines.RunEndOfFramePass();

                ProcessDestroyQueue();
                if (SceneManager.HasPendingLoad)
                    SceneManager.ProcessPendingLoad();

                if (Application.quitRequested && !s_QuitMessagesSent)
                {
                    s_QuitMessagesSent = true;
                    SendToAll(MessageTable.OnApplicationQuit, null);
                }

                Compact();
                PlayerPrefs.FlushIfDirty();
            }
            finally
            {
                Time.s_Phase = 0;
                s_InFrame = false;
            }
        }

        /// <summary>Steps until Time.unscaledTime advanced by seconds, or Application.Quit was called.</summary>
        public static void Run(float seconds)
        {
            double target = Time.s_UnscaledTime + seconds;
            double half = FrameTime * 0.5;
            while (Time.s_UnscaledTime + half < target && !Application.quitRequested)
                Step();
        }

        private static void Raise(Action a)
        {
            if (a == null)
                return;
            foreach (Action d in a.GetInvocationList())
            {
                try
                {
                    d();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        // =====================================================================
        // Messages
        // =====================================================================

        internal sealed class MessageTable
        {
            public const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5,
                OnDisable = 6, OnDestroy = 7, OnApplicationPause = 8, OnApplicationQuit = 9, Count = 10;

            private static readonly string[] s_Names =
            {
                "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy",
                "OnApplicationPause", "OnApplicationQuit",
            };

            public readonly MethodInfo[] Methods = new MethodInfo[Count];

            public MessageTable(Type t)
            {
                for (int i = 0; i < Count; i++)
                {
                    Type[] args = i == OnApplicationPause ? new[] { typeof(bool) } : Type.EmptyTypes;
                    Methods[i] = FindMessage(t, s_Names[i], args);
                }
            }

            private static MethodInfo FindMessage(Type t, string name, Type[] args)
            {
                for (Type c = t; c != null && c != typeof(MonoBehaviour); c = c.BaseType)
                {
                    MethodInfo m = c.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                    if (m != null && !m.IsGenericMethodDefinition && !m.IsAbstract)
                        return m;
                }
                return null;
            }
        }

        private static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();

        internal static MessageTable GetMessageTable(Type t)
        {
            lock (s_Tables)
            {
                if (!s_Tables.TryGetValue(t, out MessageTable table))
                {
                    table = new MessageTable(t);
                    s_Tables[t] = table;
                }
                return table;
            }
        }

        /// <summary>Calls message <paramref name="index"/> on b if its type declares it; exceptions are logged.</summary>
        internal static void Call(MonoBehaviour b, int index, object[] args = null)
        {
            MethodInfo m = b.m_Messages.Methods[index];
            if (m == null)
                return;
            try
            {
                if (args == null && m.ReturnType == typeof(void))
                {
                    if (b.m_Delegates == null)
                        b.m_Delegates = new Delegate[MessageTable.Count];
                    Action a = (Action)b.m_Delegates[index];
                    if (a == null)
                    {
                        a = (Action)m.CreateDelegate(typeof(Action), b);
                        b.m_Delegates[index] = a;
                    }
                    a();
                }
                else
                {
                    object r = m.Invoke(b, args);
                    if (r is IEnumerator e && !b.m_Destroyed)
                        b.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException tie)
            {
                LogException(tie.InnerException ?? tie);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.LogException(e);
        }

        internal static MethodInfo FindMethod(Type t, string name, int argCount)
        {
            for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
            {
                foreach (MethodInfo m in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                        return m;
                }
            }
            return null;
        }

        private static void RunMessage(int index)
        {
            // As in Unity, a behaviour enabled during the pass joins at the next pass, not this one.
            List<MonoBehaviour> due = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in s_Behaviours)
            {
                if (b.m_IsOn && b.m_Started && !b.m_Destroyed && b.m_Messages.Methods[index] != null)
                    due.Add(b);
            }
            foreach (MonoBehaviour b in due)
            {
                if (b.m_IsOn && !b.m_Destroyed)
                    Call(b, index);
            }
        }

        private static void SendToAll(int index, object[] args)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_IsOn && !b.m_Destroyed && b.m_Messages.Methods[index] != null)
                    Call(b, index, args);
            }
        }

        private static void RunStarts()
        {
            if (s_StartQueue.Count == 0)
                return;
            List<MonoBehaviour> queue = s_StartQueue;
            s_StartQueue = new List<MonoBehaviour>();
            for (int i = 0; i < queue.Count; i++)
            {
                MonoBehaviour b = queue[i];
                b.m_StartQueued = false;
                if (b.m_Started || !b.m_IsOn || b.m_Destroyed)
                    continue;
                b.m_Started = true;
                Call(b, MessageTable.Start);
            }
            // Behaviours enabled by a Start get theirs in the same pass.
            if (s_StartQueue.Count > 0)
                RunStarts();
        }

        private static void RunFixedUpdates()
        {
            float fdt = Time.fixedDeltaTime;
            int guard = 0;
            while (Time.s_FixedTime + fdt <= Time.s_Time + 1e-7 && guard++ < 1000)
            {
                Time.s_FixedTime += fdt;
                Time.s_Phase = 1;
                RunMessage(MessageTable.FixedUpdate);
                Coroutines.RunFixedPass();
                Time.s_Phase = 0;
                fdt = Time.fixedDeltaTime;
            }
        }

        // =====================================================================
        // Activation state (Awake / OnEnable / OnDisable)
        // =====================================================================

        internal static void BeginSuppress()
        {
            s_Suppress++;
        }

        /// <summary>Ends a held-back section; at the outermost one, the held behaviours get Awake/OnEnable in creation order.</summary>
        internal static void EndSuppress()
        {
            if (s_Suppress > 0)
                s_Suppress--;
            if (s_Suppress == 0)
                FlushPendingActivation();
        }

        internal static void FlushPendingActivation()
        {
            while (s_PendingActivation.Count > 0)
            {
                List<MonoBehaviour> list = s_PendingActivation;
                s_PendingActivation = new List<MonoBehaviour>();
                foreach (MonoBehaviour b in list)
                    UpdateState(b);
            }
        }

        /// <summary>Brings b's messages in line with its object's activity and its enabled flag.</summary>
        internal static void UpdateState(MonoBehaviour b)
        {
            if (b.m_Destroyed)
                return;
            GameObject go = b.m_GameObject;
            if (ReferenceEquals(go, null))
                return;
            if (s_Suppress > 0)
            {
                s_PendingActivation.Add(b);
                return;
            }
            bool active = go.activeInHierarchy && go.IsLive;
            if (!active)
            {
                if (b.m_IsOn)
                    SetOff(b, true);
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, MessageTable.Awake);
                if (b.m_Destroyed || !go.activeInHierarchy)
                    return;
            }
            bool on = b.m_Enabled;
            if (on && !b.m_IsOn)
            {
                b.m_IsOn = true;
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
                Call(b, MessageTable.OnEnable);
            }
            else if (!on && b.m_IsOn)
            {
                SetOff(b, false);
            }
        }

        private static void SetOff(MonoBehaviour b, bool deactivated)
        {
            if (!b.m_IsOn)
                return;
            b.m_IsOn = false;
            if (deactivated)
                Coroutines.StopAll(b);
            Call(b, MessageTable.OnDisable);
        }

        /// <summary>After an object's activity changed: every behaviour in its subtree, parents first.</summary>
        internal static void RefreshSubtree(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            foreach (MonoBehaviour b in list)
                UpdateState(b);
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour b && !b.m_Destroyed)
                    list.Add(b);
            }
            foreach (Transform t in go.m_Transform.m_Children)
                CollectBehaviours(t.m_GameObject, list);
        }

        // =====================================================================
        // Creation
        // =====================================================================

        internal static void RegisterGameObject(GameObject go)
        {
            if (!go.m_IsPrefabAsset)
                s_Objects.Add(go);
        }

        /// <summary>Creates a component of type t on go (no RequireComponent, no messages yet).</summary>
        internal static Component CreateComponent(GameObject go, Type t)
        {
            Component c;
            GameObject saved = Component.s_PendingOwner;
            Component.s_PendingOwner = go;
            try
            {
                c = (Component)Activator.CreateInstance(t, true);
            }
            catch (TargetInvocationException tie)
            {
                throw tie.InnerException ?? tie;
            }
            finally
            {
                Component.s_PendingOwner = saved;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour b)
                s_Behaviours.Add(b);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type t, bool runMessages)
        {
            if (t == null)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogError("AddComponent asking for \"" + t.Name + "\" which is not a Unity engine type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(t))
                return go.m_Transform;
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters)
            {
                Debug.LogError("Cannot add component of type '" + t.Name + "' because it is abstract.");
                return null;
            }
            if (t.IsDefined(typeof(DisallowMultipleComponent), true) && !ReferenceEquals(go.FindComponent(t), null))
            {
                Debug.LogError("Can't add component '" + t.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && !req.IsAbstract && ReferenceEquals(go.FindComponent(req), null))
                        AddComponent(go, req, runMessages);
                }
            }
            Component c = CreateComponent(go, t);
            if (c is MonoBehaviour b && (runMessages || s_Suppress > 0))
                UpdateState(b);
            return c;
        }

        // =====================================================================
        // Finding
        // =====================================================================

        internal static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !(includeInactive || go.activeInHierarchy) || !go.IsLive)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }

        internal static List<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !(includeInactive || go.activeInHierarchy) || !go.IsLive)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        result.Add(c);
                }
            }
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null)
                return null;
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> segs = new List<string>();
            foreach (string p in parts)
            {
                if (p.Length > 0)
                    segs.Add(p);
            }
            if (segs.Count == 0)
                return null;
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy || !go.IsLive || go.name != segs[segs.Count - 1])
                    continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = segs.Count - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (ReferenceEquals(t, null) || t.m_GameObject.name != segs[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && rooted && !ReferenceEquals(t.m_Parent, null))
                    ok = false;
                if (ok)
                    return go;
            }
            return null;
        }

        internal static int RootSiblingIndex(GameObject go)
        {
            int index = 0;
            foreach (GameObject g in s_Objects)
            {
                if (ReferenceEquals(g, go))
                    return index;
                if (!g.m_Destroyed && ReferenceEquals(g.m_Transform.m_Parent, null))
                    index++;
            }
            return index;
        }

        /// <summary>
        /// Unity moves an object that becomes a root to the last root position. Here this body is
        /// empty and RootSiblingIndex counts roots in creation order.
        /// </summary>
        internal static void MoveRootToEnd(GameObject go)
        {
            // Roots keep creation order; nothing to move.
        }

        // =====================================================================
        // Destruction
        // =====================================================================

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                s_DelayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_DestroyQueued)
                    return;
                go.m_DestroyQueued = true;
            }
            s_DestroyQueue.Add(obj);
        }

        private static void ProcessDelayedDestroys()
        {
            for (int i = 0; i < s_DelayedDestroys.Count; i++)
            {
                if (s_DelayedDestroys[i].Value <= Time.s_Time + 1e-7)
                {
                    Object o = s_DelayedDestroys[i].Key;
                    s_DelayedDestroys.RemoveAt(i);
                    i--;
                    if (!Object.IsNull(o))
                        QueueDestroy(o, 0f);
                }
            }
        }

        internal static void ProcessDestroyQueue()
        {
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                Object o = s_DestroyQueue[i];
                try
                {
                    DestroyNow(o);
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            s_DestroyQueue.Clear();
        }

        /// <summary>Destroys obj at once: OnDisable then OnDestroy for its behaviours (a GameObject takes its children).</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components)
                    {
                        if (c is MonoBehaviour b && !b.m_Destroyed)
                            behaviours.Add(b);
                    }
                }
                foreach (MonoBehaviour b in behaviours)
                    SetOff(b, true);
                foreach (MonoBehaviour b in behaviours)
                {
                    if (b.m_Awoken && !b.m_Destroyed)
                        Call(b, MessageTable.OnDestroy);
                }
                // Children made during OnDestroy go too.
                tree.Clear();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components)
                        KillComponent(c);
                    g.m_Destroyed = true;
                }
                Transform t = go.m_Transform;
                if (!ReferenceEquals(t.m_Parent, null))
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                }
            }
            else if (obj is Component comp)
            {
                // A Transform is skipped without any message here; Unity also keeps the Transform
                // but logs an error that points to destroying the GameObject instead.
                if (comp is Transform)
                    return;
                if (comp is MonoBehaviour b)
                {
                    SetOff(b, true);
                    if (b.m_Awoken && !b.m_Destroyed)
                        Call(b, MessageTable.OnDestroy);
                }
                KillComponent(comp);
                if (!ReferenceEquals(comp.m_GameObject, null))
                    comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                // Any other Object, such as a ScriptableObject, is only flagged in this stub;
                // Unity also sends a destroyed ScriptableObject its OnDisable and OnDestroy
                // messages.
                obj.m_Destroyed = true;
            }
        }

        private static void KillComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour b)
            {
                b.m_IsOn = false;
                Coroutines.StopAll(b);
                Invokes.Cancel(b, null);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.m_Transform.m_Children)
                CollectTree(t.m_GameObject, list);
        }

        private static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Camera.s_Cameras.RemoveAll(c => c.m_Destroyed);
            Collider2D.s_Colliders.RemoveAll(c => c.m_Destroyed);
            Coroutines.Compact();
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_DeltaTime;
        internal static double s_UnscaledTime;
        internal static double s_UnscaledDeltaTime;
        internal static double s_FixedTime;
        internal static int s_FrameCount;
        // 1 while FixedUpdate runs: time and deltaTime then answer the fixed step's values.
        internal static int s_Phase;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        internal static void ResetState()
        {
            s_Time = 0;
            s_DeltaTime = 0;
            s_UnscaledTime = 0;
            s_UnscaledDeltaTime = 0;
            s_FixedTime = 0;
            s_FrameCount = 0;
            s_Phase = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
        }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = Engine.FrameTime;
            s_UnscaledTime += s_UnscaledDeltaTime;
            s_DeltaTime = Math.Min(Engine.FrameTime, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        public static float time
        {
            get { return (float)(s_Phase == 1 ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_Phase == 1 ? s_FixedDeltaTime : (float)s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return (float)s_UnscaledDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. The value cannot be less than 0.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = Math.Max(value, 0.0001f); }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float fixedUnscaledDeltaTime
        {
            get { return s_TimeScale > 0f ? s_FixedDeltaTime / s_TimeScale : s_FixedDeltaTime; }
        }

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        /// <summary>Game-time seconds since start (frames times Engine.FrameTime; never the wall clock).</summary>
        public static float realtimeSinceStartup
        {
            // Unity reports real elapsed time here, which also changes between calls within a
            // frame; this stub's value moves only when Time.BeginFrame adds Engine.FrameTime.
            get { return (float)s_UnscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - SceneManager.s_LoadTime); }
        }

        public static float smoothDeltaTime
        {
            // Returns the current frame's deltaTime unsmoothed; Unity averages deltaTime over
            // recent frames. With a fixed Engine.FrameTime and a steady timeScale, the two would
            // agree.
            get { return deltaTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }
    }

    // =====================================================================
    // Yield instructions and coroutines
    // =====================================================================

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Yielded as a nested enumerator: the coroutine waits while keepWaiting is true, checked once per frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                    m_WaitUntil = Time.s_UnscaledTime + waitTime;
                // Measured against the frame-based unscaled clock, so the wait can only end on a
                // frame boundary. For example, 0.05 s at 60 frames per second ends on the third
                // frame after it starts, since 3 × 1/60 = 0.05 (the 1e-7 slack absorbs rounding).
                // Unity measures real elapsed time.
                bool wait = Time.s_UnscaledTime + 1e-7 < m_WaitUntil;
                if (!wait)
                    m_WaitUntil = -1;
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntil = -1;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal bool m_AllowSceneActivation = true;

        /// <summary>A finished operation (what stand-ins with nothing to wait for return).</summary>
        public AsyncOperation() : this(true)
        {
        }

        internal AsyncOperation(bool done)
        {
            m_IsDone = done;
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            // This stub gives only fixed values: 0 while a load is pending with activation
            // allowed, 0.9 while activation is held back, and 1 when done. Unity reports
            // intermediate progress while it loads.
            get { return m_IsDone ? 1f : (m_AllowSceneActivation ? 0f : 0.9f); }
        }

        /// <summary>
        /// Stored but never read in this stub, so it never changes the order in which pending
        /// operations complete; Unity uses it to order pending asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_IsDone = true;
            Action<AsyncOperation> c = completed;
            if (c != null)
            {
                try
                {
                    c(this);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            Fixed,
            EndOfFrame,
            OtherCoroutine,
            Operation,
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal bool m_Running;
        internal Wait m_Wait;
        internal int m_YieldFrame;
        internal double m_WaitUntil;
        internal Coroutine m_WaitingOn;
        internal AsyncOperation m_Operation;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear()
        {
            foreach (Coroutine c in s_All)
                c.m_Done = true;
            s_All.Clear();
        }

        internal static void Compact()
        {
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null!");
                return null;
            }
            if (owner.m_Destroyed || ReferenceEquals(owner.m_GameObject, null))
                return null;
            if (!owner.m_GameObject.activeInHierarchy || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co == null || co.m_Owner != owner)
                return;
            co.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return;
            foreach (Coroutine co in s_All)
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine))
                    co.m_Done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All)
            {
                if (ReferenceEquals(co.m_Owner, owner))
                    co.m_Done = true;
            }
        }

        /// <summary>Runs the coroutine until its next wait (or its end).</summary>
        internal static void Advance(Coroutine co)
        {
            if (co.m_Done || co.m_Running)
                return;
            co.m_Running = true;
            try
            {
                while (true)
                {
                    IEnumerator top = co.m_Stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                        Finish(co);
                        return;
                    }
                    if (co.m_Done)
                        return;
                    if (!moved)
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0)
                        {
                            Finish(co);
                            return;
                        }
                        continue;
                    }
                    object y = top.Current;
                    co.m_YieldFrame = Time.s_FrameCount;
                    co.m_WaitingOn = null;
                    co.m_Operation = null;
                    if (y == null)
                    {
                        co.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                    }
                    if (y is WaitForSeconds ws)
                    {
                        co.m_Wait = Coroutine.Wait.Seconds;
                        co.m_WaitUntil = Time.s_Time + ws.m_Seconds;
                        return;
                    }
                    if (y is WaitForFixedUpdate)
                    {
                        co.m_Wait = Coroutine.Wait.Fixed;
                        return;
                    }
                    if (y is WaitForEndOfFrame)
                    {
                        co.m_Wait = Coroutine.Wait.EndOfFrame;
                        return;
                    }
                    if (y is Coroutine other)
                    {
                        if (other.m_Done)
                            continue;
                        co.m_Wait = Coroutine.Wait.OtherCoroutine;
                        co.m_WaitingOn = other;
                        if (other.m_Waiters == null)
                            other.m_Waiters = new List<Coroutine>();
                        other.m_Waiters.Add(co);
                        return;
                    }
                    if (y is AsyncOperation op)
                    {
                        if (op.isDone)
                            continue;
                        co.m_Wait = Coroutine.Wait.Operation;
                        co.m_Operation = op;
                        return;
                    }
                    if (y is IEnumerator nested)
                    {
                        co.m_Stack.Push(nested);
                        continue;
                    }
                    co.m_Wait = Coroutine.Wait.NextFrame;
                    return;
                }
            }
            finally
            {
                co.m_Running = false;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null)
                return;
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done && ReferenceEquals(w.m_WaitingOn, co) && !w.m_Running)
                {
                    w.m_WaitingOn = null;
                    Advance(w);
                }
            }
        }

        private static bool OwnerRunnable(Coroutine co)
        {
            MonoBehaviour o = co.m_Owner;
            if (o.m_Destroyed || ReferenceEquals(o.m_GameObject, null) || !o.m_GameObject.activeInHierarchy)
            {
                co.m_Done = true;
                return false;
            }
            return true;
        }

        internal static void RunFramePass()
        {
            int n = s_All.Count;
            int frame = Time.s_FrameCount;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_All[i];
                if (co.m_Done || co.m_Running || !OwnerRunnable(co))
                    continue;
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.NextFrame:
                        ready = co.m_YieldFrame < frame;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = co.m_YieldFrame < frame && Time.s_Time + 1e-7 >= co.m_WaitUntil;
                        break;
                    case Coroutine.Wait.OtherCoroutine:
                        ready = co.m_WaitingOn == null || co.m_WaitingOn.m_Done;
                        break;
                    case Coroutine.Wait.Operation:
                        ready = co.m_Operation == null || co.m_Operation.isDone;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                    Advance(co);
            }
        }

        internal static void RunFixedPass()
        {
            int n = s_All.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_All[i];
                if (!co.m_Done && co.m_Wait == Coroutine.Wait.Fixed && !co.m_Running && OwnerRunnable(co))
                    Advance(co);
            }
        }

        internal static void RunEndOfFramePass()
        {
            int n = s_All.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_All[i];
                if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame && !co.m_Running && OwnerRunnable(co))
                    Advance(co);
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_All = new List<Entry>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Clear()
        {
            s_All.Clear();
        }

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (owner.m_Destroyed)
                return;
            s_All.Add(new Entry
            {
                Owner = owner,
                Method = method,
                Due = Time.s_Time + Math.Max(0f, delay),
                Rate = rate,
            });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_All)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                    e.Cancelled = true;
            }
        }

        private static MethodInfo Lookup(Type t, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(t, name);
            if (!s_Methods.TryGetValue(key, out MethodInfo m))
            {
                m = Engine.FindMethod(t, name, 0);
                s_Methods[key] = m;
            }
            return m;
        }

        internal static void Run()
        {
            int n = s_All.Count;
            for (int i = 0; i < n && i < s_All.Count; i++)
            {
                Entry e = s_All[i];
                if (e.Cancelled)
                    continue;
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.s_Time + 1e-7 < e.Due)
                    continue;
                if (e.Rate > 0f)
                    e.Due += e.Rate;
                else
                    e.Cancelled = true;
                MethodInfo m = Lookup(e.Owner.GetType(), e.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                try
                {
                    object r = m.Invoke(e.Owner, null);
                    if (r is IEnumerator en && !e.Owner.m_Destroyed)
                        e.Owner.StartCoroutine(en);
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                }
            }
            s_All.RemoveAll(x => x.Cancelled);
        }
    }
}
