// Stand-in for Unity's Resources and prefab instantiation: prefabs are JSON files (DESIGN.md "Prefabs").
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Application.dataPath + "/Resources/" + path;
            if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
            {
                // Only a .png file is looked for; Unity's Resources loads textures imported from
                // any supported image format.
                if (!File.Exists(file + ".png")) return null;
                byte[] png = File.ReadAllBytes(file + ".png");   // size from the IHDR chunk
                int w = png.Length < 24 ? 0 : png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
                int h = png.Length < 24 ? 0 : png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
                // Only the size is kept; no pixels are decoded.
                return new Texture2D(w, h, TextureFormat.RGBA32, false) { name = Path.GetFileName(path) };
            }
            // Any other requested type yields a prefab GameObject; Unity returns only an asset of
            // the requested type.
            if (!File.Exists(file + ".json")) return null;
            JObject json = JObject.Parse(File.ReadAllText(file + ".json"));
            return new GameObject((string)json["name"] ?? Path.GetFileName(path), true) { prefab = json };
        }

        /// <summary>
        /// Frees nothing here.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    internal static class Prefabs
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string fullName)
        {
            Type t;
            if (types.TryGetValue(fullName, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(fullName)) != null) return types[fullName] = t;
            return null;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject asset = original as GameObject;
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (asset == null || asset.prefab == null) throw new NotSupportedException("only prefabs from Resources.Load can be instantiated");
            var fields = new List<KeyValuePair<Component, JObject>>();
            GameObject root;
            EngineHost.building++;
            try
            {
                root = Build(asset.prefab, null, fields);
                root.name += "(Clone)";
                foreach (var pair in fields) SetFields(pair.Key, pair.Value, root);
            }
            finally { EngineHost.building--; }
            EngineHost.Wake(root);
            return root;
        }

        static GameObject Build(JObject node, Transform parent, List<KeyValuePair<Component, JObject>> fields)
        {
            var go = new GameObject((string)node["name"] ?? "");
            if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
            go.transform.SetParent(parent, false);
            if (node["components"] != null)
                foreach (JObject c in node["components"])
                {
                    Type type = FindType((string)c["type"]);
                    if (type == null) throw new Exception("prefab component type not found: " + c["type"]);
                    fields.Add(new KeyValuePair<Component, JObject>(go.AddComponent(type), c));
                }
            if (node["children"] != null)
                foreach (JObject child in node["children"]) Build(child, go.transform, fields);
            return go;
        }

        static void SetFields(Component c, JObject values, GameObject root)
        {
            foreach (var p in values.Properties())
            {
                if (p.Name == "type") continue;
                FieldInfo f = c.GetType().GetField(p.Name);
                if (f == null) throw new Exception("no public field " + p.Name + " on " + c.GetType());
                object v;
                if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    string path = (string)p.Value;
                    GameObject go = path == "" ? root : root.transform.Find(path).gameObject;
                    v = f.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(f.FieldType);
                }
                else v = p.Value.ToObject(f.FieldType);
                f.SetValue(c, v);
            }
        }
    }
}
