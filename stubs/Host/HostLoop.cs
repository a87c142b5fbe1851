// Stand-in for the Unity engine's player: the host loop. It starts the scene (every GameObject
// created so far), runs it frame by frame at a fixed step of game time (no real waiting) and acts
// on typed input lines as a user's mouse and keyboard would:
//
//   press NAME [N]        invoke onClick of the active, interactable Button on the GameObject
//                         NAME (a Toggle flips isOn); N picks the N-th match (from 1)
//   click NAME            mouse to NAME's screen point, button 0 down for a frame, up the next
//   drag NAME TARGET      drag NAME onto TARGET: OnBeginDrag, OnDrag while the pointer moves,
//                         OnDrop on TARGET's drop handlers, OnEndDrag
//   drag NAME X Y         the same, ending at the screen point X Y (no drop)
//   type NAME TEXT        sets the text of the InputField on NAME (the rest of the line)
//   key KEYCODE           the key is down for one frame and up on the next (e.g. key LeftArrow)
//   twist DEGREES         a two-finger rotation: raises Twisted in steps summing to DEGREES,
//                         then TwistEnded
//   notification ID       a tapped push notification for the game ID (the all-zero id: no
//                         particular game), handed to OneSignal as its additional data "Id"
//   wait SECONDS          runs frames for that much game time
//   screen                prints every visible UI text as "Name: text" (active, on the screen,
//                         not faded out), and a slider's value as "Name: value"
//   quit                  sends OnApplicationQuit and ends
//
// NAME is a GameObject name or a path "A/B/C" of names (C's parent is B, B's is A), in double
// quotes if it holds spaces (press "Play Button"); the first
// active match in hierarchy order wins (a UI object's position, under a Canvas, is its screen
// point; any other object's screen point comes from Camera.main). After each action line (press,
// click, drag, type, key, twist, notification) the scene runs for SettleSeconds. An unknown line or
// name prints a one-line error; an exception thrown by a script is logged and the loop goes on.
// Frames run at FrameStep of game time each (no real waiting): Start where due, Update on every
// enabled MonoBehaviour of every active GameObject, then the coroutines, then Destroy takes effect.
// The class lives in the UnityEngine namespace.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class HostLoop
    {
        // Game time per frame.
        public static float FrameStep = 1f / 30f;

        // Game time run after every input line.
        public static float SettleSeconds = 1f;

        // Whether empty art fields get blank placeholders before Awake (see Placeholders.cs).
        public static bool Placeholders = true;

        // Frames a drag takes from start to target.
        public static int DragSteps = 10;

        // Steps a twist is split into.
        public static int TwistSteps = 5;

        // A two-finger rotation by this many degrees (one step of a twist).
        public static event Action<float> Twisted;

        // The two-finger rotation has ended.
        public static event Action TwistEnded;

        private static bool focused;

        // True once quit has been handled (a `quit` line, the end of input, or Application.Quit).
        public static bool HasQuit { get; private set; }

        // Forgets the whole scene and every engine state (objects, input, time, PlayerPrefs cache),
        // so that a new scene can be built. Subscribers of Twisted and TwistEnded are kept.
        public static void Reset()
        {
            Scene.Clear();
            Input.Clear();
            Time.time = 0f;
            Time.deltaTime = FrameStep;
            PlayerPrefs.Unload();
            Application.quitRequested = false;
            focused = false;
            HasQuit = false;
        }

        // Takes a GameObject (with its children) out of the scene to serve as a prefab: it gets no
        // messages and is not found by the input lines; Instantiate makes scene copies of it.
        public static void MakePrefab(GameObject prefab)
        {
            bool wasActive = prefab.activeInHierarchy;
            prefab.isAsset = true;
            if (prefab.transform.parent != null)
            {
                prefab.transform.SetParent(null, true);
            }
            else
            {
                Scene.roots.Remove(prefab);
                Scene.ActivationChanged(prefab, wasActive);
            }
        }

        // Starts the scene if that has not happened yet: Awake and OnEnable for the active objects,
        // Start, then OnApplicationFocus(true).
        public static void Start()
        {
            if (Scene.started)
            {
                return;
            }
            Time.deltaTime = FrameStep;
            Scene.StartScene();
            Scene.StartPass();
            if (!focused)
            {
                focused = true;
                Scene.Broadcast("OnApplicationFocus", true);
            }
        }

        // Runs the scene and executes the lines read from input until its end or `quit`.
        public static void Run(TextReader input, TextWriter output)
        {
            Start();
            Settle();
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                string printed = Execute(line);
                if (printed.Length > 0)
                {
                    output.Write(printed);
                    output.Flush();
                }
            }
            Quit();
        }

        // Executes one input line, then lets the scene settle; returns what the line printed.
        public static string Execute(string line)
        {
            Start();
            var output = new StringBuilder();
            string[] words = Words(line ?? "");
            if (words.Length == 0 || HasQuit)
            {
                return "";
            }
            try
            {
                Dispatch(words, output);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (!HasQuit && Application.quitRequested)
            {
                Quit();
            }
            return output.ToString();
        }

        // Runs n frames.
        public static void Frames(int n)
        {
            Start();
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        // Runs frames for this much game time.
        public static void Wait(float seconds)
        {
            Frames(FramesFor(seconds));
        }

        private static int FramesFor(float seconds)
        {
            if (seconds <= 0f)
            {
                return 0;
            }
            return (int)Math.Ceiling(seconds / FrameStep - 1e-4);
        }

        // Builds the scene again for SceneManager.LoadScene; the program that starts the host sets it.
        public static Action SceneBuilder;
        internal static bool reloadRequested;

        private static void Frame()
        {
            try
            {
                Scene.Frame(FrameStep);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Input.EndFrame();
            if (reloadRequested && SceneBuilder != null)
            {
                reloadRequested = false;
                Scene.Clear();
                SceneBuilder();
                Start();
            }
        }

        private static void Settle()
        {
            Wait(SettleSeconds);
        }

        // Sends OnApplicationQuit to the running scripts (once).
        private static void Quit()
        {
            if (HasQuit)
            {
                return;
            }
            HasQuit = true;
            Scene.Broadcast("OnApplicationQuit");
        }

        private static void Dispatch(string[] words, StringBuilder output)
        {
            string command = words[0].ToLowerInvariant();
            switch (command)
            {
                case "press":
                    if (words.Length == 2 || words.Length == 3)
                    {
                        Press(words, output);
                        return;
                    }
                    break;
                case "click":
                    if (words.Length == 2)
                    {
                        Click(words[1], output);
                        return;
                    }
                    break;
                case "drag":
                    if (words.Length == 3 || words.Length == 4)
                    {
                        Drag(words, output);
                        return;
                    }
                    break;
                case "type":
                    if (words.Length >= 3)
                    {
                        Type(words[1], string.Join(" ", words, 2, words.Length - 2), output);
                        return;
                    }
                    break;
                case "key":
                    if (words.Length == 2)
                    {
                        Key(words[1], output);
                        return;
                    }
                    break;
                case "twist":
                    float degrees;
                    if (words.Length == 2 && TryNumber(words[1], out degrees))
                    {
                        Twist(degrees);
                        return;
                    }
                    break;
                case "notification":
                    if (words.Length == 2)
                    {
                        Notification(words[1]);
                        return;
                    }
                    break;
                case "wait":
                    float seconds;
                    if (words.Length == 2 && TryNumber(words[1], out seconds))
                    {
                        Wait(seconds);
                        return;
                    }
                    break;
                case "screen":
                    if (words.Length == 1)
                    {
                        Screen(output);
                        return;
                    }
                    break;
                case "quit":
                    if (words.Length == 1)
                    {
                        Quit();
                        return;
                    }
                    break;
                default:
                    output.AppendLine("error: unknown command '" + words[0] + "' (press, click, drag, type, key, twist, notification, wait, screen, quit)");
                    return;
            }
            output.AppendLine("error: cannot read '" + string.Join(" ", words) + "'");
        }

        // The words of a line; a name with spaces may be written in double quotes.
        private static string[] Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words.ToArray();
        }

        private static bool TryNumber(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        // ---- the lines ----------------------------------------------------------------------

        private static void Press(string[] words, StringBuilder output)
        {
            int index = 1;
            if (words.Length == 3 && (!int.TryParse(words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 1))
            {
                output.AppendLine("error: '" + words[2] + "' is not a match number (1, 2, ...)");
                return;
            }
            var named = Find(words[1]);
            if (named.Count == 0)
            {
                output.AppendLine("error: no active object named '" + words[1] + "'");
                return;
            }
            var pressable = named.FindAll(go => PressableButton(go) != null || PressableToggle(go) != null);
            if (pressable.Count < index)
            {
                output.AppendLine(pressable.Count == 0
                    ? "error: '" + words[1] + "' has no active, interactable button or toggle"
                    : "error: only " + pressable.Count + " pressable objects are named '" + words[1] + "'");
                return;
            }
            GameObject target = pressable[index - 1];
            Button button = PressableButton(target);
            try
            {
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Toggle toggle = PressableToggle(target);
                    toggle.isOn = !toggle.isOn;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Settle();
        }

        private static Button PressableButton(GameObject go)
        {
            var button = go.GetComponent<Button>();
            return button != null && button.enabled && button.interactable ? button : null;
        }

        private static Toggle PressableToggle(GameObject go)
        {
            var toggle = go.GetComponent<Toggle>();
            return toggle != null && toggle.enabled ? toggle : null;
        }

        private static void Click(string name, StringBuilder output)
        {
            GameObject target = FindFirst(name, null, output);
            if (target == null)
            {
                return;
            }
            Vector3? point = ScreenPoint(target, output);
            if (point == null)
            {
                return;
            }
            Input.mousePosition = point.Value;
            Input.mouseHeld[0] = true;
            Input.mouseDown[0] = true;
            Frame();
            Input.mouseHeld[0] = false;
            Input.mouseUp[0] = true;
            Frame();
            Settle();
        }

        private static void Drag(string[] words, StringBuilder output)
        {
            GameObject dragged = FindFirst(words[1], go => go.GetComponent<IBeginDragHandler>() != null || go.GetComponent<IDragHandler>() != null || go.GetComponent<IEndDragHandler>() != null, output);
            if (dragged == null)
            {
                return;
            }
            Vector3? start = ScreenPoint(dragged, output);
            if (start == null)
            {
                return;
            }
            GameObject target = null;
            Vector3 end;
            float x;
            float y;
            if (words.Length == 4)
            {
                if (!TryNumber(words[2], out x) || !TryNumber(words[3], out y))
                {
                    output.AppendLine("error: cannot read the screen point '" + words[2] + " " + words[3] + "'");
                    return;
                }
                end = new Vector3(x, y, 0f);
            }
            else
            {
                target = FindFirst(words[2], go => go.GetComponent<IDropHandler>() != null, output);
                if (target == null)
                {
                    return;
                }
                Vector3? targetPoint = ScreenPoint(target, output);
                if (targetPoint == null)
                {
                    return;
                }
                end = targetPoint.Value;
            }

            var data = new PointerEventData { position = start.Value, pointerDrag = dragged };
            Input.mousePosition = start.Value;
            Input.mouseHeld[0] = true;
            Input.mouseDown[0] = true;
            Frame();
            Call<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            int steps = Math.Max(1, DragSteps);
            for (int i = 1; i <= steps; i++)
            {
                Vector3 point = Vector3.Lerp(start.Value, end, (float)i / steps);
                Input.mousePosition = point;
                data.position = point;
                Call<IDragHandler>(dragged, h => h.OnDrag(data));
                Frame();
            }
            if (target != null)
            {
                Call<IDropHandler>(target, h => h.OnDrop(data));
            }
            Call<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            Input.mouseHeld[0] = false;
            Input.mouseUp[0] = true;
            Frame();
            Settle();
        }

        // Calls the handlers of that kind on the enabled components of the GameObject.
        private static void Call<T>(GameObject go, Action<T> call)
        {
            foreach (var component in go.components.ToArray())
            {
                if (!(component is T) || component.destroyed || (component is Behaviour && !((Behaviour)component).enabled))
                {
                    continue;
                }
                try
                {
                    call((T)(object)component);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void Key(string name, StringBuilder output)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key) || key == KeyCode.None)
            {
                output.AppendLine("error: unknown key '" + name + "' (e.g. A, W, LeftArrow, Space, Return, Escape)");
                return;
            }
            Input.held.Add(key);
            Input.down.Add(key);
            Frame();
            Input.held.Remove(key);
            Input.up.Add(key);
            Frame();
            Settle();
        }

        private static void Type(string name, string text, StringBuilder output)
        {
            var field = Find(name).Find(go => go.GetComponent<InputField>() != null);
            if (field == null)
            {
                output.AppendLine("error: no active input field named '" + name + "'");
                return;
            }
            field.GetComponent<InputField>().text = text;
            Settle();
        }

        private static void Twist(float degrees)
        {
            int steps = Math.Max(1, TwistSteps);
            for (int i = 0; i < steps; i++)
            {
                Raise(() => Twisted?.Invoke(degrees / steps));
                Frame();
            }
            Raise(() => TwistEnded?.Invoke());
            Settle();
        }

        private static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Notification(string id)
        {
            Raise(() => OneSignal.DeliverOpened(new Dictionary<string, object> { { "Id", id } }));
            Settle();
        }

        // Prints every UI text (and a slider's value) on an active object that no faded-out
        // CanvasGroup hides and whose screen point is on the screen.
        private static void Screen(StringBuilder output)
        {
            foreach (var go in Scene.AllObjects(false))
            {
                var slider = go.GetComponent<Slider>();
                if (slider != null && !Hidden(go) && OnScreen(go))
                {
                    output.AppendLine(go.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                }
                var text = go.GetComponent<Text>();
                if (text == null || !text.enabled || string.IsNullOrEmpty(text.text) || Hidden(go) || !OnScreen(go))
                {
                    continue;
                }
                output.AppendLine(go.name + ": " + text.text.Replace("\r", "").Replace('\n', ' '));
            }
        }

        private static bool Hidden(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parentValue)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        // A text moved off the screen (or a 3D one out of the camera's view) is not visible.
        private static bool OnScreen(GameObject go)
        {
            Vector3? point = ScreenPoint(go, new StringBuilder());
            return point == null || (point.Value.x >= 0f && point.Value.x <= UnityEngine.Screen.width && point.Value.y >= 0f && point.Value.y <= UnityEngine.Screen.height);
        }

        // ---- names and points -----------------------------------------------------------------

        // The active GameObjects that a name or path "A/B/C" names, in hierarchy order.
        private static List<GameObject> Find(string path)
        {
            string[] parts = path.Split('/');
            var result = new List<GameObject>();
            foreach (var go in Scene.AllObjects(false))
            {
                if (Matches(go, parts))
                {
                    result.Add(go);
                }
            }
            return result;
        }

        private static bool Matches(GameObject go, string[] parts)
        {
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parentValue;
            }
            return true;
        }

        // The first active match, preferring one that fits (e.g. has the right handler).
        private static GameObject FindFirst(string path, Predicate<GameObject> fits, StringBuilder output)
        {
            var found = Find(path);
            if (found.Count == 0)
            {
                output.AppendLine("error: no active object named '" + path + "'");
                return null;
            }
            if (fits != null)
            {
                var fitting = found.Find(fits);
                if (fitting != null)
                {
                    return fitting;
                }
            }
            return found[0];
        }

        // A UI object's (one under a Canvas) position is its screen point; any other object's is
        // where the main camera shows it.
        private static Vector3? ScreenPoint(GameObject go, StringBuilder output)
        {
            for (Transform t = go.transform; t != null; t = t.parentValue)
            {
                if (t.gameObject.GetComponent<Canvas>() != null)
                {
                    Vector3 p = go.transform.position;
                    return new Vector3(p.x, p.y, 0f);
                }
            }
            Camera camera = Camera.main;
            if (camera == null)
            {
                output.AppendLine("error: no camera to find '" + go.name + "' on the screen");
                return null;
            }
            return camera.WorldToScreenPoint(go.transform.position);
        }
    }
}
