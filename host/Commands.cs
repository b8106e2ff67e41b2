// The host's typed input: one command a line on the scene SceneBuilder built, then the screen as
// text. Program reads the lines; the tests call Run and Screen directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Public instance and static methods, with FlattenHierarchy adding inherited public statics;
    /// Click finds methods with these flags, so it cannot reach a non-public method.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
    /// <summary>
    /// The assembly that holds GameManager: FindType searches it with the engine's assembly, and
    /// Texts keeps only components from it as a menu's parts.
    /// </summary>
    static readonly Assembly Game = typeof(GameManager).Assembly;
    /// <summary>
    /// Numbers parse the same on any machine locale, so "1.5" is one and a half everywhere.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Number of OutsideEffects.Log entries already printed: Screen prints only the entries after
    /// it and then moves it to the end, and SceneBuilder.Build sets it so effects logged while
    /// building are not shown.
    /// </summary>
    internal static int EffectsSeen;

    /// <summary>Runs one command line, lets the screen settle, and returns what it shows.</summary>
    public static string Run(string line)
    {
        // Split keeps "quoted text" as one word, so a click argument or a typed text may hold
        // spaces.
        var w = Split(line);
        // A blank line returns nothing, not even the screen.
        if (w.Count == 0)
            return "";
        // Only click fills this, with a method's result, or the catch below with an error; every
        // other command leaves it empty.
        string result = "";
        try
        {
            // The first word picks the command; the words after it are its arguments.
            switch (w[0])
            {
                case "click": result = Click(w); break;
                case "type": Type(w); break;
                case "back": MenuManager.Instance.BackPress(); break;
                case "pause": PlayerLoop.SetPaused(true); break;
                case "resume": PlayerLoop.SetPaused(false); break;
                case "drag": Drag(w); break;
                // wait runs its own frames, so no Settle follows it.
                case "wait": SceneBuilder.Wait(Num(w, 1)); break;
                // These change nothing here: the screen is appended below, and Program stops
                // reading after quit.
                case "screen": case "quit": break;
                // An unknown command returns the usage line with no screen and runs no frames.
                default: return "commands: click Type.Method [args] | type Type.Field text | back | pause | resume | drag [Type] x1 x2 | wait N | screen | quit\n";
            }
            // Frames run after each command that acts, so the screen shows the effects of the call
            // and of any request it started.
            if (w[0] != "wait" && w[0] != "screen" && w[0] != "quit")
                SceneBuilder.Settle();
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown inside an invoked method in
            // TargetInvocationException; unwrapping reports the game's own exception instead of
            // the wrapper.
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            // The report holds the exception's type name, its message and the first two stack
            // trace lines, trimmed and indented; an exception thrown while settling is reported
            // the same way.
            result = "error: " + e.GetType().Name + ": " + e.Message + "\n  "
                + string.Join("\n  ", (e.StackTrace ?? "").Split('\n').Take(2).Select(l => l.Trim())) + "\n";
        }
        // The screen follows the result or the error, so a failed command still shows where the
        // game stands.
        return result + Screen();
    }

    // ---- commands

    /// <summary>Type.Method on the scene's component of that type (the active one first), or
    /// Object.Method on the component of the scene object of that name; static methods too.</summary>
    static string Click(List<string> w)
    {
        // The last dot splits owner from method, so a namespaced owner works: "A.B.Show" gives
        // owner "A.B" and name "Show".
        int dot = w.Count < 2 ? -1 : w[1].LastIndexOf('.');
        if (dot < 0)
            throw new ArgumentException("click Type.Method [args]");
        string owner = w[1].Substring(0, dot), name = w[1].Substring(dot + 1);
        // True when the type has a public method of the name with any parameter list; overloads
        // are chosen below.
        Func<Type, bool> has = t => t.GetMethods(Members).Any(m => m.Name == name);
        // A type that does not exist, or that lacks the method, makes the owner be read as the
        // name of a scene object.
        Type type = FindType(owner, false);
        Component named = null;
        if (type == null || !has(type))
        {
            // Objects lists active objects first, so an active object of that name wins over an
            // inactive one.
            var go = Objects().FirstOrDefault(g => g.name == owner);
            // Only components on that object itself qualify, not those of its children, though the
            // search includes inactive ones.
            named = go == null ? null : go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.gameObject == go && has(c.GetType()));
            if (named == null)
                throw new ArgumentException("no type or object " + owner + " with a method " + name);
            // From here named is the component the method runs on.
            type = named.GetType();
        }
        var args = w.Skip(2).ToList();
        // Generic method definitions cannot be invoked without type arguments, so they are left
        // out. Overloads are tried by how close their parameter count is to the argument count:
        // with 2 arguments, a 2-parameter overload comes before the 1- and 3-parameter ones.
        var methods = type.GetMethods(Members).Where(m => m.Name == name && !m.IsGenericMethodDefinition)
            .OrderBy(m => Math.Abs(m.GetParameters().Length - args.Count)).ToList();
        foreach (var m in methods)
        {
            object[] values;
            // The first overload whose parameters accept the arguments runs; the others are not
            // tried.
            if (!TryArgs(m.GetParameters(), args, out values))
                continue;
            // A static method runs without a target; an instance method runs on the named object's
            // component or on the scene's component of the type, with the active one first.
            object ret = m.Invoke(m.IsStatic ? null : named ?? FindComponent(type), values);
            // Void methods and methods returning an IEnumerator add nothing to the output; any
            // other result is shown after "=> ".
            return m.ReturnType == typeof(void) || ret is IEnumerator ? "" : "=> " + Show(ret) + "\n";
        }
        // The message shows the parameter list of the overload whose count came closest.
        throw new ArgumentException("the arguments do not fit " + type.Name + "." + name + "("
            + string.Join(", ", methods[0].GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")");
    }

    /// <summary>Fills the input field; a field of another type (such as the flag the unwritten word
    /// play sets at a level's end, LevelManager.LevelFinished) takes the value.</summary>
    static void Type(List<string> w)
    {
        // Split as in Click: the type part may hold dots, and the field name follows the last one.
        int dot = w.Count < 2 ? -1 : w[1].LastIndexOf('.');
        if (dot < 0)
            throw new ArgumentException("type Type.Field text");
        // required is true, so an unknown type throws instead of falling back to scene objects.
        var type = FindType(w[1].Substring(0, dot), true);
        // Unlike Click, non-public fields are reachable here too.
        var field = type.GetField(w[1].Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        if (field == null)
            throw new ArgumentException("no field " + w[1]);
        // A static field needs no target; an instance field is read on the scene's component of
        // the type, with the active one first.
        object target = field.IsStatic ? null : FindComponent(type), value;
        // The words after the field name are joined by single spaces; quoted words keep their
        // inner spaces.
        string text = string.Join(" ", w.Skip(2));
        // A field holding an InputField keeps that field, and only its text changes; any other
        // field gets the converted value.
        if (field.GetValue(target) is InputField input)
            input.text = text;
        else if (TryConvert(text, field.FieldType, out value))
            field.SetValue(target, value);
        else
            throw new ArgumentException(text + " is no " + field.FieldType.Name);
    }

    /// <summary>Pointer at x1, begin drag, pointer at x2, drag, end drag; without a type, on the
    /// top menu's draggable part.</summary>
    static void Drag(List<string> w)
    {
        // A number as the second word means no type was given: "drag 100 300" acts on the top
        // menu, "drag SwapSystem 100 300" on that component.
        bool typed = w.Count > 1 && !float.TryParse(w[1], NumberStyles.Float, Inv, out _);
        var top = MenuManager.Instance.GetActiveMenu();
        // Without a type, the target is the first component under the top menu that takes
        // IBeginDragHandler; inactive children are not searched.
        var target = typed ? FindComponent(FindType(w[1], true))
            : top == null ? null : top.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(c => c is IBeginDragHandler);
        if (target == null)
            throw new ArgumentException("nothing to drag on the top menu");
        // Index of the first x: after the type word when one is given.
        int at = typed ? 2 : 1;
        // One PointerEventData is passed to all three handlers.
        var data = new PointerEventData();
        // Only x moves; y and z stay 0. A frame runs after the begin and after the drag, so
        // per-frame code sees each position. A target without IDragHandler or IEndDragHandler
        // throws at the cast, and Run reports it.
        Input.SetMousePosition(new Vector3(Num(w, at), 0, 0));
        ((IBeginDragHandler)target).OnBeginDrag(data);
        SceneBuilder.Frame();
        Input.SetMousePosition(new Vector3(Num(w, at + 1), 0, 0));
        ((IDragHandler)target).OnDrag(data);
        SceneBuilder.Frame();
        ((IEndDragHandler)target).OnEndDrag(data);
    }

    // ---- arguments

    static bool TryArgs(ParameterInfo[] ps, List<string> args, out object[] values)
    {
        // One value for each parameter; next is the index of the first argument not yet used.
        values = new object[ps.Length];
        int next = 0;
        for (int i = 0; i < ps.Length; i++)
        {
            var p = ps[i];
            // A params array takes every remaining argument, each converted to its element type;
            // with none left it is an empty array.
            if (p.IsDefined(typeof(ParamArrayAttribute)))
            {
                var rest = Array.CreateInstance(p.ParameterType.GetElementType(), args.Count - next);
                for (int k = 0; next < args.Count; k++, next++)
                {
                    object v;
                    if (!TryConvert(args[next], rest.GetType().GetElementType(), out v))
                        return false;
                    rest.SetValue(v, k);
                }
                values[i] = rest;
            }
            else if (next < args.Count)
            {
                // The last parameter, when it is text, takes the rest of the line.
                bool tail = p.ParameterType == typeof(string) && i == ps.Length - 1;
                // For Say(int n, string text), the arguments 2 hello world give n = 2 and text =
                // "hello world".
                string word = tail ? string.Join(" ", args.Skip(next)) : args[next];
                next = tail ? args.Count : next + 1;
                if (!TryConvert(word, p.ParameterType, out values[i]))
                    return false;
            }
            else if (typeof(Delegate).IsAssignableFrom(p.ParameterType))
                values[i] = Nothing(p.ParameterType);
            else if (p.HasDefaultValue)
                values[i] = p.DefaultValue;
            else
                return false;
        }
        // Leftover arguments reject the overload as well: one int parameter with two words fails,
        // so Click moves on to the next overload.
        return next == args.Count;
    }

    static bool TryConvert(string s, Type t, out object value)
    {
        // Each failed branch below leaves null, and null means failure, so a conversion can never
        // succeed with a null value except through the literal "null".
        value = null;
        // The word null gives a null argument for any reference type, string included; value types
        // cannot take it.
        if (s == "null" && !t.IsValueType)
            return true;
        // The branches below cover text, then booleans (only "true" or "false"), enums (names,
        // case ignored), and numbers parsed as double and converted: "3" gives int 3, and "2.5"
        // gives int 2, since Convert rounds to the even neighbour.
        if (t == typeof(string))
            value = s;
        else if (t == typeof(bool))
            value = s == "true" ? true : s == "false" ? false : (object)null;
        else if (t.IsEnum)
            value = Enum.TryParse(t, s, true, out var e) ? e : null;
        else if (t.IsPrimitive)
            value = double.TryParse(s, NumberStyles.Float, Inv, out var d) ? Convert.ChangeType(d, t, Inv) : null;
        else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            // A GameObject or component argument names a scene object, active first; a component
            // comes from that object itself through GetComponent, and is null when the object
            // lacks one.
            var go = Objects().FirstOrDefault(g => g.name == s);
            value = go == null ? null : t == typeof(GameObject) ? go : (object)go.GetComponent(t);
        }
        else if (typeof(Delegate).IsAssignableFrom(t) && s == "-")
            value = Nothing(t);
        else if (t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, new[] { typeof(string) }) is MethodInfo parse && parse.ReturnType == t)
            value = parse.Invoke(null, new object[] { s });
        // A type with a public static Parse(string) that returns the type, such as decimal, is
        // parsed through it; an exception from Parse reaches Run's error report.
        return value != null;
    }

    /// <summary>A delegate of the type that does nothing: a callback nobody waits on.</summary>
    static object Nothing(Type t)
    {
        // The delegate type's Invoke gives the signature: the lambda takes matching parameters and
        // ignores them, returning nothing for void and default otherwise, so a Func<int> returns
        // 0.
        var invoke = t.GetMethod("Invoke");
        var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        Expression body = invoke.ReturnType == typeof(void) ? Expression.Empty() : Expression.Default(invoke.ReturnType);
        return Expression.Lambda(t, body, ps).Compile();
    }

    /// <summary>
    /// A missing word throws ArgumentException, and a word that is not a number makes float.Parse
    /// throw; Run reports both.
    /// </summary>
    static float Num(List<string> w, int i)
    {
        if (w.Count <= i)
            throw new ArgumentException("a number is missing");
        return float.Parse(w[i], NumberStyles.Float, Inv);
    }

    /// <summary>Words split at spaces; "quoted text" is one word.</summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false, any = false;
        // The space added at the end flushes the last word.
        foreach (char c in (line ?? "") + " ")
        {
            // A quote toggles quoting and marks a word as present, so "" gives an empty word, and
            // ab"c d"e gives the single word abc de.
            if (c == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                // Runs of spaces make no empty words, because any stays false between them.
                if (any)
                    words.Add(cur.ToString());
                cur.Clear();
                any = false;
            }
            else
            {
                cur.Append(c);
                any = true;
            }
        }
        return words;
    }

    // ---- the scene

    public static Type FindType(string name, bool required)
    {
        // The types of the game's and the engine's assemblies are listed again on each call.
        var types = new[] { Game, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes()).ToList();
        // The full name is matched first, then the simple name, so both "A.B" and "B" find A.B;
        // with two types of one simple name, the first listed wins.
        var t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
        // When the type is not required, a missing one returns null, so Click can try object
        // names.
        if (t == null && required)
            throw new ArgumentException("no type " + name);
        return t;
    }

    /// <summary>The scene's component of the type, the active one first.</summary>
    public static Component FindComponent(Type type)
    {
        // Inactive components are included; OrderBy is stable, so among active ones the order
        // FindObjectsOfType gives decides.
        var found = UnityEngine.Object.FindObjectsOfType<Component>(true).Where(type.IsInstanceOfType)
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (found == null)
            throw new ArgumentException("no " + type.Name + " in the scene");
        return found;
    }

    static IEnumerable<GameObject> Objects()
    {
        // Each scene object is found through its Transform, inactive ones included, with active
        // ones first.
        return UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).OrderBy(g => g.activeInHierarchy ? 0 : 1);
    }

    // ---- the screen

    /// <summary>What the screen shows: the open menus (top first), the dialog, the texts of the
    /// menu on top, the top bar, the coins, and the outside effects logged since the last call.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        var menus = OpenMenus();
        // Menus are listed in OpenMenus order, joined by " > ".
        sb.Append("menus: ").Append(string.Join(" > ", menus.Select(m => m.GetType().Name))).Append('\n');
        var loading = UnityEngine.Object.FindObjectOfType<LoadingPanel>();
        if (loading != null)
            sb.Append("loading: ").Append(loading.Label.text).Append('\n');
        // The dialog line shows the title when it is set, the message, the yes button and the no
        // button only when NoLabel is set, each with the click that presses it.
        var d = UnityEngine.Object.FindObjectOfType<MessageMenu>();
        if (d != null)
            sb.Append("dialog: ").Append(string.IsNullOrEmpty(d.Title) ? "" : Flat(d.Title) + " | ").Append(Flat(d.Message))
                .Append(" | [").Append(d.YesLabel).Append("] (click MessageMenu.OnYes)")
                .Append(d.NoLabel == null ? "" : " [" + d.NoLabel + "] (click MessageMenu.OnNo)").Append('\n');
        // Each non-empty text of the dialog follows, as parent/name.
        if (d != null)
            foreach (var t in d.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                sb.Append("  ").Append(t.transform.parent.name).Append('/').Append(t.name).Append(": ").Append(Flat(t.text)).Append('\n');
        // The dialog line shows MessageMenu; the texts are those of the menu under it.
        var top = menus.FirstOrDefault(m => !(m is MessageMenu));
        // An empty result prints no heading.
        string texts = top == null ? "" : Texts(top);
        if (texts != "")
            sb.Append("texts of ").Append(top.GetType().Name).Append(":\n").Append(texts);
        var bar = UnityEngine.Object.FindObjectOfType<TopBarHandler>();
        var sound = SoundManager.Manager;
        // Both the bar and the SoundManager must exist. A hidden settings or shop button is left
        // out, and a disabled one, or a shop button that is not interactable, is marked (off).
        if (bar != null && sound != null)
            sb.Append("top bar:").Append(bar.SettingBtn.gameObject.activeInHierarchy ? bar.SettingBtn.enabled ? " settings" : " settings(off)" : "")
                .Append(bar.ShopBtn.gameObject.activeInHierarchy ? bar.ShopBtn.interactable && bar.ShopBtn.enabled ? " shop" : " shop(off)" : "")
                .Append(sound.MusicCurrentMuteState ? ", music off" : ", music on").Append(sound.SoundCurrentMuteState ? ", sounds off\n" : ", sounds on\n");
        if (GameManager.Profile != null)
            sb.Append("coins: ").Append(GameManager.Profile.Wallet.Coin).Append('\n');
        // Only effects logged since the previous call are printed, and the count then moves to the
        // end, so each effect is printed once.
        foreach (var e in OutsideEffects.Log.Skip(EffectsSeen))
            sb.Append("effect: ").Append(e).Append('\n');
        EffectsSeen = OutsideEffects.Log.Count;
        if (Application.QuitRequested)
            sb.Append("(the game quit)\n");
        return sb.ToString();
    }

    /// <summary>The active menus: MenuManager's stack from the top, then any other active one.</summary>
    static List<Menu> OpenMenus()
    {
        // Only the menus FindObjectsOfType returns without its include-inactive flag are listed.
        var open = UnityEngine.Object.FindObjectsOfType<Menu>().ToList();
        var stack = typeof(MenuManager).GetField("Stack", BindingFlags.NonPublic | BindingFlags.Instance);
        // MenuManager keeps its menus in a private field named Stack, read here and reversed;
        // without MenuManager or the field, only the unordered menus remain.
        var order = MenuManager.Instance == null || stack == null ? new List<Menu>()
            : ((IEnumerable<Menu>)stack.GetValue(MenuManager.Instance)).Reverse().ToList();
        // Menus in the stack that are still open come first in its order, then the open menus it
        // does not hold; stack entries that are not open are dropped.
        return order.Where(open.Contains).Concat(open.Where(m => !order.Contains(m))).ToList();
    }

    /// <summary>A menu's texts: its own text fields, filled input fields, shown texts (those of one
    /// name on one line), level buttons as number:state (L locked, U unlocked, C current), the
    /// GameObject and Button fields shown, and its parts.</summary>
    static string Texts(Menu menu)
    {
        var sb = new StringBuilder();
        // Only non-empty public string fields declared on the menu's own type are shown.
        foreach (var f in menu.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (f.GetValue(menu) is string s && s != "")
                sb.Append("  ").Append(f.Name).Append(": ").Append(Flat(s)).Append('\n');
        foreach (var input in menu.GetComponentsInChildren<InputField>().Where(i => i.text != ""))
            sb.Append("  ").Append(input.name).Append(": ").Append(input.text).Append('\n');
        string last = null;
        // Consecutive enabled texts of one name share a line: three Letter texts A, B, C give "
        // Letter: A  B  C". The parent's name is prefixed unless the parent is the menu itself.
        foreach (var t in menu.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
        {
            if (t.name == last)
                sb.Append("  ").Append(Flat(t.text));
            else
                sb.Append(last == null ? "  " : "\n  ").Append(t.transform.parent == menu.transform ? "" : t.transform.parent.name + "/")
                    .Append(t.name).Append(": ").Append(Flat(t.text));
            last = t.name;
        }
        // Each new name starts a new line, so only the last line still needs its end.
        if (last != null)
            sb.Append('\n');
        var levels = menu.GetComponentsInChildren<ButtonOnSeasonPanel>();
        // Each level button shows its number and C when current, L when its sprite is the lock
        // sprite, U otherwise, as "1:U 2:C 3:L".
        if (levels.Length > 0)
            sb.Append("  levels: ").Append(string.Join(" ", levels.Select(b => b.numberLvl.text + ":"
                + (b.Current ? "C" : b.ButtonImg.sprite == b.LockImg ? "L" : "U")))).Append('\n');
        // Active game components under the menu, the menu itself included.
        var parts = menu.GetComponentsInChildren<MonoBehaviour>().Where(c => c.GetType().Assembly == Game).ToList();
        var shown = parts.Where(c => !(c is ButtonOnSeasonPanel) && !(c is DayCalender))
            .SelectMany(c => c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => Shown(f.GetValue(c))).Select(f => f.Name)).Distinct();
        if (shown.Any())
            sb.Append("  shown: ").Append(string.Join(", ", shown)).Append('\n');
        // The tinted images of the menu's image rows (such as the onboarding pager's current page).
        var marked = menu.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(Image[]))
            .SelectMany(f => ((Image[])f.GetValue(menu) ?? new Image[0]).Select((img, i) => img != null && !img.color.Equals(Color.white) ? f.Name + i : null)).Where(n => n != null);
        if (marked.Any())
            sb.Append("  marked: ").Append(string.Join(", ", marked)).Append('\n');
        // Public methods declared on the menu's own type that are not property accessors or
        // overrides, one name for all overloads: the names click can call on the menu.
        var actions = menu.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => !m.IsSpecialName && m.GetBaseDefinition() == m).Select(m => m.Name).Distinct();
        if (actions.Any())
            sb.Append("  methods: ").Append(string.Join(", ", actions)).Append('\n');
        // Parts other than the menu, grouped by type name with a count when there are several, as
        // DayCalender x42.
        var names = parts.Where(c => c != menu).GroupBy(c => c.GetType().Name).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
        if (names.Any())
            sb.Append("  parts: ").Append(string.Join(", ", names)).Append('\n');
        return sb.ToString();
    }

    static bool Shown(object v)
    {
        // The != null checks use Unity's equality, so destroyed objects count as not shown.
        return v is GameObject g && g != null && g.activeInHierarchy || v is Button b && b != null && b.gameObject.activeInHierarchy;
    }

    static string Flat(string s)
    {
        // Carriage returns are dropped and line feeds become " / ", so a text stays on one screen
        // line; null gives an empty string.
        return (s ?? "").Replace("\r", "").Replace("\n", " / ");
    }

    static string Show(object v)
    {
        // Unity objects show by name, null as "null", and strings, primitives and enums by
        // ToString; anything else is written as JSON, skipping reference loops.
        if (v == null || v is UnityEngine.Object || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            return v is UnityEngine.Object o ? o.name : v == null ? "null" : v.ToString();
        return Newtonsoft.Json.JsonConvert.SerializeObject(v, new Newtonsoft.Json.JsonSerializerSettings { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
    }
}
