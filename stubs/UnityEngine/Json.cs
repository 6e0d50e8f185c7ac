// Stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields, enums as numbers), via System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseSerializedFields } },
        };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(compact) { WriteIndented = true };

        /// <summary>Members are the fields Unity serializes; null strings, arrays and lists are written empty.</summary>
        static void UseSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in Cloner.SerializedFields(info.Type))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o) ?? Empty(f.FieldType);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
            if (info.CreateObject == null && !info.Type.IsValueType && !info.Type.IsAbstract)
                info.CreateObject = () => Activator.CreateInstance(info.Type, true);
        }

        static object Empty(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : Activator.CreateInstance(t, true);

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);

        /// <summary>
        /// A type derived from Object is deserialized here like any other class, while Unity's
        /// FromJson throws for MonoBehaviour and ScriptableObject types.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, compact);

        /// <summary>Overwrites only the fields present in the JSON.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            foreach (var f in Cloner.SerializedFields(objectToOverwrite.GetType()))
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && doc.RootElement.TryGetProperty(f.Name, out var e))
                    f.SetValue(objectToOverwrite, e.Deserialize(f.FieldType, compact));
        }
    }
}
