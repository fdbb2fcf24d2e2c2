/*
 * The start: does the host's part that Unity plays for the game, and no more. It builds the scenes
 * (Scenes.cs), points the game at the web service given as its first argument (later arguments are
 * the packages installed on the "device"), starts the start scene and calls CheckForSavedSession.
 * Then it reads a user's actions from standard input, one a line:
 *   PATH METHOD [ARGUMENT]   call a public method of the object at PATH or of one of its components
 *   PATH FIELD VALUE         set a field, such as the text typed into an InputField
 *   key KEY                  press a key for a frame (the back key is Escape)
 * A path names objects from a root down, separated by "/"; a number in it is a child's index.
 * After each line it runs frames until the downloads are done and prints what changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ralvirel;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Game.url = args[0];
        AndroidNativeUtility.installedPackages.AddRange(args.Skip(1));
        Scenes.Register();
        var before = new Dictionary<string, string>();
        Host.LoadNow(0);
        Host.Run();
        Manager.Instance.CheckForSavedSession();
        Host.Run();
        before = PrintChanges(before);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Act(line); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
            Host.Run();
            before = PrintChanges(before);
        }
    }

    static int said;

    public static void Act(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        if (words[0] == "key")
        {
            Host.Press(Enum.Parse<KeyCode>(words[1]));
            return;
        }
        GameObject target = Find(words[0]);
        if (target == null) throw new ArgumentException("No object at " + words[0]);
        string argument = words.Length > 2 ? words[2] : null;
        foreach (object c in Host.ComponentsOf(target).Prepend<object>(target))
        {
            Type type = c.GetType();
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method != null)
            {
                method.Invoke(c, method.GetParameters().Select(p => Value(argument, p.ParameterType)).ToArray());
                return;
            }
            FieldInfo field = type.GetField(words[1]);
            if (field != null && argument != null)
            {
                field.SetValue(c, Value(argument, field.FieldType));
                return;
            }
        }
        throw new ArgumentException("No public method or field " + words[1] + " on " + words[0]);
    }

    static object Value(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text) : type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        GameObject found = Host.roots.FirstOrDefault(o => o.name == names[0]);
        foreach (string name in names.Skip(1))
        {
            if (found == null) return null;
            Transform t = found.transform;
            IEnumerable<Transform> children = Enumerable.Range(0, t.childCount).Select(t.GetChild);
            found = (int.TryParse(name, out int index) && index < t.childCount ? t.GetChild(index) : children.FirstOrDefault(c => c.name == name))?.gameObject;
        }
        return found;
    }

    // What a user sees: objects shown, hidden and gone, texts, images with a named sprite, disabled
    // buttons, the avatar's parts, and what the engine said.
    static HashSet<string> visible = new HashSet<string>();

    static Dictionary<string, string> PrintChanges(Dictionary<string, string> before)
    {
        foreach (string line in Host.log.Skip(said)) Console.WriteLine("said: " + line);
        said = Host.log.Count;
        var now = new Dictionary<string, string>();
        var seen = new HashSet<string>();
        foreach (GameObject root in Host.roots) Walk(root, root.name, now, seen);
        foreach (var (key, value) in now)
        {
            before.TryGetValue(key, out string old);
            string parent = key[..Math.Max(0, key.LastIndexOf('/'))];
            if (old == value) continue;
            if (key.Contains('\t')) Console.WriteLine(key.Replace('\t', ' ') + ": " + value);
            else if ((old != null || value == "shown") && (parent == "" || before.GetValueOrDefault(parent) == now[parent]))
                Console.WriteLine(value + " " + key);
        }
        foreach (string key in before.Keys.Where(k => !now.ContainsKey(k)))
        {
            string path = key.Split('\t')[0];
            if (key.Contains('\t') && seen.Contains(path) && visible.Contains(path)) Console.WriteLine(key.Replace('\t', ' ') + ": (none)");
            else if (!key.Contains('\t') && visible.Contains(path) && seen.Contains(path[..Math.Max(0, path.LastIndexOf('/'))]))
                Console.WriteLine("gone " + path);
        }
        visible = seen;
        return now;
    }

    static void Walk(GameObject o, string path, Dictionary<string, string> state, HashSet<string> seen)
    {
        state[path] = o.activeSelf ? "shown" : "hidden";
        if (o.activeInHierarchy) seen.Add(path);
        foreach (Component c in Host.ComponentsOf(o).Where(c => o.activeInHierarchy))
        {
            string value = c switch
            {
                Text text => text.text,
                InputField input => input.text,
                Image image => image.sprite ? image.sprite.name : null,
                Button button => button.interactable ? null : "disabled",
                Animator animator => "On " + animator.GetBool("On"),
                ColorButton color => color.color == "" ? null : color.color + ", " + color.price + " SP" + (color.owned ? ", owned" : ""),
                ComponentButton part => part.id == "" ? null : part.type + " " + part.id,
                AvatarWheel wheel => "angle " + Math.Round(wheel.transform.rotation.eulerAngles.y),
                AvatarCurrentModel model => "owned " + model.avatarCurrentData.GetJsonData(),
                _ => null,
            };
            if (!string.IsNullOrEmpty(value)) state[path + "\t" + c.GetType().Name] = value;
            if (c is AvatarCurrentModel worn)
                foreach (FieldInfo f in typeof(AvatarCurrentModel).GetFields().Where(f => f.Name.EndsWith("_Url") && (string)f.GetValue(worn) != ""))
                    state[path + "\t" + f.Name] = (string)f.GetValue(worn);
        }
        Transform t = o.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            string name = t.GetChild(i).name;
            bool unique = Enumerable.Range(0, t.childCount).Count(j => t.GetChild(j).name == name) == 1 && !int.TryParse(name, out _);
            Walk(t.GetChild(i).gameObject, path + "/" + (unique ? name : i.ToString()), state, seen);
        }
    }
}
