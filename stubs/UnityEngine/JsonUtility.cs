// Engine stand-in: Unity's JsonUtility, built on System.Text.Json with reflection over serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Like Unity's serializer: public fields and [SerializeField] private ones, not [NonSerialized],
    // static, readonly or const ones; nested classes and structs only when [Serializable]; List<T> and
    // one-dimensional arrays of those; enums as integers; null strings, lists and nested classes are
    // written as "", [] and an object of default values; references to engine objects are left out.
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4 }))
                {
                    // Unity's ToJson throws ArgumentException for an engine object that is not a
                    // MonoBehaviour or ScriptableObject; this stub has no such check and writes
                    // the object's fields like any other.
                    WriteObject(writer, obj, obj.GetType(), 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Only the generic FromJson is public here; Unity also offers FromJson(string, Type) and
        /// FromJsonOverwrite.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Read(json, typeof(T));

        static object Read(string json, Type type)
        {
            // Unity's FromJson returns null for null or empty text, which fails to unbox when T is
            // a struct; here a struct T gets a default instance instead.
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Unity rejects abstract types with this same exception; here an abstract type passes
            // this check and fails later in Create.
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Create(type);
            using (JsonDocument doc = Parse(json))
            {
                ReadObject(doc.RootElement, obj, type);
            }
            return obj;
        }

        // With the parameterless constructor when there is one, else without any, as Unity does.
        static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Fields in declaration order, base class first; the engine's own classes are skipped
        // (a MonoBehaviour gives its script's fields), its value types (Vector3, Color...) are kept.
        static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.IsClass && t.Assembly == typeof(Object).Assembly) break;
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType, true)) continue;
                    fields.Add(f);
                }
            }
            return fields;
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (allowCollection)
            {
                Type element = ElementType(t);
                if (element != null) return IsSerializableType(element, false);
            }
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (t.Assembly == typeof(object).Assembly || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // The element type of a one-dimensional array or a List<T>, else null.
        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in SerializedFields(type))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
                }
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string)) { writer.WriteStringValue((string)value ?? ""); return; }
            if (type == typeof(bool)) { writer.WriteBooleanValue((bool)value); return; }
            if (type == typeof(char)) { writer.WriteNumberValue((int)(char)value); return; }
            if (type.IsEnum) { writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { writer.WriteNumberValue((float)value); return; }
            if (type == typeof(double)) { writer.WriteNumberValue((double)value); return; }
            if (type == typeof(ulong)) { writer.WriteNumberValue((ulong)value); return; }
            if (type.IsPrimitive) { writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }

            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(writer, item, element, depth);
                }
                writer.WriteEndArray();
                return;
            }

            if (value == null) value = Create(type);
            WriteObject(writer, value, type, depth + 1);
        }

        static void ReadObject(JsonElement json, object obj, Type type)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonElement value;
                if (!json.TryGetProperty(f.Name, out value)) continue;
                object current = f.GetValue(obj);
                object read;
                if (TryRead(value, f.FieldType, current, out read)) f.SetValue(obj, read);
            }
        }

        // A null or mistyped value leaves the field as it was.
        static bool TryRead(JsonElement json, Type type, object current, out object result)
        {
            result = null;
            switch (json.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return false;
            }

            if (type == typeof(string))
            {
                if (json.ValueKind == JsonValueKind.String) { result = json.GetString(); return true; }
                if (json.ValueKind == JsonValueKind.Number) { result = json.GetRawText(); return true; }
                return false;
            }
            if (type == typeof(bool))
            {
                if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False) { result = json.GetBoolean(); return true; }
                if (json.ValueKind == JsonValueKind.Number) { result = json.GetDouble() != 0; return true; }
                return false;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                if (json.ValueKind != JsonValueKind.Number) return false;
                Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object number;
                if (target == typeof(float)) number = json.GetSingle();
                else if (target == typeof(double)) number = json.GetDouble();
                else if (target == typeof(ulong)) number = json.GetUInt64();
                else
                {
                    long whole;
                    number = json.TryGetInt64(out whole) ? whole : (long)json.GetDouble();
                    if (target == typeof(char)) number = (char)(long)number;
                    else number = Convert.ChangeType(number, target, CultureInfo.InvariantCulture);
                }
                result = type.IsEnum ? Enum.ToObject(type, number) : number;
                return true;
            }

            Type element = ElementType(type);
            if (element != null)
            {
                if (json.ValueKind != JsonValueKind.Array) return false;
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray())
                {
                    object read;
                    if (!TryRead(item, element, null, out read))
                        read = element.IsValueType ? Activator.CreateInstance(element) : (element == typeof(string) ? "" : null);
                    items.Add(read);
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    items.CopyTo(array, 0);
                    result = array;
                }
                else
                {
                    result = items;
                }
                return true;
            }

            if (json.ValueKind != JsonValueKind.Object) return false;
            object nested = current ?? Create(type);
            ReadObject(json, nested, type);
            result = nested;
            return true;
        }
    }
}
