// The host's loop: the project context, the first scene, frames, and the input lines a player types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Backend;
using FluxCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    public class GameHost
    {
        public const string FirstScene = "PreLoader";

        readonly string _dataFolder;

        /// <summary>The backend stand-in this run talks to (null when started offline).</summary>
        public BackendServer Backend { get; private set; }

        /// <summary>The content server stand-in the editor tools talk to.</summary>
        public ContentServer.ContentServer Content { get; private set; }

        /// <summary>Starts with no backend reachable, as a player without a connection.</summary>
        public bool Offline;

        /// <summary>The backend stand-in's clock for the next start (null: this machine's).</summary>
        public Func<DateTime> BackendClock;

        public GameHost(string dataFolder)
        {
            _dataFolder = dataFolder;
        }

        public DiContainer Container => ProjectContext.Instance.Container;

        /// <summary>Builds the project context and opens the first scene, as Unity does at launch.</summary>
        public void Start(string firstScene = FirstScene)
        {
            Engine.Reset();
            // A new process: no handler of an earlier start is left.
            FluxCore.DataGenerator.DataManager.DataSelectionFunction = null;
            UnityEngine.Random.InitState(1);
            Directory.CreateDirectory(_dataFolder);
            PlayerPrefs.Folder = _dataFolder;
            Application.persistentDataPath = _dataFolder;
            Scenes.Register();
            Backend?.Stop();
            Backend = null;
            if (Offline) FluxSettings.ServerUrl = ClosedAddress();
            else
            {
                Backend = new BackendServer(Path.Combine(_dataFolder, "backend"));
                if (BackendClock != null) Backend.Clock = BackendClock;
                Backend.Start();
                FluxSettings.ServerUrl = Backend.Url;
            }
            Content?.Stop();
            Content = new ContentServer.ContentServer(Path.Combine(_dataFolder, "content"));
            Content.Start();
            FluxSettings.ContentServerUrl = Content.Url;
            // Unity makes the project context while it loads the first scene, before the first frame.
            ProjectContext.Create(PuzzleCafe.Installer.ProjectInstaller.Install);
            SceneManager.LoadScene(firstScene);
            SceneManager.ProcessOperations();
            Engine.Step();
        }

        /// <summary>An address on this machine where nothing listens.</summary>
        static string ClosedAddress()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Step();
        }

        public void Wait(float seconds) => Engine.Run(seconds);

        /// <summary>Runs one input line; false when the line quits or the game quit during it (Application.Quit).</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            var arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "wait": Wait(Number(arg)); break;
                case "frames": Frames((int)Number(arg)); break;
                case "print": Console.Write(arg.Length > 0 ? Subtree(Require(arg), 0, new StringBuilder()).ToString() : Screen()); break;
                case "click": Click(Require(arg)); break;
                case "tap": Tap(arg); break;
                case "swipe":
                    var start = TouchStart(arg, out var end);
                    var target = end.Split(' ').Select(Number).ToArray();
                    Swipe(new[] { start.x, start.y, target[0], target[1] });
                    break;
                case "hold": Hold(arg); break;
                case "pinch": Pinch(arg.Split(' ').Select(Number).ToArray()); break;
                case "type":
                    var typed = arg.Split(' ', 2);
                    var field = Require(typed[0]).GetComponent<InputField>() ?? throw new ArgumentException(typed[0] + " has no input field");
                    field.Type(typed.Length > 1 ? typed[1] : "");
                    Engine.Step();
                    break;
                case "choose":
                    var chosen = arg.Split(' ', 2);
                    var dropdown = Require(chosen[0]).GetComponent<Dropdown>() ?? throw new ArgumentException(chosen[0] + " has no dropdown");
                    var option = dropdown.options.FindIndex(o => o.text == (chosen.Length > 1 ? chosen[1] : ""));
                    dropdown.value = option >= 0 ? option : throw new ArgumentException(chosen[0] + " has no option " + (chosen.Length > 1 ? chosen[1] : ""));
                    Engine.Step();
                    break;
                case "key":
                    Input.KeysDown.Add(Enum.Parse<KeyCode>(arg));
                    Engine.Step();
                    Input.KeysDown.Clear();
                    break;
                case "menu": Menu(arg.Split(' ', 2)); break;
                case "board": Console.Write(Match3Scene.Board()); break;
                case "square":
                    var tapped = SquareOnScreen(arg.Split(' ').Select(Number).ToArray(), 0);
                    Swipe(new[] { tapped.x, tapped.y, tapped.x, tapped.y });
                    break;
                case "swap":
                    var ends = arg.Split(' ').Select(Number).ToArray();
                    var from = SquareOnScreen(ends, 0);
                    var to = SquareOnScreen(ends, 2);
                    Swipe(new[] { from.x, from.y, to.x, to.y });
                    break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown command: " + parts[0] + " (wait S, frames N, print [NAME], click NAME, tap NAME|X Y, hold NAME|X Y [S], swipe X1 Y1|NAME X2 Y2, pinch X Y D1 D2, type NAME TEXT, key NAME, choose NAME OPTION, menu NAME ITEM, board, square C R, swap C1 R1 C2 R2, quit)");
            }
            if (!Application.QuitRequested) return true;
            Backend?.Stop(); Content?.Stop(); return false;
        }

        /// <summary>Runs the context menu item of that name on a component of the object, as the editor's menu does.</summary>
        void Menu(string[] words)
        {
            var item = words.Length > 1 ? words[1] : "";
            var method = Require(words[0]).GetComponents<MonoBehaviour>()
                .SelectMany(c => c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .Where(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == item))
                    .Select(m => (c, m)))
                .FirstOrDefault();
            if (method.m == null) throw new ArgumentException(words[0] + " has no menu item " + item);
            method.m.Invoke(method.c, null);
            Engine.Step();
        }

        /// <summary>The screen point of the board square at column, row (from index i of the numbers).</summary>
        static Vector3 SquareOnScreen(float[] numbers, int i) =>
            Camera.main.WorldToScreenPoint(Match3.BoardManager.Instance.SquarePositionToRealGlobalPosition((int)numbers[i], (int)numbers[i + 1]));

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>An active object by name or path, or else the button that reads that name.</summary>
        public GameObject Find(string name) => GameObject.Find(name)
            ?? UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == name)?.gameObject;

        GameObject Require(string name) => Find(name) ?? throw new ArgumentException("no active object named " + name);

        /// <summary>A click on a UI object: its pointer handlers run, then a frame passes.</summary>
        public void Click(GameObject go)
        {
            EventSystem.PointerTarget = go;
            var data = new PointerEventData(EventSystem.current) { pointerPress = go };
            ExecuteEvents.Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            ExecuteEvents.Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            ExecuteEvents.Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Engine.Step();
            EventSystem.PointerTarget = null;
        }

        /// <summary>A tap on a UI object clicks it; on an object of the map, or at X Y, it is a touch on the screen.</summary>
        void Tap(string arg)
        {
            var p = Point(arg, out _);
            if (p == null) Click(Require(arg));
            else Swipe(new[] { p.Value.x, p.Value.y, p.Value.x, p.Value.y });
        }

        /// <summary>The screen point of "X Y [rest]" or of a map object's collider ("NAME [rest]"); null for a UI object.</summary>
        Vector2? Point(string arg, out string rest)
        {
            var words = arg.Split(' ');
            if (words.Length >= 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x))
            {
                rest = string.Join(" ", words.Skip(2));
                return new Vector2(x, Number(words[1]));
            }
            rest = string.Join(" ", words.Skip(1));
            var collider = Require(words[0]).GetComponentInChildren<Collider>();
            if (collider == null || Require(words[0]).GetComponent<RectTransform>() != null) return null;
            var screen = Camera.main.WorldToScreenPoint(collider.bounds.center);
            return new Vector2(screen.x, screen.y);
        }

        /// <summary>Where a touch on "X Y [rest]" or "NAME [rest]" begins; on a UI object the pointer is over that object until the touch ends.</summary>
        Vector2 TouchStart(string arg, out string rest)
        {
            var p = Point(arg, out rest);
            if (p != null) return p.Value;
            EventSystem.PointerTarget = Require(arg.Split(' ')[0]);
            return EventSystem.PointerTarget.transform.position;
        }

        /// <summary>A touch that begins at the first point, moves to the second over a few frames, then ends.</summary>
        public void Swipe(float[] p)
        {
            const int steps = 5;
            var frames = new List<Vector2[]>();
            for (int i = 0; i <= steps; i++)
            {
                var t = i / (float)steps;
                frames.Add(new[] { new Vector2(p[0] + (p[2] - p[0]) * t, p[1] + (p[3] - p[1]) * t) });
            }
            Touches(frames);
        }

        /// <summary>A finger pressed at a point (or on a map or UI object) for S seconds (1 by default), then lifted.</summary>
        void Hold(string arg)
        {
            var p = TouchStart(arg, out var rest);
            var seconds = rest.Length > 0 ? Number(rest) : 1f;
            Touches(Enumerable.Repeat(new[] { p }, 1 + (int)Math.Round(seconds / Time.FrameStep)).ToList());
        }

        /// <summary>Two fingers on a horizontal line centred at X Y, moving from D1 apart to D2 apart.</summary>
        void Pinch(float[] p)
        {
            const int steps = 5;
            var frames = new List<Vector2[]>();
            for (int i = 0; i <= steps; i++)
            {
                var half = (p[2] + (p[3] - p[2]) * i / steps) / 2;
                frames.Add(new[] { new Vector2(p[0] - half, p[1]), new Vector2(p[0] + half, p[1]) });
            }
            Touches(frames);
        }

        /// <summary>Runs a frame for each set of finger positions (the first begins the touches), then one where they end; the mouse follows the first finger.</summary>
        void Touches(List<Vector2[]> frames)
        {
            for (int i = 0; i <= frames.Count; i++)
            {
                var fingers = frames[Math.Min(i, frames.Count - 1)];
                Input.Touches.Clear();
                for (int f = 0; f < fingers.Length; f++)
                {
                    var delta = i == 0 || i == frames.Count ? Vector2.zero : fingers[f] - frames[i - 1][f];
                    var phase = i == 0 ? TouchPhase.Began : i == frames.Count ? TouchPhase.Ended : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                    Input.Touches.Add(new Touch { fingerId = f, position = fingers[f], deltaPosition = delta, phase = phase, tapCount = 1 });
                }
                Input.mousePosition = fingers[0];
                Input.MouseButtons[0] = i < frames.Count;
                Input.MouseDown[0] = i == 0;
                Input.MouseUp[0] = i == frames.Count;
                Engine.Step();
            }
            Input.Touches.Clear();
            Input.MouseUp[0] = false;
            EventSystem.PointerTarget = null;
        }

        /// <summary>The screen: each loaded scene's active objects with what they show.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                sb.AppendLine($"== {scene.name}{(scene == SceneManager.GetActiveScene() ? " (active)" : "")}");
                foreach (var root in scene.GetRootGameObjects()) Describe(root, 1, sb, true);
            }
            return sb.ToString();
        }

        /// <summary>An object's subtree, inactive parts included: each object's scale and each renderer's sprite and whether it is enabled.</summary>
        static StringBuilder Subtree(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (inactive)").Append(" scale ").Append(go.transform.localScale.ToString("0.##"));
            foreach (var r in go.GetComponents<SpriteRenderer>()) sb.Append($" [{r.sprite?.name}{(r.enabled ? "" : ", off")}]");
            foreach (var i in go.GetComponents<Image>()) sb.Append($" [{i.sprite?.name}{(i.enabled ? "" : ", off")}]");
            sb.AppendLine();
            foreach (Transform child in go.transform) Subtree(child.gameObject, depth + 1, sb);
            return sb;
        }

        static void Describe(GameObject go, int depth, StringBuilder sb, bool root = false)
        {
            if (!go.activeSelf) return;
            var shown = new StringBuilder(go.name);
            // Where the scene's world objects stand, and how far the camera sees.
            if (root && !(go.transform is RectTransform) && go.transform.position != Vector3.zero)
                shown.Append(" @" + go.transform.position.ToString("0.#"));
            if (go.GetComponent<Camera>() is Camera c) shown.Append($" size {c.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture)}");
            foreach (var text in go.GetComponents<Text>().Where(t => t.enabled)) shown.Append($" \"{text.text}\"");
            foreach (var image in go.GetComponents<Image>().Where(t => t.enabled && t.sprite != null)) shown.Append($" [{image.sprite.name}]");
            if (go.GetComponent<Button>() is Button b) shown.Append(b.interactable ? " (button)" : " (button, off)");
            if (go.GetComponent<Slider>() is Slider s) shown.Append($" <{s.value.ToString("0.##", CultureInfo.InvariantCulture)}>");
            if (go.GetComponent<InputField>() is InputField f) shown.Append($" [field: {f.text}]");
            if (go.GetComponent<Dropdown>() is Dropdown d) shown.Append($" [{string.Join(" | ", d.options.Select((o, i) => i == d.value ? "*" + o.text : o.text))}]");
            if (go.GetComponent<Toggle>() is Toggle t) shown.Append(t.isOn ? " [on]" : " [off]");
            sb.Append(' ', depth * 2).AppendLine(shown.ToString());
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
