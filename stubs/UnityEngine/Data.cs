// Stand-in for Unity's data classes: Resources (files next to the game), PlayerPrefs (one JSON file in the
// data folder) and JsonUtility (public fields through System.Text.Json, the way Unity's serializer sees them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>A TextAsset from &lt;resources&gt;/path.txt, a Sprite from &lt;resources&gt;/path.png, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            bool sprite = typeof(T) == typeof(Sprite);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + (sprite ? ".png" : ".txt"));
            if (!loaded.TryGetValue(file, out Object asset))
            {
                // The Sprite made here carries only its name and none of the file's pixels, unlike
                // Unity's, which holds the loaded texture.
                asset = !File.Exists(file) ? null : sprite ? new Sprite { name = path } : new TextAsset { name = path, text = File.ReadAllText(file) };
                loaded[file] = asset;
            }
            return asset as T;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Host.DataFolder, "PlayerPrefs.json");

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Save(() => Prefs[key] = value);

        public static void DeleteKey(string key) => Save(() => Prefs.Remove(key));

        public static void DeleteAll() => Save(() => Prefs.Clear());

        private static void Save(Action change)
        {
            change();
            Directory.CreateDirectory(Host.DataFolder);
            // Each change is written to disk at once here; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteValue(writer, obj, obj.GetType());
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json))
                return ReadValue(doc.RootElement, type);
        }

        /// <summary>Public instance fields, base classes' included; no properties, no nested collections.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly && !(Element(f.FieldType) is Type e && Element(e) != null));

        private static Type Element(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        /// <summary>A new object as Unity makes it: through its parameterless constructor, else uninitialised.</summary>
        private static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        private static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? string.Empty);
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (!double.IsFinite(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                else if (t == typeof(float)) w.WriteNumberValue((float)v);
                else w.WriteNumberValue(d);
            }
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (Element(t) is Type element)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IEnumerable)v) WriteValue(w, item, element);
                w.WriteEndArray();
            }
            else
            {
                // Unity's serializer has no null for a class: it writes a default one
                v = v ?? New(t);
                w.WriteStartObject();
                foreach (FieldInfo f in Fields(v.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(v), f.FieldType);
                }
                w.WriteEndObject();
            }
        }

        private static object ReadValue(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
            {
                double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
                return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (Element(t) is Type element)
            {
                List<object> items = v.EnumerateArray().Select(x => ReadValue(x, element)).ToList();
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object obj = New(t);
            if (v.ValueKind == JsonValueKind.Object)
                foreach (FieldInfo f in Fields(t))
                    if (v.TryGetProperty(f.Name, out JsonElement field)) f.SetValue(obj, ReadValue(field, f.FieldType));
            return obj;
        }
    }
}
