// Stand-in for the Unity player (the host): it creates the scene objects the game finds by name, since scenes are
// not written (GameApp with CGameApp, CBGMList and its 5 AudioSources and BGM clips, Ranking, Inviter, MyCard,
// LanguageHandle, CPlayerControler; NGUICamera; FPS; Facebook and AD, the objects the Java plug-ins answer), then
// runs the loop in fixed simulated 0.02 s frames, fed by commands: wait, touch, key, console, screen.
// A touch reaches the game as Unity's Input sees a finger and as NGUI's UICamera does: OnPress(true), then
// OnPress(false) and OnClick, sent to the nearest active object with an enabled collider under the finger.
// `screen` is the stand-in renderer: what shows now, one line per object, plus the audio playing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityPlayer
{
    public class Player
    {
        TextWriter m_Out;
        GameObject m_NGUICamera;
        bool m_Quit;

        // where the game keeps its save (default: UNITY_PERSISTENT_DATA_PATH, else a folder under the home folder)
        public string PersistentDataPath;

        public Player() : this(System.Console.Out)
        {
        }

        // output: the game's Debug log and the answers of `screen` and `console`
        public Player(TextWriter output)
        {
            m_Out = output;
        }

        // true once the game called Application.Quit
        public bool HasQuit { get { return m_Quit; } }

        // exceptions the game's scripts threw (each was logged, and the loop went on, as in Unity)
        public IList<Exception> Exceptions { get { return Engine.s_Exceptions; } }

        // the URL the game last opened (Application.OpenURL), or null
        public string LastOpenedURL { get { return Application.s_LastURL; } }

        // a new scene: everything from an earlier start is gone (compares equal to null); Awake and OnEnable run
        public void Start()
        {
            Engine.Reset();
            Debug.s_Out = m_Out;
            Application.s_PersistentDataPath = PersistentDataPath;
            AudioSource.s_OneShots.Clear();
            m_Quit = false;

            List<GameObject> scene = new List<GameObject>();

            // CGameApp first: the others' Start read what its Start makes (Inviter.Start reads CGameApp.App.gameinfo)
            GameObject app = NewObject("GameApp", scene);
            AddByName(app, "CGameApp");
            for (int i = 0; i < 5; i++)
            {
                AudioSource source = app.AddComponent<AudioSource>();
                source.loop = i == 0;
            }
            Component bgm = AddByName(app, "CBGMList");
            if (bgm != null)
            {
                // 0: the menu music, 1: the fight / opening music (CGameApp._ProcessNextStage)
                AudioClip[] clips = new AudioClip[]
                {
                    (AudioClip)Resources.Load("Sound/BGM_Menu", typeof(AudioClip)),
                    (AudioClip)Resources.Load("Sound/BGM_Fight", typeof(AudioClip))
                };
                bgm.GetType().GetField("BGMs").SetValue(bgm, clips);
            }
            foreach (string name in new string[] { "Ranking", "Inviter", "MyCard", "LanguageHandle", "CPlayerControler" })
            {
                AddByName(app, name);
            }

            m_NGUICamera = NewObject("NGUICamera", scene);
            Camera camera = m_NGUICamera.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 160f;
            camera.clearFlags = CameraClearFlags.Depth;
            m_NGUICamera.transform.position = new Vector3(0f, 0f, -100f);

            NewObject("FPS", scene).AddComponent<GUIText>();
            AddByName(NewObject("Facebook", scene), "FacebookAndroidObj");
            AddByName(NewObject("AD", scene), "ADAndroidObj");

            // as a scene loads: every object and component is there before the first Awake
            foreach (GameObject go in scene)
            {
                go.active = true;
            }
        }

        GameObject NewObject(string name, List<GameObject> scene)
        {
            GameObject go = new GameObject(name);
            go.active = false;
            scene.Add(go);
            return go;
        }

        // a game component by class name; one not in the build yet is left out
        Component AddByName(GameObject go, string className)
        {
            Type t = Engine.FindType(className);
            if (t == null || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.Log("host: no class " + className + " in the build; " + go.name + " goes without it");
                return null;
            }
            return go.AddComponent(t);
        }

        // ---- running ----

        static int Frames(float seconds)
        {
            return (int)Math.Round(seconds / Time.FrameStep);
        }

        void Frame(Action events)
        {
            if (m_Quit)
            {
                return;
            }
            Engine.RunFrame(events);
            Input.s_Down.Clear();
            Input.s_Up.Clear();
            Input.s_InputString = string.Empty;
            if (Application.s_QuitRequested)
            {
                m_Quit = true;
            }
        }

        // runs the game for that long (simulated time)
        public void Wait(float seconds)
        {
            int n = Frames(seconds);
            for (int i = 0; i < n && !m_Quit; i++)
            {
                Frame(null);
            }
        }

        // a finger on the object at that path (an active object, found as GameObject.Find does) for that long
        // (at least one frame), then lifted; returns the path of the object NGUI's events went to, or null.
        // "path#n" is the n-th (from 0, in `screen` order) active object at that path, for copies that share a name.
        public string Touch(string path, float seconds = 0f)
        {
            GameObject go = FindObject(path);
            if (go == null)
            {
                m_Out.WriteLine("touch " + path + ": no such active object");
                return null;
            }
            Vector3 screen = ScreenPosition(go);
            Vector2 point = new Vector2(screen.x, screen.y);
            GameObject pressed = UIObjectAt(point);
            string target = pressed != null ? PathOf(pressed) : null;
            m_Out.WriteLine("touch " + path + " -> " + (target ?? "nothing"));
            int hold = Math.Max(1, Frames(seconds));
            for (int i = 0; i < hold && !m_Quit; i++)
            {
                SetFinger(point, i == 0 ? TouchPhase.Began : TouchPhase.Stationary);
                Frame(i == 0 ? (Action)(() => Notify(pressed, "OnPress", true)) : null);
            }
            SetFinger(point, TouchPhase.Ended);
            Frame(() =>
            {
                Notify(pressed, "OnPress", false);
                if (pressed != null && UIObjectAt(point) == pressed)
                {
                    Notify(pressed, "OnClick", null);
                }
            });
            Input.s_Touches = new Touch[0];
            return target;
        }

        static GameObject FindObject(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash < 0)
            {
                return GameObject.Find(path);
            }
            int n = int.Parse(path.Substring(hash + 1), CultureInfo.InvariantCulture);
            string tail = "/" + path.Substring(0, hash).TrimStart('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.active && ("/" + PathOf(go)).EndsWith(tail) && n-- == 0)
                {
                    return go;
                }
            }
            return null;
        }

        void SetFinger(Vector2 point, TouchPhase phase)
        {
            Touch t = new Touch();
            t.m_Position = point;
            t.m_Phase = phase;
            Input.s_Touches = new Touch[] { t };
            Input.s_MousePosition = new Vector3(point.x, point.y, 0f);
            if (phase == TouchPhase.Began)
            {
                Input.s_Down.Add(KeyCode.Mouse0);
            }
            if (phase == TouchPhase.Ended)
            {
                Input.s_Held.Remove(KeyCode.Mouse0);
                Input.s_Up.Add(KeyCode.Mouse0);
            }
            else
            {
                Input.s_Held.Add(KeyCode.Mouse0);
            }
        }

        static void Notify(GameObject go, string message, object arg)
        {
            if (go != null)
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // a key held for that long (at least one frame), then let go; Escape is Android's back key.
        // Letters, digits, Space, Return and Backspace also type their character (Input.inputString).
        public void Key(KeyCode key, float seconds = 0f)
        {
            int hold = Math.Max(1, Frames(seconds));
            for (int i = 0; i < hold && !m_Quit; i++)
            {
                Input.s_Held.Add(key);
                if (i == 0)
                {
                    Input.s_Down.Add(key);
                    Input.s_InputString = Typed(key);
                }
                Frame(null);
            }
            Input.s_Held.Remove(key);
            Input.s_Up.Add(key);
            Frame(null);
        }

        static string Typed(KeyCode key)
        {
            if (key >= KeyCode.A && key <= KeyCode.Z)
            {
                return ((char)key).ToString();
            }
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
            {
                return ((char)('0' + (key - KeyCode.Alpha0))).ToString();
            }
            switch (key)
            {
                case KeyCode.Space: return " ";
                case KeyCode.Return: return "\n";
                case KeyCode.Backspace: return "\b";
            }
            return string.Empty;
        }

        // a line typed into the in-game console (DebugConsole, the GM commands); returns its answer
        public string Console(string line)
        {
            string answer;
            try
            {
                answer = DebugConsole.Execute(line);
            }
            catch (Exception e)
            {
                // as Unity: the command's exception is logged and the game goes on
                Engine.s_Exceptions.Add(e);
                Debug.LogException(e);
                return null;
            }
            m_Out.WriteLine(answer);
            return answer;
        }

        // ---- what shows ----

        // the stand-in renderer: one line per active object that shows something (path, screen position, label
        // text, sprite, animation clip), then the audio playing and the sounds played since the last look
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "screen t={0:F2}", Time.time));
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.active)
                {
                    continue;
                }
                string shown = Shows(go);
                if (shown.Length > 0)
                {
                    Vector3 p = ScreenPosition(go);
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F0},{2:F0}){3}", PathOf(go), p.x, p.y, shown));
                }
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                {
                    if (source.isPlaying)
                    {
                        sb.AppendLine((source.loop ? "music " : "audio ") + Quote(source.clip.name) + (source.mute ? " mute" : "") + (source.loop ? "" : " on " + PathOf(go)));
                    }
                }
            }
            foreach (string clip in AudioSource.s_OneShots)
            {
                sb.AppendLine("sound " + Quote(clip));
            }
            AudioSource.s_OneShots.Clear();
            string text = sb.ToString();
            m_Out.Write(text);
            return text;
        }

        static string Shows(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is UILabel && Visible((UIWidget)c))
                {
                    sb.Append(" label " + Quote(((UILabel)c).text));
                }
                else if (c is UISprite && Visible((UIWidget)c))
                {
                    sb.Append(" sprite " + Quote(((UISprite)c).spriteName));
                }
                else if (c is tk2dAnimatedSprite && ((tk2dAnimatedSprite)c).enabled && ((tk2dAnimatedSprite)c).color.a > 0f)
                {
                    tk2dSpriteAnimationClip clip = ((tk2dAnimatedSprite)c).CurrentClip;
                    sb.Append(" anim " + Quote(clip != null ? clip.name : null));
                }
                else if (c is tk2dBaseSprite && ((tk2dBaseSprite)c).enabled && ((tk2dBaseSprite)c).color.a > 0f)
                {
                    tk2dBaseSprite sprite = (tk2dBaseSprite)c;
                    sb.Append(" sprite " + Quote((sprite.collection != null ? sprite.collection.name : "") + "/" + sprite.spriteId));
                }
                else if (c is tk2dStaticSpriteBatcher && ((tk2dStaticSpriteBatcher)c).enabled)
                {
                    sb.Append(" sprites " + ((tk2dStaticSpriteBatcher)c).batchedSprites.Length);
                }
                else if (c is GUIText && ((GUIText)c).enabled)
                {
                    sb.Append(" text " + Quote(((GUIText)c).text));
                }
                else if (c is Animation && ((Animation)c).enabled && ((Animation)c).playing != null)
                {
                    sb.Append(" animation " + Quote(((Animation)c).playing));
                }
            }
            return sb.ToString();
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
        }

        static bool Visible(UIWidget w)
        {
            return w.enabled && w.color.a > 0f;
        }

        static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.gameObject.name + "/" + path;
            }
            return path;
        }

        // ---- where things are on the screen ----

        // the objects of a tree that holds NGUI components (a HUD) show through the NGUI camera; the rest through
        // the world (tk2d) camera
        static bool IsUI(GameObject go)
        {
            return HoldsNGUI(go.transform.root);
        }

        static bool HoldsNGUI(Transform t)
        {
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (c.GetType().Assembly == typeof(UIWidget).Assembly)
                {
                    return true;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                if (HoldsNGUI(t.GetChild(i)))
                {
                    return true;
                }
            }
            return false;
        }

        Camera CameraFor(GameObject go)
        {
            Camera ui = m_NGUICamera.GetComponent<Camera>();
            if (IsUI(go))
            {
                return ui;
            }
            foreach (GameObject o in Engine.AllObjects())
            {
                Camera c = o.GetComponent<Camera>();
                if (c != null && c != ui && c.enabled && o.active)
                {
                    return c;
                }
            }
            return ui;
        }

        // a GUIText sits at its position in screen proportions; the rest at their collider's centre or position
        Vector3 ScreenPosition(GameObject go)
        {
            GUIText text = go.GetComponent<GUIText>();
            if (text != null)
            {
                Vector3 v = go.transform.position;
                return new Vector3(v.x * UnityEngine.Screen.width + text.pixelOffset.x, v.y * UnityEngine.Screen.height + text.pixelOffset.y, 0f);
            }
            Collider collider = go.GetComponent<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
            return CameraFor(go).WorldToScreenPoint(world);
        }

        // as NGUI's UICamera: the nearest hit along the NGUI camera's ray among active UI objects with an enabled collider
        GameObject UIObjectAt(Vector2 point)
        {
            Ray ray = m_NGUICamera.GetComponent<Camera>().ScreenPointToRay(new Vector3(point.x, point.y, 0f));
            GameObject best = null;
            float bestDistance = float.MaxValue;
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.active)
                {
                    continue;
                }
                RaycastHit hit;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.Raycast(ray, out hit, float.MaxValue) && hit.distance <= bestDistance && IsUI(go))
                    {
                        best = go;
                        bestDistance = hit.distance;
                    }
                }
            }
            return best;
        }

        // ---- commands ----

        // one command line: wait <s> | touch <path> [s] | key <KeyCode> [s] | console <line> | screen
        public void Execute(string line)
        {
            string trimmed = line.Trim();
            if (trimmed.Length == 0 || trimmed.StartsWith("#"))
            {
                return;
            }
            int space = trimmed.IndexOf(' ');
            string command = space < 0 ? trimmed : trimmed.Substring(0, space);
            string rest = space < 0 ? string.Empty : trimmed.Substring(space + 1).Trim();
            float seconds;
            switch (command)
            {
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "touch":
                    SplitSeconds(rest, out rest, out seconds);
                    Touch(rest, seconds);
                    break;
                case "key":
                    SplitSeconds(rest, out rest, out seconds);
                    Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true), seconds);
                    break;
                case "console":
                    Console(rest);
                    break;
                case "screen":
                    Screen();
                    break;
                default:
                    m_Out.WriteLine("unknown command: " + command);
                    break;
            }
        }

        static void SplitSeconds(string text, out string head, out float seconds)
        {
            int space = text.LastIndexOf(' ');
            if (space > 0 && float.TryParse(text.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                head = text.Substring(0, space).Trim();
                return;
            }
            head = text;
            seconds = 0f;
        }

        // reads commands until the end of input or Application.Quit
        public void Run(TextReader input)
        {
            string line;
            while (!m_Quit && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }
    }
}
