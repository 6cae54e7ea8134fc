// The host's stage: builds each scene's root components (Scenes.cs) the way Unity loads a scene, fills the
// scene data that code reads, runs frames and passes taps. Not a renderer: it prints what a person would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public sealed partial class Stage : IDisposable
    {
        readonly TextWriter output;
        /// <summary>
        /// The game's scripts. GameType, ResetGameStatics and Make's same-assembly check all work
        /// against this assembly.
        /// </summary>
        readonly Assembly game = Assembly.Load("Game");
        readonly GameServer.Server server;
        readonly Dictionary<Component, string> shownTexts = new Dictionary<Component, string>();
        readonly HashSet<object> shownPopups = new HashSet<object>();
        /// <summary>
        /// Set by the first Build, so the Persistent roots are made once for each Stage and not
        /// again on later scene loads.
        /// </summary>
        bool persistentBuilt;
        /// <summary>
        /// Program's loop stops once this is true. It is set by the quit command, or by Run when
        /// the engine has asked to quit.
        /// </summary>
        public bool quit;

        public Stage(TextWriter output)
        {
            this.output = output;
            server = GameServer.Server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
            Engine.Reset();
            ResetGameStatics();
            NativePopupBoard.Open.Clear();
            PlayerPrefs.Reload();
            Engine.SceneBuilder = Build;
        }

        public GameServer.Server Server { get { return server; } }

        /// <summary>
        /// Static, so the first Stage's snapshot is still there for later Stages in the same
        /// process.
        /// </summary>
        static Dictionary<FieldInfo, object> statics;

        // Unity starts each run with the scripts' static fields as their initializers left them; a second Stage in the
        // same process (a test after another) gets them back from the first Stage's snapshot.
        void ResetGameStatics()
        {
            // Every non-const static field declared on each closed type of the game assembly.
            // Const fields are skipped because they cannot be set, and open generic types are
            // skipped because their statics cannot be read without type arguments.
            var fields = game.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral);
            // First Stage only: it saves copies so that later changes made by the game never reach
            // the saved values. The current values are already the initializers' values, so
            // nothing is restored on this call.
            if (statics == null) { statics = fields.ToDictionary(f => f, f => Copy(f.GetValue(null))); return; }
            foreach (var pair in statics)
            {
                // Assignable fields get a fresh copy, which keeps the snapshot itself untouched.
                // Readonly fields are refilled in place when they hold a list or dictionary. Other
                // readonly fields are left as they are.
                if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, Copy(pair.Value));
                else if (pair.Key.GetValue(null) is IList list && pair.Value is IList saved) { list.Clear(); foreach (object o in saved) list.Add(o); }
                else if (pair.Key.GetValue(null) is IDictionary dict && pair.Value is IDictionary savedDict) { dict.Clear(); foreach (DictionaryEntry e in savedDict) dict[e.Key] = e.Value; }
            }
        }

        /// <summary>
        /// Arrays are shallow-cloned. Null, strings and non-collections come back as they are.
        /// Other collections are rebuilt through a constructor that takes the old collection (as
        /// List&lt;T&gt; has); when the type has no such constructor, the same instance is
        /// returned.
        /// </summary>
        static object Copy(object value)
        {
            if (value is Array array) return array.Clone();
            if (!(value is IEnumerable) || value is string) return value;
            try { return Activator.CreateInstance(value.GetType(), value); } catch (MissingMethodException) { return value; }
        }

        /// <summary>
        /// LoadScene reaches Build through Engine.SceneBuilder, which the constructor set, and then
        /// one frame runs.
        /// </summary>
        public void Boot()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
            Engine.Frame();
        }

        /// <summary>
        /// Scripts hear OnApplicationQuit while the server is still up. Unhooking Build keeps a
        /// later scene load in the process from reaching this disposed stage.
        /// </summary>
        public void Dispose()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.SceneBuilder = null;
            server.Dispose();
        }

        // ---- scenes ----

        void Build(string scene)
        {
            output.WriteLine("== scene " + scene);
            // Texts recorded for the last scene are forgotten, so they do not carry over to the
            // new one.
            shownTexts.Clear();
            var made = new List<Component>();
            if (!persistentBuilt && Scenes.ContainsKey("Persistent"))
            {
                persistentBuilt = true;
                made.AddRange(Create(Scenes["Persistent"], true));
            }
            if (Scenes.TryGetValue(scene, out string[] roots)) made.AddRange(Create(roots, false));
            // Fields are filled only after every root of this build exists, so Make's
            // FindObjectOfType can hand a field the scene's root instead of making a second copy.
            foreach (Component c in made.ToList()) Fill(c, 0);
        }

        /// <summary>
        /// Runs lazily, one GameObject per entry, named after the first type that resolves. Names
        /// that resolve to no type are dropped, and an entry with none at all makes no object. If
        /// the object already has a component of a type, that component is reused rather than added
        /// twice.
        /// </summary>
        IEnumerable<Component> Create(string[] roots, bool persistent)
        {
            foreach (string root in roots)
            {
                Type[] types = root.Split('+').Select(GameType).Where(t => t != null).ToArray();
                if (types.Length == 0) continue;
                var go = new GameObject(types[0].Name);
                if (persistent) Object.DontDestroyOnLoad(go);
                foreach (Type t in types) yield return go.GetComponent(t) ?? go.AddComponent(t);
            }
        }

        /// <summary>
        /// Lookup goes by full name first, then by simple name in the game assembly, then by simple
        /// name among Component types of UnityEngine.Object's assembly. The first match wins, and
        /// the result is null when nothing matches.
        /// </summary>
        Type GameType(string name)
        {
            return game.GetType(name) ?? game.GetTypes().FirstOrDefault(t => t.Name == name)
                ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        // Unity's deserializer: each object field that is still null gets an object of its type (the scene's instance of
        // a component the scene tables hold as a root, where there is one; else its own object), strings become "",
        // arrays and lists start empty, [Serializable] fields get an instance. Prefab fields get an asset built from the
        // table; a script with clips in the clip table gets them on its object's Animator.
        void Fill(object target, int depth)
        {
            // Caps recursion through nested components and [Serializable] objects. At depth 7 the
            // object is left as it is, which stops chains such as a type holding a field of its
            // own type.
            if (depth > 6) return;
            Type type = target.GetType();
            // Clip events go on before the fields are filled, and an Animator is added to the
            // object if it has none.
            if (target is Component c && ClipEvents.TryGetValue(type.Name, out Action<Animator> clips)) clips(c.GetComponent<Animator>() ?? c.gameObject.AddComponent<Animator>());
            // Walks from the runtime type up through its bases, stopping at UnityEngine's own
            // types and object, so engine fields are never touched. DeclaredOnly keeps each
            // level's fields from being seen twice.
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields Unity would serialize are considered: public or
                    // [SerializeField], not [NonSerialized], and not readonly.
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly) continue;
                    // A table entry always wins, even over a value already set. Its result is
                    // stored even when it is null, which is how the tutorial leaves
                    // serverConnection empty.
                    if (Table.TryGetValue(type.Name + "." + f.Name, out Func<Stage, Component, object> make)) { f.SetValue(target, make(this, target as Component)); continue; }
                    object value = f.GetValue(target);
                    // A destroyed UnityEngine.Object counts as empty and gets refilled. Any other
                    // existing value stays, but a plain [Serializable] class instance still has
                    // its own fields filled one level deeper.
                    if (value != null && !(value is Object o && o == null)) { if (f.FieldType.IsDefined(typeof(SerializableAttribute), false) && !f.FieldType.IsValueType && !(value is Object)) Fill(value, depth + 1); continue; }
                    value = Make(f.FieldType, f.Name, target as Component, depth);
                    // Make returns null for types it cannot build (structs, interfaces, abstract
                    // classes), and the field then keeps its value.
                    if (value != null) f.SetValue(target, value);
                }
        }

        object Make(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            // Whether a field is a prefab is decided only by its name containing "prefab" in any
            // case, e.g. socketPrefab or tilePrefab. Such fields get an asset outside the scene.
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject))
                return prefab ? Engine.BuildAsset(() => new GameObject(name)) : Child(owner, name).gameObject;
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // A Transform field gets a new child object, never the owner's own transform.
                if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(owner, name);
                if (prefab)
                    return Engine.BuildAsset(() => { var c = new GameObject(name).AddComponent(type); Fill(c, depth + 1); return c; });
                if (type.Assembly == game)
                {
                    Object existing = Object.FindObjectOfType(type);
                    // An existing instance is shared only when its type is a root in some scene
                    // table. Any other component type gets a new child for each field that holds
                    // it.
                    if (existing != null && Scenes.Values.Any(roots => roots.Any(r => r.Split('+').Contains(type.Name)))) return existing;
                }
                Component made = Child(owner, name).gameObject.AddComponent(type);
                Fill(made, depth + 1);
                return made;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Other engine object types, such as assets, are made without running any
                // constructor, and only their name is set.
                var o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                o.name = name;
                return o;
            }
            // GetConstructor(Type.EmptyTypes) finds public constructors only. A [Serializable]
            // class without a public parameterless constructor therefore gets null.
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object v = Activator.CreateInstance(type);
                Fill(v, depth + 1);
                return v;
            }
            return null;
        }

        static Transform Child(Component owner, string name)
        {
            var go = new GameObject(name);
            // With no owner the object stays at the root of the scene. Passing false keeps its
            // local position rather than its world position.
            if (owner != null) go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        /// <summary>A scene object under the owner carrying the given components (filled), with the given children.</summary>
        public Transform Ui(Component owner, string name, Type[] components, params Transform[] children)
        {
            Transform t = Child(owner, name);
            // Components already on the object are reused. Each one is filled at depth 1, so table
            // entries for its type apply as well.
            foreach (Type c in components) Fill(t.gameObject.GetComponent(c) ?? t.gameObject.AddComponent(c), 1);
            foreach (Transform child in children) child.SetParent(t, false);
            return t;
        }

        /// <summary>A prefab (asset, not in the scene) carrying the given components, filled like scene data.</summary>
        public GameObject Prefab(string name, params Type[] components)
        {
            // The whole object is made inside Engine.BuildAsset, including the filling of its
            // components.
            return Engine.BuildAsset(() =>
            {
                var go = new GameObject(name);
                foreach (Type t in components) Fill(go.GetComponent(t) ?? go.AddComponent(t), 1);
                return go;
            });
        }
        /// <summary>
        /// Names that resolve to no type are dropped without notice, so the prefab may carry fewer
        /// components than were named.
        /// </summary>
        public GameObject Prefab(string name, params string[] components)
        {
            return Prefab(name, components.Select(GameType).Where(t => t != null).ToArray());
        }

        // ---- frames and commands ----

        public void Run(float seconds)
        {
            // At least one frame always runs. With a step of 0.02, for example, run 1 gives 50
            // frames and run 0.001 gives 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.step));
            for (int i = 0; i < frames && !Engine.quitRequested; i++)
            {
                Engine.Frame();
                // The server's clock moves by the same step as the game's frame, so timers on both
                // sides stay in step.
                server.Advance(Engine.step);
                // Game time waits for the network: while a request or socket connect is under way, no frame runs.
                for (int waited = 0; WebSettings.InFlight > 0 && waited < 10000; waited++) System.Threading.Thread.Sleep(1);
                Report();
            }
            // When the game asks to quit, the remaining frames are skipped and Program's loop
            // stops.
            if (Engine.quitRequested) quit = true;
        }

        public void Command(string line)
        {
            // Only " # " with spaces on both sides starts a trailing comment. A '#' inside a word
            // stays part of the command.
            if (line.Contains(" # ")) line = line.Substring(0, line.IndexOf(" # ")); // a comment after the command, as in the README
            string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with '#' do nothing.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            switch (parts[0])
            {
                // Defaults to 1 second. The invariant culture means "0.5" parses the same way on
                // every machine.
                case "run": Run(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f); break;
                // Each of these commands runs one step afterwards, so the effect of the command is
                // reported. A bare "call" with no target throws, and Program prints the
                // exception's message after "! ".
                case "call": Call(parts[1], parts.Skip(2).ToArray()); Run(Engine.step); break;
                // The rest of the line, joined by single spaces, is the name to click, so names
                // made of several words work.
                case "click": output.WriteLine(Click(string.Join(" ", parts.Skip(1))) ? "clicked " + string.Join(" ", parts.Skip(1)) : "! nothing to click named " + string.Join(" ", parts.Skip(1))); Run(Engine.step); break;
                case "show": Show(); break;
                case "offline": WebSettings.Offline = true; Run(Engine.step); break;
                case "online": WebSettings.Offline = false; Run(Engine.step); break;
                case "opponent":
                    // Only "opponent lost" passes true. Any other word, or none, passes false.
                    bool left = server.OpponentLeaves(ServerConnectionConfig.playerId, parts.Length > 1 && parts[1] == "lost");
                    output.WriteLine(left ? "the opponent leaves" : "! no match in play");
                    Run(Engine.step); break;
                case "quit": quit = true; break;
                // The app goes to the background and back: Unity calls OnApplicationPause(true/false) on every script.
                case "pause": case "resume": Engine.Broadcast("OnApplicationPause", parts[0] == "pause"); Run(Engine.step); break;
                default: output.WriteLine("! commands: run SECONDS | call Type.Method [args] | click NAME | show | pause | resume | offline | online | opponent left|lost | quit"); break;
            }
        }

        /// <summary>
        /// Splits at the last dot, so "Namespace.Type.Method" reaches GameType's full-name lookup.
        /// The first loaded object of the type is the instance; static methods ignore it. The first
        /// method with that name and argument count is called, so same-count overloads resolve by
        /// declaration order. Enum arguments parse by name, e.g. "call AudioMgr.Play Click", and
        /// the rest convert with the invariant culture.
        /// </summary>
        public object Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            Type type = GameType(target.Substring(0, dot));
            Object instance = Object.FindObjectOfType(type);
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Length == args.Length);
            object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            return m.Invoke(m.IsStatic ? null : instance, values);
        }
    }
}
