// Stand-in for the Unity player's input and frame loop: runs the player's commands (click, type, submit, key, drag,
// scroll, tap3d, wait, show, quit; see the README) against the game's objects and prints what they show. The tests
// drive the game through the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public class Driver
    {
        readonly TextWriter output;
        public Driver(TextWriter output) { this.output = output; }

        // Registers the scenes, loads scene 0 and lets it start.
        public void Start()
        {
            Scenes.Register();
            if (SceneManager.BuildList.Count == 0)
            {
                output.WriteLine("no scenes are registered yet");
                return;
            }
            SceneManager.LoadScene(0);
            Frames(2);
        }

        public int Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                try
                {
                    if (!Do(line)) return 0;
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    output.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }

        public void Frames(int count) { for (int i = 0; i < count; i++) EngineLoop.Frame(); }

        // Runs for that many game seconds, paced to real time, as a person would wait.
        public void Wait(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            float start = Time.time;
            while (Time.time - start < seconds)
            {
                EngineLoop.Frame();
                int ahead = (int)((Time.time - start) * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }

        // Runs until no request or download has been pending or started for six frames, longer than the game's 0.1 s
        // polls of a ping or a download (at most two minutes).
        public void WaitIdle()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int idleFrames = 0;
            while (idleFrames < 6 && clock.Elapsed.TotalSeconds < 120)
            {
                int started = EngineLoop.Started;
                EngineLoop.Frame();
                if (EngineLoop.Pending > 0 || EngineLoop.Started != started)
                {
                    idleFrames = 0;
                    Thread.Sleep(5);
                }
                else idleFrames++;
            }
        }

        // One command line, played on the game's main thread; false on quit.
        public bool Do(string line)
        {
            bool goOn = true;
            EngineLoop.OnMainThread(() => goOn = Play(line));
            return goOn;
        }

        bool Play(string line)
        {
            List<string> a = Split(line);
            switch (a[0])
            {
                case "click": UICamera.Click(Find(a[1])); break;
                case "type":
                    GameObject field = Find(a[1]);
                    if (UICamera.selectedObject != field) UICamera.Click(field);
                    EngineLoop.Frame();
                    Input.inputString = a.Count > 2 ? a[2] : "";
                    break;
                case "submit":
                    GameObject target = Find(a[1]);
                    if (UICamera.selectedObject != target) UICamera.Click(target);
                    EngineLoop.Frame();
                    Input.PressKey(KeyCode.Return);
                    break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); break;
                case "drag":
                    GameObject dragged = Find(a[1]);
                    Vector2 by = new Vector2(Number(a[2]), Number(a[3]));
                    if (dragged.GetComponentInParent<UIRoot>() == null)
                    {
                        Pointer(dragged.GetComponent<Collider>(), new Vector2(0.5f, 0.5f), by);
                        break;
                    }
                    // A UI item dragged onto an object of the room (AREA) is held there until the game is idle, as a
                    // drag lasts, and released over that object's collider; AREA may be hidden (a floor mosaic that the
                    // drag shows), and the ray hits it once it shows.
                    if (a.Count > 4)
                        Physics.SetTarget(Roots().SelectMany(r => r.GetComponentsInChildren<Collider>(true))
                            .FirstOrDefault(c => c.name == a[4]) ?? throw new ArgumentException("no object " + a[4]),
                            new Vector2(0.5f, 0.5f));
                    UICamera.Drag(dragged, by, a.Count > 4, a.Count > 4 ? WaitIdle : (Action)null);
                    Physics.SetTarget(null, Vector2.zero);
                    break;
                case "tap3d":
                    Vector2 uv = a.Count > 3 ? new Vector2(Number(a[2]), Number(a[3])) : new Vector2(0.5f, 0.5f);
                    Pointer(Find(a[1]).GetComponent<Collider>(), uv, Vector2.zero);
                    break;
                case "scroll":
                    // Over a room object T, with the pointer on its collider.
                    if (a.Count > 2) Physics.SetTarget(Find(a[2]).GetComponent<Collider>(), new Vector2(0.5f, 0.5f));
                    Input.SetAxis("Mouse ScrollWheel", Number(a[1]));
                    if (UICamera.hoveredObject != null) UICamera.Scroll(UICamera.hoveredObject, Number(a[1]));
                    EngineLoop.Frame();
                    Physics.SetTarget(null, Vector2.zero);
                    return true;
                case "wait":
                    if (a.Count > 1) Wait(Number(a[1]));
                    else WaitIdle();
                    return true;
                // The rest of the line is T, so a name with spaces needs no quotes (show Main Camera).
                case "show": output.Write(Show(a.Count > 1 ? Find(string.Join(" ", a.Skip(1))) : null)); return true;
                case "quit": return false;
                default: throw new ArgumentException("unknown command " + a[0]);
            }
            EngineLoop.Frame();
            return true;
        }

        // The pointer on a room object's collider (at u v of it): pressed a frame; for a drag, held a frame and moved by
        // `by` over five more, the hit moving over the texture (a screen's width or height spans it); released the next.
        // On a phone it is a touch, which the mouse position follows as in Unity; elsewhere the left mouse button.
        void Pointer(Collider target, Vector2 uv, Vector2 by)
        {
            var phases = new List<TouchPhase> { TouchPhase.Began };
            if (by != Vector2.zero) phases.Add(TouchPhase.Stationary);
            if (by != Vector2.zero) phases.AddRange(Enumerable.Repeat(TouchPhase.Moved, 5));
            phases.Add(TouchPhase.Ended);
            foreach (TouchPhase phase in phases)
            {
                Vector2 delta = phase == TouchPhase.Moved ? by / 5f : Vector2.zero;
                Input.mousePosition += (Vector3)delta;
                uv += new Vector2(delta.x / Screen.width, delta.y / Screen.height);
                Physics.SetTarget(target, uv);
                if (Application.isMobilePlatform) Input.AddTouch(new Touch { position = Input.mousePosition, deltaPosition = delta, phase = phase });
                else if (phase == TouchPhase.Began) Input.PressKey(KeyCode.Mouse0);
                else if (phase == TouchPhase.Ended) Input.ReleaseKey(KeyCode.Mouse0);
                EngineLoop.Frame();
            }
            Physics.SetTarget(null, Vector2.zero);
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static List<string> Split(string line)
        {
            var parts = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                int start = i;
                if (line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    if (end < 0) end = line.Length;
                    parts.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }
                // The text of "type" runs to the end of the line.
                if (parts.Count == 2 && parts[0] == "type") { parts.Add(line.Substring(i)); break; }
                while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
                parts.Add(line.Substring(start, i - start));
            }
            return parts;
        }

        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            foreach (Transform child in t)
                if (child.gameObject.activeSelf)
                    foreach (Transform d in Walk(child)) yield return d;
        }

        static IEnumerable<GameObject> Roots()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
        }

        // An object's name (the first active match) or a path A/B/C, each child in it under the one before; a name#k is
        // the k-th active match of that name (#1 the first), e.g. ClientItem#2 or Client_Grid/ClientItem#2/Delete_Button.
        public GameObject Find(string name)
        {
            IEnumerable<Transform> found = null;
            foreach (string part in name.Split('/'))
            {
                string[] nk = part.Split('#');
                Func<IEnumerable<Transform>, IEnumerable<Transform>> pick = ts =>
                {
                    IEnumerable<Transform> named = ts.Where(t => t.name == nk[0] && t.gameObject.activeInHierarchy);
                    return nk.Length > 1 ? named.Skip(int.Parse(nk[1]) - 1).Take(1) : named;
                };
                found = found == null ? pick(Roots().SelectMany(r => Walk(r.transform))) : found.SelectMany(t => pick(t.Cast<Transform>()));
            }
            Transform first = found.FirstOrDefault();
            if (first == null) throw new ArgumentException("no active object " + name);
            return first.gameObject;
        }

        // Each active object under root (or every scene), with what it shows.
        public string Show(GameObject root)
        {
            var sb = new StringBuilder();
            foreach (GameObject r in root == null ? Roots() : new[] { root }) Describe(sb, r.transform, 0);
            return sb.ToString();
        }

        static void Describe(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            GameObject go = t.gameObject;
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
            else if (go.GetComponent<UILabel>() is UILabel label && label.enabled) sb.Append(" label=\"").Append(label.text).Append('"');
            if (go.GetComponent<UIToggle>() is UIToggle toggle) sb.Append(toggle.value ? " [on]" : " [off]");
            if (go.GetComponent<UITexture>() is UITexture tex && tex.mainTexture != null)
                sb.Append(" texture=").Append(tex.mainTexture.width).Append('x').Append(tex.mainTexture.height);
            if (go.GetComponent<Renderer>() is Renderer renderer && renderer.material != null)
                sb.Append(" shader=").Append(renderer.material.shader == null ? "none" : renderer.material.shader.name);
            // An area that takes tiles: their picture's size, and the scale and offset that the move mode changes.
            if (go.GetComponent<Renderer>()?.material is Material m && m.HasProperty("_GlobalScale"))
                sb.Append(" tiles=").Append(m.mainTexture == null ? "none" : m.mainTexture.width + "x" + m.mainTexture.height)
                    .Append(string.Format(CultureInfo.InvariantCulture, " scale={0:0.###} offset=({1:0.###}, {2:0.###})",
                        m.GetFloat("_GlobalScale"), m.GetVector("_GlobalOffset").x, m.GetVector("_GlobalOffset").y));
            if (go.GetComponent<Camera>() is Camera camera)
                sb.Append(" angles=").Append(t.localEulerAngles).Append(" fov=").Append(camera.fieldOfView.ToString("F1", CultureInfo.InvariantCulture));
            sb.Append('\n');
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Describe(sb, child, depth + 1);
        }
    }
}
