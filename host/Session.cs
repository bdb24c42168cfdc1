// The start's part of Unity: one run of the game, driven by the typed commands of the README.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame counts the frames run and paces them against a stopwatch started with the session; Wait,
/// WaitUntil and the commands in Do all advance the game through Frame.
/// </summary>
public sealed class Session
{
    readonly bool paced;
    readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    long frames;

    /// <summary>Starts the game afresh at its Loading scene; paced runs 60 frames a real second.</summary>
    public Session(bool paced = false)
    {
        this.paced = paced;
        Engine.Reset();
        PlayerPrefs.Reload();
        Scenes.Register();
        Engine.LoadScene("Loading");
    }

    public void Frame()
    {
        if (paced)
        {
            // Frame number n is due at n*1000/60 ms of real time, so frame 30 is due at 500 ms; at
            // 480 ms elapsed it sleeps 20 ms, and a late frame runs at once with no sleep.
            long due = frames * 1000 / 60 - clock.ElapsedMilliseconds;
            if (due > 0) Thread.Sleep((int)due);
        }
        frames++;
        Engine.Frame();
    }

    public void Wait(float seconds)
    {
        // Wait counts game frames, not real time: 0.5 seconds rounds to 30 frames, and a value
        // under 1/120 runs none.
        for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !Engine.QuitRequested; i++) Frame();
    }

    /// <summary>Runs frames, a millisecond apart, until the condition holds or the time is up.</summary>
    public bool WaitUntil(Func<bool> condition, float realSeconds = 10)
    {
        // The limit is on the real clock, so an unpaced session may run many frames before it
        // gives up.
        var limit = clock.Elapsed.TotalSeconds + realSeconds;
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > limit || Engine.QuitRequested) return false;
            Frame();
            if (!paced) Thread.Sleep(1);
        }
        return true;
    }

    public static GameObject Find(string name) => Engine.Find(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// With no name, this takes the first component of type T in the scene, and First throws if
    /// there is none; with a name, Find throws for an unknown object.
    /// </summary>
    public static T Get<T>(string name = null) => name == null ? Engine.FindAll<T>().First() : Find(name).GetComponent<T>();

    public static string TextOf(string name) => Get<Text>(name).text;

    /// <summary>Every active Text as "name: text", one a line.</summary>
    public static string Screen()
    {
        var output = new StringBuilder();
        foreach (var text in Engine.FindAll<Text>())
            if (text.enabled && text.gameObject.activeInHierarchy && text.text.Length > 0)
                output.Append(text.gameObject.name).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
        return output.ToString();
    }

    /// <summary>Runs one typed command; returns what it prints.</summary>
    public string Do(string line)
    {
        // A missing word makes words[1] or words[2] throw; the exception reaches Program, which
        // prints it as an error.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Frame();
                return "";
            case "hold":
                // "hold w 1.5" keeps the key down for 90 frames, then releases it.
                Input.SetKey(words[1], true);
                Wait(Number(words[2]));
                Input.SetKey(words[1], false);
                return "";
            case "wait":
                Wait(Number(words[1]));
                return "";
            case "look":
                Look(Find(words[1]));
                return "";
            case "call":
                // The rest keeps the original spacing after the target. Searching from the end of
                // the command word stops the target being found inside it, so "call Chat.Send
                // hello  there" gives "hello  there".
                string rest = line.Trim().Substring(line.Trim().IndexOf(words[1], words[0].Length) + words[1].Length).Trim();
                return Call(words[1], words.Skip(2).ToArray(), rest);
            case "set":
                // Joining with single spaces collapses any runs of spaces in the typed value.
                Set(Find(words[1]), string.Join(' ', words.Skip(2)));
                return "";
            case "screen":
                return Screen();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command: " + words[0] + "\n";
        }
    }

    /// <summary>
    /// With the invariant culture, "0.5" parses the same on any machine.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>Turns the player (yaw) and its camera rig (pitch) so the screen-centre ray meets the object.</summary>
    static void Look(GameObject target)
    {
        var rig = Get<CameraAvoidance>().transform;
        var player = Get<CharacterMovement>().transform;
        var box = target.GetComponent<BoxCollider>();
        // The box centre is added unrotated to the object's position.
        Vector3 aim = target.transform.position + (box != null ? box.center : Vector3.zero);
        // For d = (3, 4, 4): flat is 5, the yaw is atan2(3, 4) = 36.87° and the pitch is -atan2(4,
        // 5) = -38.66°.
        Vector3 d = aim - rig.position;
        float flat = MathF.Sqrt(d.x * d.x + d.z * d.z);
        player.rotation = Quaternion.Euler(0, MathF.Atan2(d.x, d.z) * (180 / MathF.PI), 0);
        rig.localRotation = Quaternion.Euler(-MathF.Atan2(d.y, flat) * (180 / MathF.PI), 0, 0);
    }

    static void Set(GameObject target, string value)
    {
        // A slider wins over a scrollbar, and a scrollbar over an input field.
        if (target.GetComponent<Slider>() is Slider slider) slider.value = Number(value);
        else if (target.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = Number(value);
        else if (target.GetComponent<InputField>() is InputField field) field.text = value;
        else throw new ArgumentException(target.name + " has no slider, scrollbar or input field");
    }

    /// <summary>What a UI event does: calls a public method of the scene's component of that type.</summary>
    static string Call(string target, string[] args, string rest)
    {
        // "Menu:Options.SetVolume" gives object Menu, type Options and method SetVolume. The type
        // is matched by its short name, and a target with no dot throws in Substring.
        string objectName = target.Contains(':') ? target.Split(':')[0] : null;
        string typeAndMethod = target.Substring(target.IndexOf(':') + 1);
        int dot = typeAndMethod.LastIndexOf('.');
        string typeName = typeAndMethod.Substring(0, dot), methodName = typeAndMethod.Substring(dot + 1);
        var component = Engine.FindAll<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName
            && (objectName == null || c.gameObject.name == objectName))
            ?? throw new ArgumentException("no component " + target);
        var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == methodName).ToArray();
        // With no method taking that many words, the rest of the line is one argument.
        if (args.Length > 1 && !methods.Any(m => m.GetParameters().Length == args.Length)) args = new[] { rest };
        // First throws when no overload takes that many arguments; among several that do, the
        // first one reflection returns is used.
        var method = methods.First(m => m.GetParameters().Length == args.Length);
        var parameters = method.GetParameters();
        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++) values[i] = Argument(args[i], parameters[i].ParameterType);
        // An exception thrown inside the method comes back wrapped by Invoke; Program prints the
        // inner message.
        method.Invoke(component, values);
        return "";
    }

    static object Argument(string word, Type type)
    {
        if (type == typeof(GameObject))
        {
            // A list row (a clone made at run time) wins over a scene label showing the same text.
            var shown = Engine.FindAll<Text>().Where(t => t.gameObject.activeInHierarchy && t.text == word);
            // An object name is tried first, then a visible Text showing the word; First throws
            // when neither matches.
            return Engine.Find(word) ?? (shown.FirstOrDefault(t => t.gameObject.name.EndsWith("(Clone)")) ?? shown.First()).gameObject;
        }
        if (type.IsEnum) return Enum.Parse(type, word, true);
        if (type == typeof(bool)) return bool.Parse(word);
        if (type == typeof(string)) return word;
        // Other types are parsed as a float and then converted, so "2.6" for an int parameter
        // becomes 3.
        return Convert.ChangeType(Number(word), type, CultureInfo.InvariantCulture);
    }
}
