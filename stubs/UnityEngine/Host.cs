// Stand-in for the Unity player and the player's mouse: builds the registered scenes, plays frames of the
// virtual clock and takes typed commands (click, type, toggle, choose, wait, show, quit) on paths relative
// to the scene's UI root, the first root object with a Canvas. Tests drive the same calls directly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static Assembly GameAssembly;

        public static TextWriter Output { get; set; } = Console.Out;

        public static bool QuitRequested { get; internal set; }

        /// <summary>The data folder: GAME_DATA_DIR, else ./gamedata.</summary>
        public static string DataFolder => Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");

        public static Transform Root => Engine.roots.FirstOrDefault(g => g.Existing<Canvas>() != null)?.transform;

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
            GameAssembly = build.Method.DeclaringType.Assembly;
        }

        /// <summary>Starts the player with the scene: the clock starts again at 0.</summary>
        public static void Load(string scene)
        {
            QuitRequested = false;
            Engine.frame = 0;
            Engine.loads.Clear();
            Engine.Load(scene);
        }

        public static void Wait(float seconds)
        {
            for (long i = (long)Math.Round(seconds / Engine.Step); i > 0 && !QuitRequested; i--) Engine.Frame();
        }

        /// <summary>Presses the button at path (or sends PointerDown and PointerUp to an EventTrigger); null when done, else why not.</summary>
        public static string Click(string path)
        {
            GameObject go = Root?.Existing(path)?.gameObject;
            Button button = go?.Existing<Button>();
            EventTrigger trigger = go?.Existing<EventTrigger>();
            if (button == null && trigger == null) return "no button at " + path;
            if (!go.activeInHierarchy) return "refused: " + path + " is not shown";
            if (button != null && !button.interactable) return "refused: " + path + " is not interactable";
            EventSystem.current.currentSelectedGameObject = go;
            return Safely(() =>
            {
                // A button's onClick alone fires, and an EventTrigger on the same object is
                // skipped. Without a button, only PointerDown and PointerUp are sent, so
                // PointerClick entries never fire, though a Unity click sends all three.
                if (button != null) button.onClick.Invoke();
                else
                {
                    trigger.Send(EventTriggerType.PointerDown);
                    trigger.Send(EventTriggerType.PointerUp);
                }
            });
        }

        public static string Type(string path, string text) => Use<InputField>(path, field =>
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        });

        public static string Toggle(string path, bool on) => Use<Toggle>(path, toggle => toggle.isOn = on);

        public static string Choose(string path, int index) => Use<Dropdown>(path, dropdown => dropdown.value = index);

        private static string Use<T>(string path, Action<T> use)
        {
            Transform t = Root?.Find(path);
            if (t == null || !t.gameObject.activeInHierarchy) return "refused: " + path + " is not shown";
            return Safely(() => use(t.GetComponent<T>()));
        }

        private static string Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Every active, enabled, non-empty Text under path (default: the whole UI), as (path, text).</summary>
        public static List<(string path, string text)> Texts(string path = null)
        {
            List<(string, string)> texts = new List<(string, string)>();
            Transform from = path == null ? Root : Root?.Existing(path);
            if (from != null && from.gameObject.activeInHierarchy) Collect(from, path ?? string.Empty, texts);
            return texts;
        }

        private static void Collect(Transform t, string path, List<(string, string)> texts)
        {
            Text text = t.gameObject.Existing<Text>();
            if (text != null && text.enabled && text.text.Length > 0) texts.Add((path, text.text));
            foreach (Transform child in t.children.Where(c => c.gameObject.activeSelf))
                Collect(child, path.Length == 0 ? child.name : path + "/" + child.name, texts);
        }

        /// <summary>Reads typed commands, one a line, until quit, the end of input or Application.Quit.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
                int last = rest.LastIndexOf(' ');
                string path = last < 0 ? rest : rest.Substring(0, last);
                string value = last < 0 ? string.Empty : rest.Substring(last + 1);
                string answer = null;
                switch (words[0])
                {
                    case "":
                        break;
                    case "click":
                        answer = Click(rest);
                        break;
                    case "type":
                        string[] field = rest.Split(' ', 2);
                        answer = Type(field[0], field.Length > 1 ? field[1] : string.Empty);
                        break;
                    case "toggle":
                        answer = Toggle(path, value == "on");
                        break;
                    case "choose":
                        answer = int.TryParse(value, out int index) ? Choose(path, index) : "choose PATH N";
                        break;
                    case "wait":
                        if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
                        else answer = "wait SECONDS";
                        break;
                    case "show":
                        foreach ((string p, string text) in Texts(rest.Length > 0 ? rest : null)) Output.WriteLine(p + ": " + text.Replace("\n", " | "));
                        break;
                    case "quit":
                        return;
                    default:
                        answer = "commands: click PATH | type PATH TEXT | toggle PATH on|off | choose PATH N | wait SECONDS | show [PATH] | quit";
                        break;
                }
                if (answer != null) Output.WriteLine(answer);
            }
        }
    }
}
