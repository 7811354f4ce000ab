// The host's part: builds the game's scene, wakes it and runs it on typed commands, one a line, until the
// input ends or the game quits. What the game logs is printed as it goes. The commands are in README.md.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Object = UnityEngine.Object;

// Invariant culture makes float.Parse in "wait" and "hold", Convert.ChangeType and the
// string.Format calls in value ToString all use "." as the decimal point on any machine, so "wait
// 1.5" means one and a half seconds everywhere.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene.Build();
Engine.Wake();
Engine.Frame();
string line;
// The loop stops when Application.Quit has cleared isPlaying or when ReadLine returns null at the
// end of input; the quit flag is checked before each read.
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse and a blank line gives no words; there is no quoting, so no word can
    // contain a space.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        // Any failure, such as an IndexOutOfRangeException from a command given too few words, is
        // printed here and the next line is read.
        Run(words);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}
Console.WriteLine("Bye.");

static void Run(string[] words)
{
    switch (words[0])
    {
        case "send":
            // A first word that names an asset calls a public method on that ScriptableObject;
            // otherwise the message goes to the scene object of that name.
            if (Scene.Assets.TryGetValue(words[1], out var target))
            {
                var method = target.GetType().GetMethod(words[2]) ?? throw new ArgumentException("No method " + words[2] + " on " + words[1]);
                // The fourth word is converted to the type of the method's first parameter, so
                // "send Score SetValue 3.5" passes 3.5f if that parameter is a float. Without a
                // fourth word no arguments are passed, which fits only a parameterless method. An
                // exception inside the method arrives wrapped in TargetInvocationException.
                method.Invoke(target, words.Length > 3 ? new[] { Convert.ChangeType(words[3], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null);
            }
            else
            {
                // An argument that names an asset is passed as that asset, and any other argument
                // as the raw string.
                object arg = words.Length > 3 ? (Scene.Assets.TryGetValue(words[3], out var asset) ? asset : words[3]) : null;
                Named(words[1]).SendMessage(words[2], arg);
            }
            Engine.Frame();
            break;
        case "key":
            // The press and the release happen on either side of a Frame call, so key down and key
            // up can be seen in different frames.
            Input.Press(Key(words[1]));
            Engine.Frame();
            Input.Release(Key(words[1]));
            Engine.Frame();
            break;
        case "hold":
            Input.Press(Key(words[1]));
            // The key stays held for the whole run of that many seconds.
            Engine.Run(float.Parse(words[2]));
            Input.Release(Key(words[1]));
            Engine.Frame();
            break;
        case "click":
            Input.Click();
            Engine.Frame();
            break;
        case "touch":
            Engine.Touch(Named(words[1]), Named(words[2]));
            Engine.Frame();
            break;
        case "part":
            Engine.Part(Named(words[1]), Named(words[2]));
            Engine.Frame();
            break;
        case "wait":
            Engine.Run(float.Parse(words[1]));
            break;
        case "ads":
            // Any word other than ready or notready must name a ShowResult, case ignored, such as
            // "skipped"; an unknown word throws and is reported by the loop.
            if (words[1] == "ready" || words[1] == "notready") Advertisement.Ready = words[1] == "ready";
            else Advertisement.NextResult = Enum.Parse<ShowResult>(words[1], true);
            Engine.Frame();
            break;
        case "show":
            Show(words[1]);
            break;
        default:
            Console.WriteLine("Unknown command: " + words[0]);
            break;
    }
}

static GameObject Named(string name)
{
    // Scene.Find prefers an active object, so the inactive prefab copy is chosen only when no
    // active object has that name.
    return Scene.Find(name) ?? throw new ArgumentException("No object named " + name);
}

static KeyCode Key(string name)
{
    // Case is ignored. Enum.TryParse also accepts a number, so "1" gives Space and "99" gives an
    // undefined KeyCode instead of an error.
    return Enum.TryParse<KeyCode>(name, true, out var key) ? key : throw new ArgumentException("No key named " + name);
}

static void Show(string name)
{
    // An asset wins over a scene object of the same name.
    if (Scene.Assets.TryGetValue(name, out var asset))
    {
        Console.WriteLine(name + " (" + asset.GetType().Name + "): " + Fields(asset));
        return;
    }
    var go = Named(name);
    Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position + " children=" + Format(go.transform.Cast<Transform>().ToList()));
    // The Transform is skipped because its position and children are already on the first line.
    foreach (var component in go.GetComponents<Component>().Where(c => !(c is Transform))) Console.WriteLine("  " + component.GetType().Name + ": " + Fields(component));
}

// Every field of the game's own types, and the public ones of the engine's.
static string Fields(object target)
{
    var fields = Enumerable.Empty<FieldInfo>();
    // The walk stops before Component or Object, so the engine base classes add no fields. For
    // PlayerController it reads PlayerController, MonoBehaviour and Behaviour.
    for (var t = target.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
    {
        // The game's scripts have no namespace, so all their fields show; types in UnityEngine or
        // RoboRyanTron namespaces show only public ones.
        bool own = t.Namespace == null;
        fields = fields.Concat(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(f => (f.IsPublic || own) && !f.Name.StartsWith("<")));
    }
    return string.Join(", ", fields.Select(f => f.Name + "=" + Format(f.GetValue(target))));
}

static string Format(object value)
{
    switch (value)
    {
        case null:
            return "null";
        case Object o:
            // A Unity Object prints as its name, so references between objects never recurse.
            return o == null ? "null" : o.name;
        // The string case must precede IEnumerable, since a string is enumerable and would
        // otherwise print as a list of characters.
        case string s:
            return "\"" + s + "\"";
        case IEnumerable e:
            return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
    }
    // The game's own non-enum types recurse into their fields inside braces; engine values use
    // ToString, such as "(0.00, 1.00, 0.00)" for a Vector3.
    return value.GetType().Namespace == null && !value.GetType().IsEnum ? "{" + Fields(value) + "}" : value.ToString();
}
