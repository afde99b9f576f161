// Stands in for the Unity player: opens the start scene, then runs frames and sends the typed commands (frames, look, call, down/drag/up/click, key, pause/resume, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Engine.Reset();
        // A second player on the same machine keeps its saves apart (GARVIBEX_DATA_PATH).
        Engine.PersistentDataPath = Environment.GetEnvironmentVariable("GARVIBEX_DATA_PATH") ?? Engine.PersistentDataPath;
        Engine.LoadScene(Engine.StartScene);
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Words are split at spaces; "double quotes" keep a path or text with spaces whole.
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                int n = words.Length > 1 ? int.Parse(words[1]) : 1;
                System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
                // Frames advance only when this command asks for them, while a Unity player runs
                // them on its own without stopping.
                for (int i = 0; i < n && !Engine.QuitRequested; i++)
                {
                    Engine.RunFrames(1);
                    // A frame lasts 1/30 s of wall time too, so server replies arrive as on a device.
                    long wait = (i + 1) * 1000L / 30 - clock.ElapsedMilliseconds;
                    if (wait > 0)
                    {
                        System.Threading.Thread.Sleep((int)wait);
                    }
                }
                break;
            case "key":
                Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "look":
                // The frame number is the elapsed game time counted at 30 frames a second, so it
                // matches the frames run here only while each frame adds 1/30 s to Time.time.
                Console.WriteLine("scene " + Engine.Scene + ", frame " + Math.Round(Time.time * 30f));
                LookAll(Engine.Roots.ToList(), 1);
                break;
            case "call":
                Call(Target(words), words[2], words.Skip(3).ToArray());
                break;
            case "down":
            case "drag":
            case "up":
            case "click":
                Vector2 delta = words.Length > 3 ? new Vector2(Num(words[2]), Num(words[3])) : Vector2.zero;
                // The pointer event goes straight to the object named by its path, with an
                // optional drag delta, while Unity's EventSystem finds its target by raycasting a
                // screen position.
                if (!Engine.Pointer(words[0], Target(words), delta))
                {
                    Console.WriteLine("! nothing there handles " + words[0]);
                }
                break;
            default:
                Console.WriteLine("! commands: frames N | look | call <path> <method> [args] | down|drag|up|click <path> [dx dy] | key <KeyCode> | pause | resume | quit");
                break;
        }
    }

    private static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static GameObject Target(string[] words)
    {
        GameObject go = words.Length > 1 ? Engine.Find(words[1]) : null;
        if (go == null)
        {
            throw new ArgumentException("no object at " + (words.Length > 1 ? words[1] : "(no path)"));
        }
        return go;
    }

    // One line an object; a name shared by siblings gets its [index] for paths, and a run of
    // inactive siblings of one name (a pool) is one line.
    private static void LookAll(IList<GameObject> siblings, int depth)
    {
        string pad = new string(' ', depth * 2);
        for (int i = 0; i < siblings.Count; i++)
        {
            GameObject go = siblings[i];
            List<GameObject> same = siblings.Where(g => g.name == go.name).ToList();
            string name = same.Count > 1 ? go.name + "[" + same.IndexOf(go) + "]" : go.name;
            if (!go.activeSelf)
            {
                int run = 1;
                while (i + run < siblings.Count && !siblings[i + run].activeSelf && siblings[i + run].name == go.name)
                {
                    run++;
                }
                Console.WriteLine(pad + (run > 1 ? go.name + " (inactive) x" + run : name + " (inactive)"));
                i += run - 1;
                continue;
            }
            string parts = string.Join(" ", go.GetComponents<Component>().Skip(1).Select(Describe));
            Console.WriteLine(pad + name + (parts.Length > 0 ? " " + parts : string.Empty));
            LookAll(go.transform.Cast<Transform>().Select(t => t.gameObject).ToList(), depth + 1);
        }
    }

    private static string Describe(Component c)
    {
        string state = c is Behaviour b && !b.enabled ? " off" : string.Empty;
        switch (c)
        {
            case Text t:
                return "[Text" + state + " \"" + t.text.Replace("\n", "\\n") + "\"]";
            case Image i:
                return "[Image" + state + " " + (i.sprite == null ? "-" : i.sprite.name) + "]";
            case Slider s:
                return "[Slider" + state + " " + s.value.ToString(CultureInfo.InvariantCulture) + " of " + s.minValue.ToString(CultureInfo.InvariantCulture) + ".." + s.maxValue.ToString(CultureInfo.InvariantCulture) + "]";
            case Toggle g:
                return "[Toggle" + state + (g.isOn ? " on" : " off") + "]";
            case InputField f:
                return "[InputField" + state + " \"" + f.text + "\"]";
        }
        return "[" + c.GetType().Name + state + "]";
    }

    // Calls a public method by name on the first component of the object that has one taking that many arguments.
    private static void Call(GameObject go, string method, string[] args)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method && x.GetParameters().Length == args.Length)
                .OrderBy(x => x.GetParameters().All(p => p.ParameterType == typeof(string) || p.ParameterType.IsPrimitive || p.ParameterType.IsEnum) ? 0 : 1))
            {
                object[] values;
                try
                {
                    values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                }
                catch (FormatException)
                {
                    continue;
                }
                try
                {
                    m.Invoke(c, values);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }
        throw new ArgumentException("no public " + method + " with " + args.Length + " argument(s) on " + go.name);
    }

    private static object Convert(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (type == typeof(System.Collections.Generic.List<int>))
        {
            return text.Split(',').Select(int.Parse).ToList();
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
