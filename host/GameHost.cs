// The host's loop: the project context, the first scene, frames, and the input lines a player types.
using System;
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

        /// <summary>Runs one input line; false when the line asks to quit.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            var arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "wait": Wait(Number(arg)); break;
                case "frames": Frames((int)Number(arg)); break;
                case "print": Console.Write(Screen()); break;
                case "click": Click(Require(arg)); break;
                case "tap": Tap(arg); break;
                case "swipe": Swipe(arg.Split(' ').Select(Number).ToArray()); break;
                case "type":
                    var typed = arg.Split(' ', 2);
                    var field = Require(typed[0]).GetComponent<InputField>() ?? throw new ArgumentException(typed[0] + " has no input field");
                    field.Type(typed.Length > 1 ? typed[1] : "");
                    Engine.Step();
                    break;
                case "quit": Application.Quit(); Backend?.Stop(); return false;
                default: throw new ArgumentException("unknown command: " + parts[0] + " (wait S, frames N, print, click NAME, tap NAME|X Y, swipe X1 Y1 X2 Y2, type NAME TEXT, quit)");
            }
            return true;
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>An active object by name or path.</summary>
        public GameObject Find(string name) => GameObject.Find(name);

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

        void Tap(string arg)
        {
            var xy = arg.Split(' ');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x))
                Swipe(new[] { x, Number(xy[1]), x, Number(xy[1]) });
            else Click(Require(arg));
        }

        /// <summary>A touch that begins at the first point, moves to the second over a few frames, then ends.</summary>
        public void Swipe(float[] p)
        {
            const int steps = 5;
            for (int i = 0; i <= steps + 1; i++)
            {
                var t = Math.Min(i, steps) / (float)steps;
                var phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
                var pos = new Vector2(p[0] + (p[2] - p[0]) * t, p[1] + (p[3] - p[1]) * t);
                Input.Touches.Clear();
                Input.Touches.Add(new Touch { fingerId = 0, position = pos, phase = phase, tapCount = 1 });
                Input.mousePosition = pos;
                Input.MouseButtons[0] = phase != TouchPhase.Ended;
                Input.MouseDown[0] = phase == TouchPhase.Began;
                Input.MouseUp[0] = phase == TouchPhase.Ended;
                Engine.Step();
            }
            Input.Touches.Clear();
            Input.MouseUp[0] = false;
        }

        /// <summary>The screen: each loaded scene's active objects with what they show.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                sb.AppendLine($"== {scene.name}{(scene == SceneManager.GetActiveScene() ? " (active)" : "")}");
                foreach (var root in scene.GetRootGameObjects()) Describe(root, 1, sb);
            }
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            var shown = new StringBuilder(go.name);
            foreach (var text in go.GetComponents<Text>().Where(t => t.enabled)) shown.Append($" \"{text.text}\"");
            foreach (var image in go.GetComponents<Image>().Where(t => t.enabled && t.sprite != null)) shown.Append($" [{image.sprite.name}]");
            if (go.GetComponent<Button>() is Button b) shown.Append(b.interactable ? " (button)" : " (button, off)");
            if (go.GetComponent<Slider>() is Slider s) shown.Append($" <{s.value.ToString("0.##", CultureInfo.InvariantCulture)}>");
            if (go.GetComponent<InputField>() is InputField f) shown.Append($" [field: {f.text}]");
            sb.Append(' ', depth * 2).AppendLine(shown.ToString());
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
