// Stand-in for Unity's prefab assets. A ".prefab" file under Resources is JSON:
//   { "name": "card", "rect": true, "active": true, "sizeDelta": [300, 120],
//     "components": [ { "type": "MarketInfoDisplay", "name": "Title", "days": ["Days/0", "Days/1"] } ],
//     "children": [ { "name": "Title", "components": [ { "type": "TextMeshProUGUI" } ] } ] }
// Each component entry names its type and sets fields or properties. A value for an object field is
// a path of child names from the prefab's root ("" is the root) or { "load": "resource/path" }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        internal static GameObject Load(string file)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
            EngineLoop.creatingAssets = true;
            GameObject root;
            try
            {
                root = Build(doc.RootElement, null, pending);
            }
            finally
            {
                EngineLoop.creatingAssets = false;
            }
            foreach ((Component c, JsonElement entry) in pending) SetMembers(c, entry, root);
            return root;
        }

        private static GameObject Build(JsonElement node, Transform parent, List<(Component, JsonElement)> pending)
        {
            bool rect = node.TryGetProperty("rect", out JsonElement r) && r.GetBoolean();
            GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", rect ? typeof(RectTransform) : null);
            go.transform.SetParentSilently(parent);
            if (node.TryGetProperty("active", out JsonElement a)) go.activeSelf = a.GetBoolean();
            if (node.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement entry in comps.EnumerateArray())
                {
                    Component c = go.AddComponent(FindType(entry.GetProperty("type").GetString()));
                    pending.Add((c, entry));
                }
            }
            if (node.TryGetProperty("sizeDelta", out JsonElement size) && go.transform is RectTransform rt)
            {
                rt.sizeDelta = new Vector2(size[0].GetSingle(), size[1].GetSingle());
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform, pending);
            }
            return go;
        }

        private static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            throw new InvalidDataException("Prefab component type not found: " + name);
        }

        private static void SetMembers(Component c, JsonElement entry, GameObject root)
        {
            foreach (JsonProperty p in entry.EnumerateObject())
            {
                if (p.Name == "type") continue;
                FieldInfo f = c.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                PropertyInfo prop = f == null ? c.GetType().GetProperty(p.Name) : null;
                Type type = f?.FieldType ?? prop?.PropertyType ?? throw new InvalidDataException(c.GetType().Name + " has no member " + p.Name);
                object value = Convert(p.Value, type, root);
                if (f != null) f.SetValue(c, value); else prop.SetValue(c, value);
            }
        }

        private static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                JsonElement[] items = value.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(e, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], e, root), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in value.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value.ValueKind == JsonValueKind.Object) return Resources.Load(value.GetProperty("load").GetString(), type);
                Transform t = value.GetString() == "" ? root.transform : root.transform.Find(value.GetString());
                if (t == null) throw new InvalidDataException("Prefab path not found: " + value.GetString());
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.components.FirstOrDefault(type.IsInstanceOfType);
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
