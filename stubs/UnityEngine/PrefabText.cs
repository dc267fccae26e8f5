// Stand-in for Unity's prefab assets: reads a prefab in the text form below (src/Resources/**/*.prefab, and asset
// bundle files) into an object tree that lives outside every scene, to be copied with Instantiate.
//
// One object a line, then member lines; blank lines and lines starting with '#' are skipped:
//   Window_Login WindowLogin                 the object's name, then its components' types (Transform is implied)
//     Login_Button WindowWidget BoxCollider  two spaces a level; its parent is the nearest line above indented less
//       Label UILabel                        a token starting with '#' ends an object line
//     -Reminder UISprite                     a leading '-' makes the object inactive
//     "Scroll View" UIScrollView UIPanel     a name with spaces is quoted
//   = WindowLogin._accountInput Account_Input      Component.member value: on the root
//   = Login_Button/Label:UILabel.text "登录"        path:Component.member value: on the object at path
//   = UIGrid@Grid.maxPerLine 3                     Component@path.member value: the same
// There is one root. A member is a field or a settable property, of any access; the component GameObject is the
// object itself. A path is A/B below the root (it may start with the root's name) or a lone name, the first object
// of that name anywhere below; a path with spaces is quoted. A value is read as the member's type needs: null; a
// number; true or false; "text" (with \" and \n; unquoted text is taken as it is); an enum name (any case; A|B joins
// flags); #RRGGBBAA or #RRGGBB; (x,y), (x,y,z) or (x,y,z,w) for a vector, (x,y,width,height) for a Rect, Euler
// angles (x,y,z) for a Quaternion, a missing number reading 0; [a b c] for an array or a list; "Shader/Name" for a
// Shader, or for a Material a new one with that shader; for a GameObject or a component, a path inside the prefab or
// res:Path, another prefab (the member's type picks the object or its component); for another asset, res:Path.
// A file whose first line is "use Path" (use Windows/16-9/Window_X) is the resource at Path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class PrefabText
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static GameObject Parse(string text, string assetName)
        {
            var lines = text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")).ToList();
            if (lines.Count > 0 && lines[0].StartsWith("use ")) return Resources.Load<GameObject>(lines[0].Substring(4).Trim());
            GameObject root = null;
            var stack = new Stack<(int indent, GameObject go)>();
            foreach (string line in lines.Where(l => !l.TrimStart().StartsWith("= ")))
            {
                int indent = (line.Length - line.TrimStart().Length) / 2;
                List<string> tokens = Tokenize(line.Trim()).TakeWhile(t => !t.StartsWith("#")).ToList();
                string name = tokens[0];
                bool inactive = name.StartsWith("-");
                var go = new GameObject(Unquote(inactive ? name.Substring(1) : name), true);
                go.SetActiveSilently(!inactive);
                foreach (string comp in tokens.Skip(1))
                {
                    Type t = FindType(comp);
                    if (t != typeof(Transform)) go.Attach((Component)Activator.CreateInstance(t, true));
                }
                while (stack.Count > 0 && stack.Peek().indent >= indent) stack.Pop();
                if (stack.Count > 0) go.transform.SetParentSilently(stack.Peek().go.transform);
                else if (root == null) root = go;
                else throw new FormatException(assetName + ": a second root object '" + go.name + "'");
                stack.Push((indent, go));
            }
            foreach (string line in lines.Where(l => l.TrimStart().StartsWith("= ")))
            {
                try { Assign(root, line.Trim().Substring(2).Trim()); }
                catch (Exception e) when (!(e is FormatException)) { throw new FormatException(assetName + ": " + line.Trim() + ": " + e.Message, e); }
            }
            return root;
        }

        // "[path:]Component.member value", or "Component@path.member value"; a path with spaces is quoted.
        static void Assign(GameObject root, string line)
        {
            int space = line.IndexOf(' ', line.StartsWith("\"") ? line.IndexOf('"', 1) : 0);
            string lhs = line.Substring(0, space), value = line.Substring(space + 1).Trim();
            string path = null, comp, member;
            int colon = lhs.LastIndexOf(':'), at = lhs.IndexOf('@');
            if (colon >= 0) { path = lhs.Substring(0, colon); lhs = lhs.Substring(colon + 1); }
            if (at >= 0 && colon < 0)
            {
                comp = lhs.Substring(0, at);
                int dot = lhs.LastIndexOf('.');
                path = lhs.Substring(at + 1, dot - at - 1);
                member = lhs.Substring(dot + 1);
            }
            else
            {
                int dot = lhs.IndexOf('.');
                comp = lhs.Substring(0, dot);
                member = lhs.Substring(dot + 1);
            }
            GameObject go = path == null ? root : FindPath(root, path);
            object target = comp == "GameObject" ? go : (object)go.GetComponent(FindType(comp));
            if (target == null) throw new FormatException("no " + comp + " on " + go.name);
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, all);
                if (f != null) { f.SetValue(target, Value(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(member, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Value(value, p.PropertyType, root)); return; }
            }
            throw new FormatException(comp + " has no member " + member);
        }

        public static GameObject FindPath(GameObject root, string path)
        {
            path = Unquote(path);
            if (path == root.name) return root;
            Transform t = root.transform.Find(path);
            if (t == null && path.StartsWith(root.name + "/")) t = root.transform.Find(path.Substring(root.name.Length + 1));
            if (t == null && !path.Contains("/")) t = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c.name == path);
            if (t == null) throw new FormatException("no object " + path + " under " + root.name);
            return t.gameObject;
        }

        static object Value(string s, Type type, GameObject root)
        {
            s = s.Trim();
            if (s == "null") return null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return Unquote(s);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s.Replace('|', ','), true);
            if (type.IsPrimitive) return Convert.ChangeType(double.Parse(s, inv), type, inv);
            if (type == typeof(Color) || type == typeof(Color32))
            {
                string hex = s.TrimStart('#');
                if (hex.Length == 6) hex += "FF";
                var c = new Color32(Convert.ToByte(hex.Substring(0, 2), 16), Convert.ToByte(hex.Substring(2, 2), 16), Convert.ToByte(hex.Substring(4, 2), 16), Convert.ToByte(hex.Substring(6, 2), 16));
                return type == typeof(Color) ? (object)(Color)c : c;
            }
            if (s.StartsWith("("))
            {
                float[] n = s.Trim('(', ')').Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
                float N(int i) { return i < n.Length ? n[i] : 0f; }
                if (type == typeof(Vector2)) return new Vector2(N(0), N(1));
                if (type == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
                if (type == typeof(Vector4)) return new Vector4(N(0), N(1), N(2), N(3));
                if (type == typeof(Quaternion)) return Quaternion.Euler(N(0), N(1), N(2));
                if (type == typeof(Rect)) return new Rect(N(0), N(1), N(2), N(3));
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = Tokenize(s.Substring(1, s.Length - 2)).Select(x => Value(x, element, root)).ToList();
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                if (type.IsArray) return array;
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in array) list.Add(o);
                return list;
            }
            // A quoted shader name gives that shader, or for a material a new material with it.
            if (type == typeof(Shader) && s.StartsWith("\"")) return Shader.Find(Unquote(s));
            if (type == typeof(Material) && s.StartsWith("\"")) return new Material(Shader.Find(Unquote(s)));
            if (typeof(Object).IsAssignableFrom(type))
            {
                bool wantsObject = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);
                GameObject go;
                if (s.StartsWith("res:"))
                {
                    Object asset = Resources.Load(s.Substring(4), wantsObject ? typeof(GameObject) : type);
                    if (asset == null) throw new FormatException("no resource " + s.Substring(4));
                    if (!wantsObject) return asset;
                    go = (GameObject)asset;
                }
                else go = FindPath(root, s);
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type) ?? throw new FormatException("no " + type.Name + " on " + go.name);
            }
            throw new FormatException("cannot read " + s + " as " + type.Name);
        }

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type hit)) return hit;
            var found = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                found.AddRange(all.Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)));
            }
            Type type = found.FirstOrDefault(t => t.FullName == name) ?? found.OrderBy(t => t.Namespace == null ? 0 : 1).FirstOrDefault();
            if (type == null) throw new FormatException("no component type " + name);
            return types[name] = type;
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1)
                {
                    c = s[++i];
                    if (c == 'n') c = '\n';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        // Splits on spaces, keeping "quoted text", (x, y) and [a b] whole.
        static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            var sb = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted)
                {
                    sb.Append(c);
                    if (c == '\\' && i + 1 < s.Length) sb.Append(s[++i]);
                    else if (c == '"') quoted = false;
                    continue;
                }
                if (c == '"') quoted = true;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                else if (char.IsWhiteSpace(c) && depth == 0)
                {
                    if (sb.Length > 0) tokens.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0) tokens.Add(sb.ToString());
            return tokens;
        }
    }
}
