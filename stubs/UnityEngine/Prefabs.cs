// Stand-in for the Unity engine's prefab assets: Resources.Load reads a prefab as plain JSON data
// (src/Resources/<path>.json; the format is in the README) into an asset tree, and Instantiate
// clones a tree as Unity does: a new instance of each component (field initialisers run), its
// serialized fields copied, references inside the tree remapped, then Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    internal static class Prefabs
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // ---- cloning ----

        internal static GameObject Clone(GameObject src, bool asset, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = CloneObject(src.transform, null, asset, map, made);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (!asset)
                foreach (var go in made)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour) EngineHost.ComponentAdded(c);
            return root;
        }

        static GameObject CloneObject(Transform srcT, Transform parent, bool asset, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject src = srcT.gameObject;
            // The copy keeps the source's name. Unity's Instantiate appends "(Clone)" to the name
            // of the new root object.
            var go = new GameObject(src.name, asset) { layer = src.layer, tag = src.tag, activeSelfFlag = src.activeSelf };
            made.Add(go);
            Transform t = go.transform;
            if (srcT is RectTransform srcRt)
            {
                RectTransform rt = go.UseRectTransform();
                rt.anchoredPosition = srcRt.anchoredPosition; rt.anchorMin = srcRt.anchorMin; rt.anchorMax = srcRt.anchorMax;
                rt.sizeDelta = srcRt.sizeDelta; rt.offsetMin = srcRt.offsetMin; rt.offsetMax = srcRt.offsetMax; rt.pivot = srcRt.pivot;
                t = rt;
            }
            t.lp = srcT.lp; t.lr = srcT.lr; t.ls = srcT.ls;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = go;
            map[srcT] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in srcT.children) if (!child.destroyed) CloneObject(child, t, asset, map, made);
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Prefabs).Assembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a plain serializable class, ends
            // up shared by the source and the clone. Unity's Instantiate gives the clone its own
            // copy of such values.
            return value;
        }

        // ---- loading prefab data ----

        internal static JsonObject ReadJson(string path)
        {
            string file = Path.Combine(EngineHost.ResourcesPath, path + ".json");
            return File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : null;
        }

        internal static GameObject Build(JsonObject node, string defaultName)
        {
            var pending = new List<Action>();
            GameObject root = BuildNode(node, defaultName, pending, new GameObject[1]);
            foreach (var bind in pending) bind();
            return root;
        }

        static GameObject BuildNode(JsonObject node, string defaultName, List<Action> pending, GameObject[] fileRoot)
        {
            GameObject go;
            if (node["base"] != null)
            {
                var asset = Resources.Load((string)node["base"]) as GameObject;
                if (asset == null) throw new InvalidDataException("Missing base prefab " + node["base"]);
                go = Clone(asset, true, out _);
            }
            else go = new GameObject(defaultName, true);
            if (fileRoot[0] == null) fileRoot[0] = go;
            if (node["name"] != null) go.name = (string)node["name"];
            if (node["tag"] != null) go.tag = (string)node["tag"];
            Apply(go, node);
            if (node["components"] is JsonArray comps)
                foreach (JsonObject c in comps)
                {
                    Type type = FindType((string)c["type"]);
                    Component comp = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    foreach (var field in c)
                        if (field.Key != "type") pending.Add(SetLater(comp, field.Key, field.Value, fileRoot));
                }
            if (node["children"] is JsonArray children)
                foreach (JsonObject child in children)
                {
                    GameObject c = BuildNode(child, "child", pending, fileRoot);
                    c.transform.parentT = go.transform;
                    go.transform.children.Add(c.transform);
                }
            if (node["set"] is JsonObject sets)
                foreach (var s in sets)
                {
                    int colon = s.Key.IndexOf(':');
                    string path = s.Key.Substring(0, colon), member = s.Key.Substring(colon + 1);
                    GameObject target = At(go, path) ?? throw new InvalidDataException("No object " + path);
                    int dot = member.IndexOf('.');
                    if (dot < 0) Apply(target, new JsonObject { [member] = s.Value?.DeepClone() });
                    else
                    {
                        Component comp = target.GetComponent(FindType(member.Substring(0, dot)));
                        pending.Add(SetLater(comp, member.Substring(dot + 1), s.Value, fileRoot));
                    }
                }
            return go;
        }

        static void Apply(GameObject go, JsonObject props)
        {
            if (props["active"] != null) go.activeSelfFlag = (bool)props["active"];
            if (props["layer"] != null) go.layer = Layer(props["layer"]);
            if (props["pos"] != null) go.transform.lp = (Vector3)Convert(props["pos"], typeof(Vector3), go);
            if (props["rot"] != null) go.transform.lr = Quaternion.Euler((Vector3)Convert(props["rot"], typeof(Vector3), go));
            if (props["scale"] != null) go.transform.ls = (Vector3)Convert(props["scale"], typeof(Vector3), go);
        }

        static int Layer(JsonNode n) => n.GetValueKind() == System.Text.Json.JsonValueKind.Number ? (int)n : LayerMask.NameToLayer((string)n);

        static Action SetLater(Component comp, string member, JsonNode value, GameObject[] root)
        {
            return () =>
            {
                for (Type t = comp.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(member, All);
                    if (f != null) { f.SetValue(comp, Convert(value, f.FieldType, root[0])); return; }
                    PropertyInfo p = t.GetProperty(member, All);
                    if (p != null && p.CanWrite) { p.SetValue(comp, Convert(value, p.PropertyType, root[0])); return; }
                }
                throw new InvalidDataException(comp.GetType().Name + " has no member " + member);
            };
        }

        internal static GameObject At(GameObject root, string path)
        {
            if (string.IsNullOrEmpty(path)) return root;
            return root.transform.Find(path)?.gameObject;
        }

        internal static Type FindType(string name, Type kind = null)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (var asm in EngineHost.assemblies)
                foreach (var t in asm.GetTypes())
                    if (t.Name == name && (kind ?? typeof(Component)).IsAssignableFrom(t)) return types[name] = t;
            throw new InvalidDataException("Unknown type " + name);
        }

        static object Convert(JsonNode v, Type t, GameObject root)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return (string)v;
            if (t.IsEnum) return v.GetValueKind() == System.Text.Json.JsonValueKind.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t == typeof(int)) return (int)v;
            if (t == typeof(float)) return (float)v;
            if (t == typeof(bool)) return (bool)v;
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                var a = (JsonArray)v;
                float F(int i) => i < a.Count ? (float)a[i] : 0f;
                if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
                if (t == typeof(Color)) return new Color(F(0), F(1), F(2), a.Count > 3 ? F(3) : 1f);
                return new Vector3(F(0), F(1), F(2));
            }
            if (t.IsArray)
            {
                var a = (JsonArray)v;
                var arr = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(Convert(a[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t == typeof(GameObject)) return At(root, (string)v) ?? throw new InvalidDataException("No object " + v);
            if (typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = At(root, (string)v) ?? throw new InvalidDataException("No object " + v);
                return typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? throw new InvalidDataException("No " + t.Name + " on " + v);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load((string)v, t);
            throw new InvalidDataException("Cannot set a " + t.Name + " from prefab data");
        }
    }
}
