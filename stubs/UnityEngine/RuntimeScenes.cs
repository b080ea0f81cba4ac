// Stand-in for UnityEngine (engine core): scenes (SceneManager, Scene), Resources, Instantiate copies and the placeholders that stand in for missing scene data, prefabs and art. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal string m_Name;
        internal int m_BuildIndex;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_Handle = handle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { return m_Name ?? string.Empty; }
        }

        /// <summary>
        /// The path is always built as Assets/Scenes/&lt;name&gt;.unity in this stub, while Unity
        /// gives the path the scene asset actually has in the project.
        /// </summary>
        public string path
        {
            get { return "Assets/Scenes/" + name + ".unity"; }
        }

        public int buildIndex
        {
            get { return m_Handle == 0 ? -1 : m_BuildIndex; }
        }

        public bool isLoaded
        {
            // Only the active scene counts as loaded in this stub, so a scene loaded additively
            // while another scene is active reports false, whereas Unity gives true for every
            // loaded scene.
            get { return m_Handle != 0 && m_Handle == SceneManager.s_Active.m_Handle; }
        }

        public bool IsValid()
        {
            return m_Handle != 0;
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        /// <summary>The live root objects (DontDestroyOnLoad ones excepted) when this is the active scene.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (!isLoaded)
                return roots.ToArray();
            // Every live parentless object that is not marked DontDestroyOnLoad is taken,
            // whichever load created it, so objects from an additive load also show up here; Unity
            // returns only the roots that belong to this scene.
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad && go.IsLive)
                    roots.Add(go);
            }
            return roots.ToArray();
        }

        public bool Equals(Scene other)
        {
            return m_Handle == other.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && Equals(s);
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }
    }

    public static class SceneManager
    {
        private sealed class Entry
        {
            public string Name;
            public Action Build;
        }

        private sealed class LoadRequest
        {
            public int Index;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            // Asked for between frames (by the host): done at the start of the next frame, not its end.
            public bool BetweenFrames;
        }

        private static readonly List<Entry> s_Registry = new List<Entry>();
        private static LoadRequest s_Pending;
        private static int s_NextHandle;
        internal static Scene s_Active;
        internal static double s_LoadTime;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Host API (not Unity's): adds a scene to the table. Registration order is the build index. The
        /// build creates the scene's root objects; Awake is held back until it and the placeholders are done.
        /// Registering a name again replaces its build and keeps its index.
        /// </summary>
        public static void Register(string name, Action build)
        {
            foreach (Entry e in s_Registry)
            {
                if (e.Name == name)
                {
                    e.Build = build;
                    return;
                }
            }
            s_Registry.Add(new Entry { Name = name, Build = build });
        }

        internal static readonly HashSet<FieldInfo> s_LeftEmpty = new HashSet<FieldInfo>();

        /// <summary>
        /// Host API (not Unity's): a serialized field that the scenes and prefabs leave empty until the
        /// game's code sets it, so no placeholder fills it.
        /// </summary>
        public static void LeaveEmpty(Type type, string field)
        {
            s_LeftEmpty.Add(type.GetField(field));
        }

        /// <summary>Host API: the registered scene names in build order.</summary>
        public static string[] RegisteredScenes
        {
            get
            {
                string[] names = new string[s_Registry.Count];
                for (int i = 0; i < names.Length; i++)
                    names[i] = s_Registry[i].Name;
                return names;
            }
        }

        public static int sceneCount
        {
            // At most one scene is ever counted in this stub, while Unity counts every loaded
            // scene, additive ones included.
            get { return s_Active.IsValid() ? 1 : 0; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return s_Registry.Count; }
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(IndexOf(sceneName), sceneName, mode, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Request(sceneBuildIndex, "#" + sceneBuildIndex, mode, null);
        }

        private static int IndexOf(string sceneName)
        {
            for (int i = 0; i < s_Registry.Count; i++)
            {
                if (s_Registry[i].Name == sceneName)
                    return i;
            }
            return -1;
        }

        private static bool Request(int index, string label, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= s_Registry.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            s_Pending = new LoadRequest { Index = index, Mode = mode, Operation = op, BetweenFrames = !Engine.InFrame };
            return true;
        }

        internal static bool HasPendingLoad
        {
            get { return s_Pending != null; }
        }

        internal static bool HasPendingLoadFromHost
        {
            get { return s_Pending != null && s_Pending.BetweenFrames; }
        }

        internal static void ResetState()
        {
            s_Pending = null;
            s_Active = default(Scene);
            s_LoadTime = 0;
        }

        /// <summary>End of frame: unload (unless additive), build, placeholders, Awake/OnEnable, sceneLoaded.</summary>
        internal static void ProcessPendingLoad()
        {
            LoadRequest req = s_Pending;
            if (req == null)
                return;
            if (req.Operation != null && !req.Operation.allowSceneActivation)
                return;
            s_Pending = null;

            Engine.ProcessDestroyQueue();
            Entry entry = s_Registry[req.Index];

            if (req.Mode == LoadSceneMode.Single)
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in Engine.s_Objects)
                {
                    if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_DontDestroyOnLoad && go.IsLive)
                        roots.Add(go);
                }
                foreach (GameObject go in roots)
                {
                    try
                    {
                        Engine.DestroyNow(go);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }

            Scene scene = new Scene(++s_NextHandle, entry.Name, req.Index);
            if (req.Mode == LoadSceneMode.Single || !s_Active.IsValid())
                s_Active = scene;
            s_LoadTime = Time.s_Time;

            int start = Engine.s_Objects.Count;
            Engine.BeginSuppress();
            try
            {
                try
                {
                    entry.Build?.Invoke();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
                List<Component> built = new List<Component>();
                for (int i = start; i < Engine.s_Objects.Count; i++)
                {
                    GameObject go = Engine.s_Objects[i];
                    if (go.m_Destroyed || !go.IsLive)
                        continue;
                    foreach (Component c in go.m_Components)
                    {
                        if (!c.m_Destroyed)
                            built.Add(c);
                    }
                }
                try
                {
                    Placeholders.Fill(built);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
            finally
            {
                Engine.EndSuppress();
            }

            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                foreach (Delegate d in handler.GetInvocationList())
                {
                    try
                    {
                        ((UnityAction<Scene, LoadSceneMode>)d)(scene, req.Mode);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
            Debug.Log("[Scene] loaded " + entry.Name);
            req.Operation?.Complete();
        }    }
}

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions =
        {
            ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt",
        };

        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();

        /// <summary>
        /// Host: what the missing prefab at path holds. fill runs once on the prefab template when it is
        /// first loaded (not in Unity's API; the player's table uses it as it uses SceneManager.Register).
        /// </summary>
        public static void Register(string path, Action<GameObject> fill)
        {
            s_Prefabs[path] = fill;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }

        /// <summary>Folder searched for Resources files: AppContext.BaseDirectory/Resources (host may change it).</summary>
        public static string RootDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.json|.txt|.bytes|... when the file exists and the type allows one;
        /// otherwise a blank placeholder of the asked type named after the path's last part (a GameObject
        /// prefab template for GameObject, component types and the untyped Load). The same asset is returned each time.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null)
                return null;
            string clean = path.Replace('\\', '/').Trim('/');
            string key = (systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance).FullName + "|" + clean;
            if (s_Cache.TryGetValue(key, out Object cached) && !Object.IsNull(cached))
                return cached;

            string assetName = clean;
            int slash = clean.LastIndexOf('/');
            if (slash >= 0)
                assetName = clean.Substring(slash + 1);

            Object result = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                // Text assets are read from loose files with the listed extensions under
                // RootDirectory on disk, whereas Unity loads them from the assets packed in the
                // build's Resources folders.
                string file = FindFile(clean);
                if (file != null)
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    string text = File.ReadAllText(file);
                    result = new TextAsset(bytes, text);
                    result.name = assetName;
                }
            }
            // When no file is found, this stub makes a blank placeholder of the asked type and
            // caches it; Unity's Resources.Load returns null for a path with no asset. A miss
            // therefore gives null here only for types that cannot be made, such as abstract
            // classes or interfaces.
            if (result == null)
            {
                Type t = systemTypeInstance;
                if (t == typeof(Object) || t == typeof(GameObject))
                {
                    GameObject prefab = Placeholders.NewPrefabTemplate(assetName);
                    if (s_Prefabs.TryGetValue(clean, out Action<GameObject> fill))
                    {
                        fill(prefab);
                        // What the registration left null gets a placeholder, as in a scene.
                        Placeholders.Fill(new List<Component>(prefab.GetComponentsInChildren<Component>(true)));
                    }
                    result = prefab;
                }
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    if (!t.IsAbstract && !t.IsInterface && !typeof(Transform).IsAssignableFrom(t))
                    {
                        GameObject prefab = Placeholders.NewPrefabTemplate(assetName);
                        result = prefab.GetComponent(t);
                    }
                    else if (typeof(Transform).IsAssignableFrom(t))
                    {
                        result = Placeholders.NewPrefabTemplate(assetName).transform;
                    }
                }
                else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    result = Placeholders.NewAsset(t, assetName);
                }
            }
            if (result != null)
                s_Cache[key] = result;
            return result;
        }

        private static string FindFile(string path)
        {
            string root = RootDirectory;
            if (!Directory.Exists(root))
                return null;
            foreach (string ext in s_TextExtensions)
            {
                string f = Path.Combine(root, path + ext);
                if (File.Exists(f))
                    return f;
            }
            // Unity's lookup ignores case; the file system here may not.
            string dir = root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        next = d;
                        break;
                    }
                }
                if (next == null)
                    return null;
                dir = next;
            }
            string last = parts[parts.Length - 1];
            foreach (string f in Directory.GetFiles(dir))
            {
                string n = Path.GetFileName(f);
                foreach (string ext in s_TextExtensions)
                {
                    if (string.Equals(n, last + ext, StringComparison.OrdinalIgnoreCase))
                        return f;
                }
            }
            return null;
        }    }

    /// <summary>Which fields Unity would serialize, and the kinds of types involved.</summary>
    internal static class SerialRules
    {
        private static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

        internal static bool IsStub(Type t)
        {
            return t.Assembly == s_StubAssembly;
        }

        internal static bool IsFramework(Type t)
        {
            Assembly a = t.Assembly;
            if (a == typeof(object).Assembly)
                return true;
            string n = a.GetName().Name ?? string.Empty;
            return n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal)
                || n == "mscorlib" || n == "netstandard" || n.StartsWith("Newtonsoft", StringComparison.Ordinal)
                || n.StartsWith("JetBrains", StringComparison.Ordinal);
        }

        internal static bool IsGame(Type t)
        {
            return !IsStub(t) && !IsFramework(t);
        }

        private static readonly Dictionary<Type, bool> s_PlainData = new Dictionary<Type, bool>();

        /// <summary>Primitives, enums, strings and structs made only of those: copied by plain assignment.</summary>
        internal static bool IsPlainData(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (!t.IsValueType)
                return false;
            lock (s_PlainData)
            {
                if (s_PlainData.TryGetValue(t, out bool known))
                    return known;
                s_PlainData[t] = true; // recursion guard
                bool plain = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType != t && !IsPlainData(f.FieldType))
                    {
                        plain = false;
                        break;
                    }
                }
                s_PlainData[t] = plain;
                return plain;
            }
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static bool IsFullInspector(Type t)
        {
            for (Type c = t; c != null; c = c.BaseType)
            {
                string n = c.FullName ?? c.Name;
                if (n.StartsWith("FullInspector.BaseBehavior", StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        internal static bool IsSerializableType(Type t, bool fullInspector)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType(), fullInspector);
            if (IsList(t))
                return IsSerializableElement(t.GetGenericArguments()[0], fullInspector);
            return IsSerializableElement(t, fullInspector);
        }

        private static bool IsSerializableElement(Type t, bool fullInspector)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef)
                return false;
            if (fullInspector)
                return true;
            if (t.IsArray || IsList(t) || t.IsInterface || t == typeof(object))
                return false;
            if (IsStub(t))
                return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)
                    || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal));
            if (IsFramework(t))
                return false;
            if (t.IsAbstract)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal struct FieldRule
        {
            public FieldInfo Field;
            // true: the game's field, copied/filled as Unity serializes; false: a stand-in's field, copied whole.
            public bool Game;
        }

        private static readonly Dictionary<Type, FieldRule[]> s_Fields = new Dictionary<Type, FieldRule[]>();

        private static bool IsCoreBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform)
                || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(ValueType);
        }

        /// <summary>The fields Instantiate copies for type t (its own and inherited, game and stand-in levels).</summary>
        internal static FieldRule[] FieldsOf(Type t)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(t, out FieldRule[] rules))
                    return rules;
                bool fi = IsFullInspector(t);
                List<FieldRule> list = new List<FieldRule>();
                for (Type c = t; c != null && !IsCoreBase(c); c = c.BaseType)
                {
                    if (IsFramework(c))
                        continue;
                    bool game = !IsStub(c);
                    foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsLiteral)
                            continue;
                        if (game)
                        {
                            if (f.IsInitOnly)
                                continue;
                            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                                continue;
                            if (!IsSerializableType(f.FieldType, fi))
                                continue;
                        }
                        list.Add(new FieldRule { Field = f, Game = game });
                    }
                }
                rules = list.ToArray();
                s_Fields[t] = rules;
                return rules;
            }
        }

        /// <summary>A new instance without running game code where possible: parameterless ctor, else any ctor with default args, else uninitialized.</summary>
        internal static object CreateBlank(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
            }
            catch (TargetInvocationException)
            {
            }
            ConstructorInfo[] ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Array.Sort(ctors, (a, b) => a.GetParameters().Length.CompareTo(b.GetParameters().Length));
            foreach (ConstructorInfo ctor in ctors)
            {
                ParameterInfo[] ps = ctor.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try
                {
                    return ctor.Invoke(args);
                }
                catch (Exception)
                {
                }
            }
            object o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo)
                uo.m_InstanceID = Object.NewInstanceId();
            return o;
        }
    }

    /// <summary>Instantiate: a copy of an object, its children and its components' serialized field values.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                return CloneAsset(original);

            GameObject srcRoot = original as GameObject ?? ((Component)original).m_GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject cloneRoot;
            Engine.BeginSuppress();
            try
            {
                cloneRoot = CloneTree(srcRoot, null, map, pairs);
                cloneRoot.m_Name = srcRoot.m_Name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs)
                    CopyFields(p.Key, p.Value, map);

                Transform ct = cloneRoot.m_Transform;
                Transform st = srcRoot.m_Transform;
                if (hasPose)
                {
                    if (!ReferenceEquals(parent, null))
                        ct.SetParent(parent, false);
                    ct.position = position;
                    ct.rotation = rotation;
                }
                else if (!ReferenceEquals(parent, null))
                {
                    if (worldStays)
                    {
                        ct.m_LocalPosition = st.position;
                        ct.m_LocalRotation = st.rotation;
                        ct.m_LocalScale = st.lossyScale;
                        ct.SetParent(parent, true);
                    }
                    else
                    {
                        ct.SetParent(parent, false);
                    }
                }
                else
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                    ct.m_LocalScale = st.lossyScale;
                }

                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    if (p.Value is MonoBehaviour b)
                        Engine.UpdateState(b);
                }
            }
            finally
            {
                Engine.EndSuppress();
            }
            if (original is GameObject)
                return cloneRoot;
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, GameObject parentClone, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.m_Name);
            go.m_Tag = src.m_Tag;
            go.m_Layer = src.m_Layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_IsPlaceholder = src.m_IsPlaceholder;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_Transform.CopyLayoutFrom(src.m_Transform);
            if (!ReferenceEquals(parentClone, null))
            {
                go.m_Transform.m_Parent = parentClone.m_Transform;
                parentClone.m_Transform.m_Children.Add(go.m_Transform);
            }
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = Engine.CreateComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children.ToArray())
            {
                if (!child.m_GameObject.m_Destroyed)
                    CloneTree(child.m_GameObject, go, map, pairs);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object clone = (Object)SerialRules.CreateBlank(original.GetType());
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            map[original] = clone;
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb && dst is Behaviour db)
                db.m_Enabled = sb.m_Enabled;
            foreach (SerialRules.FieldRule rule in SerialRules.FieldsOf(src.GetType()))
            {
                object v = rule.Field.GetValue(src);
                rule.Field.SetValue(dst, CopyValue(v, rule.Game, map, 0));
            }
        }

        private static object CopyValue(object v, bool game, Dictionary<object, object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate || v is MemberInfo || v is Assembly)
                return v;
            if (t.IsValueType)
            {
                if (SerialRules.IsFramework(t) || SerialRules.IsPlainData(t))
                    return v;
                // v is a fresh box: deep-copy its reference fields in place.
                foreach (SerialRules.FieldRule rule in SerialRules.FieldsOf(t))
                    rule.Field.SetValue(v, CopyValue(rule.Field.GetValue(v), rule.Game, map, depth + 1));
                return v;
            }
            if (map.TryGetValue(v, out object seen))
                return seen;
            if (depth > 12)
                return game ? null : v;
            if (t.IsArray)
            {
                Array src = (Array)v;
                if (src.Rank != 1 || SerialRules.IsPlainData(t.GetElementType()))
                {
                    Array same = (Array)src.Clone();
                    map[v] = same;
                    return same;
                }
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++)
                    arr.SetValue(CopyValue(src.GetValue(i), game, map, depth + 1), i);
                return arr;
            }
            if (SerialRules.IsList(t))
            {
                IList src = (IList)v;
                if (SerialRules.IsPlainData(t.GetGenericArguments()[0]))
                {
                    object same = Activator.CreateInstance(t, v);
                    map[v] = same;
                    return same;
                }
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in src)
                    list.Add(CopyValue(e, game, map, depth + 1));
                return list;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict)
                    copy[CopyValue(e.Key, game, map, depth + 1)] = CopyValue(e.Value, game, map, depth + 1);
                return copy;
            }
            if (SerialRules.IsFramework(t))
            {
                // Other framework collections (HashSet, Queue...): a shallow copy when they take their own items.
                if (v is IEnumerable && t.IsGenericType)
                {
                    try
                    {
                        object c = Activator.CreateInstance(t, v);
                        map[v] = c;
                        return c;
                    }
                    catch (Exception)
                    {
                    }
                }
                return v;
            }
            object clone = SerialRules.CreateBlank(t);
            map[v] = clone;
            foreach (SerialRules.FieldRule rule in SerialRules.FieldsOf(t))
                rule.Field.SetValue(clone, CopyValue(rule.Field.GetValue(v), rule.Game, map, depth + 1));
            return clone;
        }
    }

    /// <summary>
    /// Blank stand-ins for what the missing scenes, prefabs and art would hold (DESIGN.md, "Placeholders").
    /// </summary>
    internal static class Placeholders
    {
        private static readonly HashSet<KeyValuePair<GameObject, Type>> s_Adding = new HashSet<KeyValuePair<GameObject, Type>>();

        /// <summary>A prefab template: a placeholder GameObject outside the live scene (no messages, not found).</summary>
        internal static GameObject NewPrefabTemplate(string name)
        {
            GameObject go = new GameObject(name, true);
            go.m_IsPlaceholder = true;
            return go;
        }

        internal static Object NewAsset(Type t, string name)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters)
                return null;
            Object o;
            try
            {
                o = (Object)SerialRules.CreateBlank(t);
            }
            catch (Exception)
            {
                return null;
            }
            o.name = name;
            return o;
        }

        /// <summary>GetComponent&lt;T&gt; on a placeholder that lacks T: T is added (filled) as the missing prefab would hold it.</summary>
        internal static Component AddForPlaceholder(GameObject go, Type type)
        {
            if (go.m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface
                || type.ContainsGenericParameters || typeof(Transform).IsAssignableFrom(type)
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            KeyValuePair<GameObject, Type> key = new KeyValuePair<GameObject, Type>(go, type);
            if (!s_Adding.Add(key))
                return null;
            Component c;
            Engine.BeginSuppress();
            try
            {
                int before = go.m_Components.Count;
                c = Engine.AddComponent(go, type, false);
                List<Component> added = new List<Component>();
                for (int i = before; i < go.m_Components.Count; i++)
                    added.Add(go.m_Components[i]);
                Fill(added);
            }
            finally
            {
                s_Adding.Remove(key);
                Engine.EndSuppress();
            }
            return c;
        }

        private sealed class Context
        {
            public readonly Queue<Component> Queue = new Queue<Component>();
            public readonly HashSet<object> Visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
            public readonly Dictionary<Type, Component> Found = new Dictionary<Type, Component>();
            public readonly List<Type> Making = new List<Type>();
        }

        /// <summary>Fills the null serialized fields of these components and of every placeholder made for them.</summary>
        internal static void Fill(List<Component> components)
        {
            Context ctx = new Context();
            foreach (Component c in components)
                ctx.Queue.Enqueue(c);
            while (ctx.Queue.Count > 0)
            {
                Component c = ctx.Queue.Dequeue();
                if (c.m_Destroyed || c is Transform || !ctx.Visited.Add(c))
                    continue;
                if (!SerialRules.IsGame(c.GetType()))
                    continue;
                FillObject(c, c, ctx, 0);
            }
        }

        private static void FillObject(object target, Component owner, Context ctx, int depth)
        {
            if (depth > 10)
                return;
            bool fi = SerialRules.IsFullInspector(target.GetType());
            foreach (SerialRules.FieldRule rule in SerialRules.FieldsOf(target.GetType()))
            {
                if (!rule.Game)
                    continue;
                FieldInfo f = rule.Field;
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (SceneManagement.SceneManager.s_LeftEmpty.Contains(f))
                        continue;
                    object made = Make(ft, f, owner, ctx, depth, fi);
                    if (made != null)
                        f.SetValue(target, made);
                    continue;
                }
                if (v is Object)
                    continue;
                Type vt = v.GetType();
                if (vt.IsValueType)
                {
                    if (SerialRules.IsGame(vt) && !vt.IsPrimitive && !vt.IsEnum)
                    {
                        FillObject(v, owner, ctx, depth + 1);
                        f.SetValue(target, v);
                    }
                    continue;
                }
                if (v is IList list && !(v is string))
                {
                    foreach (object e in list)
                    {
                        if (e != null && !(e is Object) && !e.GetType().IsValueType && SerialRules.IsGame(e.GetType()) && ctx.Visited.Add(e))
                            FillObject(e, owner, ctx, depth + 1);
                    }
                    continue;
                }
                if (SerialRules.IsGame(vt) && ctx.Visited.Add(v))
                    FillObject(v, owner, ctx, depth + 1);
            }
        }

        private static object Make(Type ft, FieldInfo f, Component owner, Context ctx, int depth, bool fullInspector)
        {
            if (ft == typeof(string))
                return string.Empty;
            if (ft.IsArray)
                return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (SerialRules.IsList(ft))
                return Activator.CreateInstance(ft);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                // A hidden field cannot be set in the editor: the scene holds null there.
                if (f.IsDefined(typeof(HideInInspector), true))
                    return null;
                return MakeObject(ft, f.Name, owner, ctx, depth);
            }
            if (ft.IsInterface || ft.IsAbstract || ft == typeof(object) || ft.IsValueType || typeof(Delegate).IsAssignableFrom(ft) || ft.ContainsGenericParameters)
                return null;
            if (fullInspector && SerialRules.IsFramework(ft))
            {
                // Full Inspector serializes dictionaries and other collections.
                if (ft.GetConstructor(Type.EmptyTypes) != null && typeof(IEnumerable).IsAssignableFrom(ft))
                    return Activator.CreateInstance(ft);
                return null;
            }
            if (SerialRules.IsStub(ft))
            {
                // Unity's own serializable classes (AnimationCurve, UnityEvent...).
                if ((ft.IsDefined(typeof(SerializableAttribute), false) || (ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)))
                    && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    try
                    {
                        return Activator.CreateInstance(ft, true);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            }
            if (SerialRules.IsGame(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
                && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                if (ctx.Making.Contains(ft))
                    return null;
                object inst;
                try
                {
                    inst = Activator.CreateInstance(ft, true);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    return null;
                }
                ctx.Making.Add(ft);
                try
                {
                    ctx.Visited.Add(inst);
                    FillObject(inst, owner, ctx, depth + 1);
                }
                finally
                {
                    ctx.Making.Remove(ft);
                }
                return inst;
            }
            return null;
        }

        private static Object MakeObject(Type ft, string fieldName, Component owner, Context ctx, int depth)
        {
            if (ft == typeof(GameObject))
                return NewChild(owner, fieldName);
            if (typeof(Transform).IsAssignableFrom(ft))
                return NewChild(owner, fieldName).m_Transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters || ft == typeof(Component)
                    || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))
                    return null;
                if (SerialRules.IsGame(ft))
                {
                    if (ctx.Found.TryGetValue(ft, out Component known) && !known.m_Destroyed)
                        return known;
                    // A prefab cannot hold a reference to a scene object: only a scene's fields take one.
                    Component inScene = owner.gameObject.IsLive ? Engine.FindObjectOfType(ft, true) as Component : null;
                    if (!ReferenceEquals(inScene, null))
                    {
                        ctx.Found[ft] = inScene;
                        return inScene;
                    }
                }
                GameObject child = NewChild(owner, fieldName);
                Component c = Engine.AddComponent(child, ft, false);
                if (ReferenceEquals(c, null))
                    return null;
                if (SerialRules.IsGame(ft))
                    ctx.Found[ft] = c;
                foreach (Component added in child.m_Components)
                    ctx.Queue.Enqueue(added);
                return c;
            }
            if (ft == typeof(Object))
                return null;
            Object asset = NewAsset(ft, fieldName);
            if (asset != null && SerialRules.IsGame(ft) && ctx.Visited.Add(asset))
                FillObject(asset, owner, ctx, depth + 1);
            return asset;
        }

        private static GameObject NewChild(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.m_IsPlaceholder = true;
            go.m_Transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
